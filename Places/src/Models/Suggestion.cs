/*
 * Plain data for a suggested place: name, picture, description, coordinates, invitation counts,
 * type and address. Unlike Place, it stores coordinates directly and raises no change
 * notifications.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace Places.Models
{
    public class Suggestion
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Picture { get; set; }
        public string Description { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public int ConfirmedInvitationNumber { get; set; }
        public int InterestedInvitationNumber { get; set; }
        public SuggestionType SuggestionType { get; set; }
        public string Address { get; set; }

    }
}
