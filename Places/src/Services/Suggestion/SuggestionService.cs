/*
 * Calls a web API for suggestion and map data. Each method sends one authenticated request,
 * JSON-encoded where there is a body, and parses the JSON reply into model lists. The methods
 * differ in how they report failure. GetSuggestionsAsync returns null both on an error status and
 * on an exception. GetSquaresAsync returns an empty list in both cases. GetPopularTimesAsync and
 * GetCommunesLevelAsync return null on an error status but an empty list on an exception.
 * UploadFavourites reports only true or false.
 */
using Newtonsoft.Json;
using Places.Models;
using Places.ViewModels;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Globalization;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms.Maps;
using Xamanimation;

namespace Places.Services.Suggestion
{
    /// <summary>
    /// Each call builds its own HttpClient, disposed when the call ends, from App.Settings.URL
    /// and adds a bearer header from AppSettings.User.Token. Without a signed-in user and token,
    /// the lookup throws and the call ends as a failure.
    /// </summary>
    class SuggestionService : ISuggestionService
    {
        /// <summary>
        /// Holds no state, so settings and the signed-in user are read again on every call.
        /// </summary>
        public SuggestionService()
        {

        }

        /// <summary>
        /// Sends a GET request with the point in the query string and returns the places parsed
        /// from the reply.
        /// </summary>
        public async Task<List<Place>> GetSuggestionsAsync(double latitude, double longitude)
        {
            try
            {
                using var client = new HttpClient();
                client.BaseAddress = new Uri(App.Settings.URL);
                client.DefaultRequestHeaders.Accept.Clear();
                client.DefaultRequestHeaders.Clear();
                // After the clear the new client has no Authorization header, so this branch
                // always adds the token.
                if (!client.DefaultRequestHeaders.Contains("Authorization"))
                {
                    client.DefaultRequestHeaders.Add("Authorization", @"Bearer " + AppSettings.User.Token.Id_token);
                }
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                // Numbers are written with a dot whatever the culture. size=5000 asks for up to
                // 5000 places, sorted by confirmed invitations from highest to lowest.
                var response = await client.GetAsync("search-near-to-point?lat1=" + latitude.ToString(CultureInfo.InvariantCulture) + "&lon1=" + longitude.ToString(CultureInfo.InvariantCulture) + "&size=5000&sort=confirmedInvitationNumber,desc");
                if (response.IsSuccessStatusCode)
                {
                    // The body must be a JSON array of places; a literal null body gives null as
                    // well.
                    return JsonConvert.DeserializeObject<List<Place>>(await response.Content.ReadAsStringAsync());
                }

                // An error status gives null here, the same as an exception, so callers must check
                // for null.
                return null; 
            }
            catch (Exception e)
            {
                return null; 
            }
        }
    
        /// <summary>
        /// Posts the rectangle and a time window and returns the square results inside it.
        /// </summary>
        public async Task<List<SquareResult>> GetSquaresAsync(Position leftUp, Position bottomRight,DateTime startTime,DateTime endDate)
        {
            try
            {
                using var client = new HttpClient();
                TimeSpan span = endDate.Subtract(startTime);
                // The length of the window is rounded to whole minutes with banker's rounding: 90
                // min 30 s becomes 90 and 90 min 40 s becomes 91. An endDate before startTime
                // gives a negative range.
                int totalMinutes = (int)Math.Round(span.TotalMinutes);
                client.BaseAddress = new Uri(App.Settings.URL);
                client.DefaultRequestHeaders.Clear();
                client.DefaultRequestHeaders.Add("Authorization", @"Bearer " + AppSettings.User.Token.Id_token);
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                // The date is sent with no offset or zone, so a local DateTime goes out as local
                // wall-clock time. The invariant culture keeps ':' as the time separator.
                var dateformat = startTime.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
                // leftUp becomes point 1 and bottomRight becomes point 2 of the search box.
                var json = new SquareSearch
                {
                    startDate = dateformat,
                    minutesRange = totalMinutes,
                    P1Lat = leftUp.Latitude,
                    P2Lat = bottomRight.Latitude,
                    P1Lon = leftUp.Longitude,
                    P2Lon = bottomRight.Longitude
                };
                var content = new StringContent(JsonConvert.SerializeObject(json), Encoding.UTF8, "application/json");

                var response = await client.PostAsync("search-dsi-in-range-square", content);
                if (response.IsSuccessStatusCode)
                {
                    var resp = await response.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<List<SquareResult>>(resp);
                }
                // Unlike GetSuggestionsAsync, an error status here gives an empty list rather than
                // null.
                return new List<SquareResult>();
            }
            catch(Exception e)
            {
                return new List<SquareResult>();
            } 
        }
    /// <summary>
    /// Builds the same rectangle body as GetSquaresAsync but leaves minutesRange unset, so it is
    /// sent with whatever default SquareSearch gives it.
    /// </summary>
    public async Task<List<SquareResult>> GetPopularTimesAsync(Position leftUp, Position bottomRight,DateTime startTime)
        {
            try
            {
                using var client = new HttpClient();

                client.BaseAddress = new Uri(App.Settings.URL);
                client.DefaultRequestHeaders.Clear();
                client.DefaultRequestHeaders.Add("Authorization", @"Bearer " + AppSettings.User.Token.Id_token);
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                var dateformat = startTime.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
                var json = new SquareSearch
                {
                    startDate = dateformat,
                        P1Lat = leftUp.Latitude,
                    P2Lat = bottomRight.Latitude,
                    P1Lon = leftUp.Longitude,
                    P2Lon = bottomRight.Longitude
                };
                var content = new StringContent(JsonConvert.SerializeObject(json), Encoding.UTF8, "application/json");

                var response = await client.PostAsync("popular-times", content);
                if (response.IsSuccessStatusCode)
                {
                    var resp = await response.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<List<SquareResult>>(resp);
                }
                // An error status gives null, while an exception gives an empty list, so callers
                // must handle both.
                return null;
            }
            catch (Exception e)
            {
                return new List<SquareResult>();
            }
        }
        /// <summary>
        /// Posts only a start time, a range in minutes and a region id; no map area is sent.
        /// </summary>
        public async Task<List<CommunesResult>> GetCommunesLevelAsync(DateTime startTime,int minutesRange = 999, int idRegion=121)
        {
            try
            {
                using var client = new HttpClient();

                client.BaseAddress = new Uri(App.Settings.URL);
                client.DefaultRequestHeaders.Clear();
                client.DefaultRequestHeaders.Add("Authorization", @"Bearer " + AppSettings.User.Token.Id_token);
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                var dateformat = startTime.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
                // minutesRange is passed through as given, not derived from an end date as in
                // GetSquaresAsync.
                var json = new CommunesSearch {
                                    startDate = dateformat,
                        minutesRange = minutesRange,
                        idRegion = idRegion
                };
                var content = new StringContent(JsonConvert.SerializeObject(json), Encoding.UTF8, "application/json");

                var response = await client.PostAsync("communes-level-in-range", content);
                if (response.IsSuccessStatusCode)
                {
                    var resp = await response.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<List<CommunesResult>>(resp);
                }
                // An error status gives null here, but an exception gives an empty list.
                return null;
            }
            catch (Exception e)
            {
                return new List<CommunesResult>();
            }
            
        }

      /// <summary>
      /// Wraps the list in a FavouriteList, so the body is an object holding the list rather than a
      /// bare array.
      /// </summary>
      public async Task<bool> UploadFavourites(List<string> list)
        {
            try
            {
                using var client = new HttpClient();

                client.BaseAddress = new Uri(App.Settings.URL);
                client.DefaultRequestHeaders.Clear();
                client.DefaultRequestHeaders.Add("Authorization", @"Bearer " + AppSettings.User.Token.Id_token);
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                var json = new FavouriteList { list = list };
                var content = new StringContent(JsonConvert.SerializeObject(json), Encoding.UTF8, "application/json");

                var response = await client.PostAsync("favouriteList", content);
                // True only for a success status; the response body is not read.
                return response.IsSuccessStatusCode;
            }
            catch (Exception e)
            {
                // Any exception, including a missing user or token, is reported as false.
                return false;
            }

        }
    }
}
