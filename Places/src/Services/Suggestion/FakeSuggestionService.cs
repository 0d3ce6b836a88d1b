/*
 * Stands in for the web-backed suggestion service with canned data. Only GetSuggestionsAsync
 * produces results, after a half-second delay, while the other methods return null in place of a
 * task. The places are built fresh on each call, so their StartDate and EndDate take the clock
 * time of that call. No state is kept between calls.
 */
using Places.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Places.Services.Suggestion
{
    /// <summary>
    /// Implements ISuggestionService and adds a Token method that the interface does not declare.
    /// </summary>
    public class FakeSuggestionService : ISuggestionService
    {
        /// <summary>
        /// Returns null itself rather than a task, whatever the start time, range or region passed.
        /// </summary>
        public Task<List<CommunesResult>> GetCommunesLevelAsync(DateTime startTime, int minutesRange = 999, int idRegion = 121)
        {
            return null;
        }

        /// <summary>
        /// Returns null for any rectangle and start time; no request is made and nothing is
        /// computed.
        /// </summary>
        public Task<List<SquareResult>> GetPopularTimesAsync(Xamarin.Forms.Maps.Position leftUp, Xamarin.Forms.Maps.Position bottomRight, DateTime startTime)
        {
            return null;
        }

        /// <summary>
        /// Returns null for any rectangle and date pair, without looking at the arguments.
        /// </summary>
        public Task<List<SquareResult>> GetSquaresAsync(Xamarin.Forms.Maps.Position leftUp, Xamarin.Forms.Maps.Position bottomRight, DateTime dateTime, DateTime endDate)
        {
            return null;
        }

        /// <summary>
        /// Past the zero check the coordinates are not used: every other point gets the same five
        /// places, each with the same fixed Location.
        /// </summary>
        public async Task<List<Place>> GetSuggestionsAsync(double latitude, double longitude)
        {
            // A zero on either axis gives null, so (0, 10) returns null just as (0, 0) does, and
            // it does so without the delay.
            if (latitude == 0 || longitude == 0)
            {
                return null; 
            }
            // Waits 500 ms before answering, so callers see the list arrive after a delay.
            await Task.Delay(500);
            // Two entries share the name The Autumn Club but differ in type and counts (Event with
            // 300/850, Restaurant with 600/950), so the name alone does not tell them apart.
            return new List<Place>
            {
                new Place
                {
                    // The first entry's image is a web URL. The others use a path under Assets
                    // with a .png extension when Device.RuntimePlatform is "UWP", and a bare
                    // resource name such as img_2 on other platforms.
                    Name = "The Salty Chicken",
                    Description = "Loren ipsum dolor sit amet, consectetur adipisicing elit.",
                    ImgUrls = "https://i0.wp.com/vanillicon.com/6522bccf15eecb32527c068e15d028a0_200.png?ssl=1",
                    ConfirmedInvitationNumber = 150,
                    InterestedInvitationNumber = 400,
                    SuggestionType = SuggestionType.Restaurant,
                    Location = new double[] { 47.612081510010654, -122.330555830464 },
                    Address = "2567 W 89ST",
                    StartDate=DateTime.Now,
                    EndDate=DateTime.Now
                },
                new Place
                {
                    Name = "The Autumn Club",
                    Description = "Loren ipsum dolor sit amet, consectetur adipisicing elit.",
                    ImgUrls = Device.RuntimePlatform == "UWP" ? "Assets/img_2.png" : "img_2",
                    ConfirmedInvitationNumber = 300,
                    InterestedInvitationNumber = 850,
                    SuggestionType = SuggestionType.Event,
                    Location = new double[] { 47.612081510010654, -122.330555830464 },
                    Address = "11221 NW 7TH",
                    StartDate=DateTime.Now,
                    EndDate=DateTime.Now
                },
                new Place
                {
                    Name = "Bike Rider",
                    Description = "Loren ipsum dolor sit amet, consectetur adipisicing elit.",
                    ImgUrls = Device.RuntimePlatform == "UWP" ? "Assets/img_3.png" : "img_3",
                    ConfirmedInvitationNumber = 100,
                    InterestedInvitationNumber = 80,
                    SuggestionType = SuggestionType.Event,
                    Location = new double[] { 47.612081510010654, -122.330555830464 },
                    Address = "2567 W 89ST",
                    StartDate=DateTime.Now,
                    EndDate=DateTime.Now                    
                },
                new Place
                {
                    Name = "C# Conference",
                    Description = "Loren ipsum dolor sit amet, consectetur adipisicing elit.",
                    ImgUrls = Device.RuntimePlatform == "UWP" ? "Assets/img_1.png" : "img_1",
                    ConfirmedInvitationNumber = 500,
                    InterestedInvitationNumber = 2000,
                    SuggestionType = SuggestionType.Event,
                    Location = new double[] { 47.612081510010654, -122.330555830464 },
                    Address = "2567 W 89ST",
                    StartDate=DateTime.Now,
                    EndDate=DateTime.Now
                },
                                new Place
                {
                    Name = "The Autumn Club",
                    Description = "Loren ipsum dolor sit amet, consectetur adipisicing elit.",
                    ImgUrls = Device.RuntimePlatform == "UWP" ? "Assets/img_2.png" : "img_2",
                    ConfirmedInvitationNumber = 600,
                    InterestedInvitationNumber = 950,
                    SuggestionType = SuggestionType.Restaurant,
                    Location = new double[] { 47.612081510010654, -122.330555830464 },
                    Address = "2567 W 89ST",
                    StartDate=DateTime.Now,
                    EndDate=DateTime.Now
                }
            };
        }

        /// <summary>
        /// Not declared by ISuggestionService; returns null for any user and password.
        /// </summary>
        public Task<Models.Token> Token(string user, string password)
        {
            return null;
        }

        /// <summary>
        /// Returns null rather than a task, whatever list is passed.
        /// </summary>
        public Task<bool> UploadFavourites(List<string> list)
        {
            return null;
        }
    }
}
