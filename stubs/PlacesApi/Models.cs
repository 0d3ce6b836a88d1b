// Stand-in for the Places app's web API (not the real server): the data file's shapes and the
// in-memory state computed from it. JSON names follow the app's models (Newtonsoft defaults).
using Newtonsoft.Json;

namespace PlacesApi
{
    /// <summary>The data file: { "users": [...], "places": [...], "zones": [...], "communes": [...] }.</summary>
    public class ApiData
    {
        public List<UserRecord> Users { get; set; } = new List<UserRecord>();
        public List<Place> Places { get; set; } = new List<Place>();
        public List<Zone> Zones { get; set; } = new List<Zone>();
        public List<Commune> Communes { get; set; } = new List<Commune>();
    }

    /// <summary>An account; also the app's UserRegister body.</summary>
    public class UserRecord
    {
        public string Login { get; set; }
        public string Password { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Phone { get; set; }
        public string LangKey { get; set; }
    }

    /// <summary>The app's Place as it reads it. Dates are local wall-clock times, e.g. 2026-12-13T18:00:00.</summary>
    public class Place
    {
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        public string Description { get; set; }
        public string Address { get; set; }

        /// <summary>[latitude, longitude]</summary>
        public double[] Location { get; set; }

        public DateTime StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public int ConfirmedInvitationNumber { get; set; }
        public int InterestedInvitationNumber { get; set; }
        public string ImgUrls { get; set; }
        public int ParticipationEstimation { get; set; }
        public bool ValidInvitationNumber { get; set; }

        /// <summary>The app's SuggestionType enum, sent as its number.</summary>
        public int SuggestionType { get; set; }
    }

    /// <summary>
    /// A zone cell: corners p1 (upper-left) and p2 (lower-right) as [lat, lon], and its readings.
    /// </summary>
    public class Zone
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public double[] P1 { get; set; }
        public double[] P2 { get; set; }
        public List<Reading> Readings { get; set; } = new List<Reading>();
    }

    /// <summary>
    /// A crowd level 1..5 that recurs daily: it applies to every date, for the whole hour
    /// [hour:00, hour+1:00).
    /// </summary>
    public class Reading
    {
        public int Hour { get; set; }
        public int Level { get; set; }
    }

    /// <summary>A commune of a region; its level comes from the zone cells listed in Zones (ids).</summary>
    public class Commune
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public int IdRegion { get; set; }
        public double[] Center { get; set; }
        public List<string> Zones { get; set; } = new List<string>();
    }

    /// <summary>The app's User body for authenticate: username, password.</summary>
    public class Credentials
    {
        public string Username { get; set; }
        public string Password { get; set; }
    }

    /// <summary>The app's UserRecovery body: mail.</summary>
    public class UserRecovery
    {
        public string Mail { get; set; }
    }

    /// <summary>The app's SquareSearch body; p1 is the upper-left corner, p2 the lower-right.</summary>
    public class SquareSearch
    {
        public string StartDate { get; set; }
        public int MinutesRange { get; set; }
        public double P1Lat { get; set; }
        public double P1Lon { get; set; }
        public double P2Lat { get; set; }
        public double P2Lon { get; set; }
    }

    /// <summary>The app's CommunesSearch body.</summary>
    public class CommunesSearch
    {
        public string StartDate { get; set; }
        public int MinutesRange { get; set; }
        public int IdRegion { get; set; }
    }

    /// <summary>The app's SquareResult, with its lower-case names.</summary>
    public class SquareResult
    {
        public string id { get; set; }
        public double[] p1 { get; set; }
        public double[] p2 { get; set; }
        public string name { get; set; }
        public string level { get; set; }
        public string color { get; set; }
        public DateTime? time { get; set; }
        public DateTime? date { get; set; }
        public Place eventData { get; set; }
        public int? radio { get; set; }
    }

    /// <summary>The app's CommunesResult.</summary>
    public class CommunesResult
    {
        public string id { get; set; }
        public string name { get; set; }
        public double[] center { get; set; }
        public string level { get; set; }
    }

    /// <summary>The app's FavouriteList body.</summary>
    public class FavouriteList
    {
        public List<string> list { get; set; } = new List<string>();
    }
}
