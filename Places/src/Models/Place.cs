/*
 * Bindable map place or event that carries a countdown, a favorite flag and date labels for
 * display. StartTimer runs a one-second Device timer that counts down local hour, minute and
 * second values, writes them into Count, and raises OnFinish at 0:30:00 for favorites. The timer
 * stops at zero or when IsTimerCancel is set, and IsTimerRunning blocks a second overlapping
 * countdown. Favorite, Count and Distance raise change notifications, and the coordinate and date
 * properties are derived from stored fields, with defaults when data is missing.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using SQLite;

namespace Places.Models
{
    public class Place : BindableObject
    {
        /// <summary>
        /// Public delegate fields rather than events, so assigning one replaces its subscribers;
        /// both are raised with a null sender.
        /// </summary>
        public EventHandler<string> OnFinish;
        public EventHandler<Place> OnChangeFavorite;

        /// <summary>
        /// Set when a countdown starts and cleared when it ends or is cancelled.
        /// </summary>
        private bool IsTimerRunning = false;
        /// <summary>
        /// Setting this stops the countdown on its next tick without updating Count; the stop
        /// clears it, so StartTimer can be called again.
        /// </summary>
        public bool IsTimerCancel = false;

        /// <summary>
        /// The arguments are copied into locals that the timer callback captures and counts down,
        /// and Count stays unchanged until the first tick one second later.
        /// </summary>
        public void StartTimer(int h, int m, int sec)
        {
            // A call made while a countdown runs is ignored, and its arguments are discarded.
            if (IsTimerRunning)
                return;

            int hour = h;
            int mins = m;
            int counter = sec;
            // An all-zero duration starts nothing.
            if (h > 0 || m > 0 || sec > 0)
            {

                IsTimerRunning = true;
                Device.StartTimer(new TimeSpan(0, 0, 1), () =>
                {
                    if (IsTimerCancel)
                    {
                        IsTimerRunning = IsTimerCancel = false;
                        return false;
                    }

                    // The timer calls back on the main thread, so the values below are updated
                    // before the zero check reads them.
                    // Decrement with borrow. Example: 1:00:00 becomes 0:59:59. Going below
                    // zero clamps to 0:00:00.
                    counter--;
                    if (counter < 0)
                    {
                        counter = 59;
                        mins--;
                        if (mins < 0)
                        {
                            mins = 59;
                            hour--;
                            if (hour < 0)
                            {
                                hour = 0;
                                mins = 0;
                                counter = 0;
                            }
                        }
                    }

                    // Fires only at exactly 0:30:00 and only for favorites, passing the place
                    // name, so a countdown started at or below thirty minutes never raises it.
                    if (OnFinish != null && hour == 0 && mins == 30 && counter == 0 && Favorite)
                    {
                        OnFinish(null, Name);
                    }
                    // Each part is padded to two digits, so 1 hour, 5 minutes and 9 seconds shows
                    // "Finaliza en: 01:05:09".
                    Count = $"Finaliza en: {string.Format("{0:00}:{1:00}:{2:00}", hour, mins, counter)}";

                    // At zero the finished message replaces the countdown text and the flag is
                    // cleared, so StartTimer can run again.
                    if (hour == 0 && mins == 0 && counter == 0)
                    {
                        IsTimerRunning = false;
                        Count = "Evento Finalizado";

                        return false;
                    }

                    return true;
                }
                );
            }
        }



        // Favoritos
        bool _favorite;
        /// <summary>
        /// The setter notifies even when the value is unchanged, calling OnChangeFavorite before
        /// PropertyChanged.
        /// </summary>
        public bool Favorite
        {
            set
            {
                _favorite = value;
                if (OnChangeFavorite != null)
                    OnChangeFavorite(null, this);
                OnPropertyChanged("Favorite");
            }
            get { return _favorite; }
        }

        // Cuenta 
        string _count;
        public string Count
        {
            set
            {
                _count = value;
                OnPropertyChanged("Count");
            }
            get { return _count; }
        }

        // Distancia 
        string _distance;
        public string Distance
        {
            set
            {
                _distance = value;
                OnPropertyChanged("Distance");
            }
            get { return _distance; }
        }

        public String Id { get; set; }

        [JsonProperty(PropertyName = "name")]
        public String Name { get; set; }

        public int ParticipationEstimation { get; set; }

        public bool Active { get; set; }

        public Double[] Location { get; set; }

        /// <summary>
        /// Reads the first element of Location, and Longitude reads the second; a null or too-short
        /// array is caught and gives 0.
        /// </summary>
        public Double Latitude
        {
            get
            {
                try
                {
                    return Location[0];
                }
                catch (Exception ex) { }
                return 0;
            }
        }

        public Double Longitude
        {
            get
            {
                try
                {
                    return Location[1];
                }
                catch (Exception ex) { }
                return 0;
            }
        }
        public String Address { get; set; }
        public String Description { get; set; }
        public DateTime? LastUpdate { get; set; }
        public String SourceLink { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public int ConfirmedInvitationNumber { get; set; }
        public int InterestedInvitationNumber { get; set; }
        public string ImgUrls { get; set; }

        public bool ValidInvitationNumber { get; set; }

        public SuggestionType SuggestionType { get; set; }

        /// <summary>
        /// Short label: "Hoy/" plus the end time when the end falls on today's local date,
        /// otherwise start and end days joined by a slash.
        /// </summary>
        public string Dates
        {
            get
            {
                try
                {
                    string fecha = "";
                    if (EndDate.HasValue && EndDate.Value.Date == DateTime.Now.Date)
                    {
                        fecha += "Hoy/" + EndDate.Value.ToString("t");
                    }
                    else
                    {
                        // With no EndDate, EndDate.Value throws, and the catch returns only the
                        // start day.
                        fecha += StartDate.ToString("ddd, MMM d") + "/" + EndDate.Value.ToString("ddd, MMM d");
                    }
                    return fecha;
                }
                catch (Exception ex)
                {
                    return StartDate.ToString("ddd, MMM d");
                }
            }
        }
        /// <summary>
        /// Same rules as Dates, except that the multi-day form also adds the end time in
        /// parentheses.
        /// </summary>
        public string LongDates
        {
            get
            {
                try
                {
                    string fecha = "";
                    if (EndDate.HasValue && EndDate.Value.Date == DateTime.Now.Date)
                    {
                        fecha += "Hoy/" + EndDate.Value.ToString("t");
                    }
                    else
                    {
                        fecha += StartDate.ToString("ddd, MMM d") + "/" + EndDate.Value.ToString("ddd, MMM d") + "(" + EndDate.Value.ToString("t") + ")";
                    }
                    return fecha;
                }
                catch (Exception ex)
                {
                    return StartDate.ToString("ddd, MMM d");
                }
            }
        }
        /// <summary>
        /// Built on each read from Latitude and Longitude, so a missing Location places it at 0,0.
        /// </summary>
        public Position Position => new Position(Latitude, Longitude);

        public string Label => Name;
    }
}
