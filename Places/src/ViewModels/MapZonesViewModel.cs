/*
 * Loads zone data for the visible map area on a chosen day and hour. InitializeAsync sends the
 * area corners held in Top, Left, Bottom and Right to the suggestion service, along with the time
 * window built from Start, StartTime and EndTime. Squares carrying event data become circles, the
 * rest become four-corner polygons, and popular times feed a line chart. Map region changes are
 * debounced through a CancellationTokenSource, so only the last change in a burst reloads.
 * ChangeDateAsync and SetTime shift the window, and the Start and StartTime setters derive End and
 * EndTime.
 */
using Microcharts;
using Newtonsoft.Json;
using Places.Models;
using Places.Services.Dialog;
using Places.Services.Location;
using Places.Services.Suggestion;
using Places.ViewModels.Base;
using Places.Views;
using Rg.Plugins.Popup.Extensions;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Maps;


namespace Places.ViewModels
{
    public class MapZonesViewModel : ViewModelBase
    {
        private List<CustomCircle> _customPins;
        private readonly ISuggestionService _suggestionService;
        private readonly ILocationService _locationService;
        private readonly IDialogService _dialogService;
        private double _left;
        private double _right;
        private double _top;
        private double _bottom;
        private DateTime _minimum;
        private DateTime _maximum;
        private TimeSpan? _startTime;
        private TimeSpan? _endTime;
        private DateTime? _start;
        private DateTime? _end;
        private Chart _chartData;
        private bool _isVisibleChart;
        private List<CommunesResult> _communes;
        /// <summary>
        /// Holds the source of the pending debounced reload; each new VisibleRegion change cancels
        /// it and replaces it.
        /// </summary>
        private CancellationTokenSource tokenSource;

        List<SquareModel> _shapeCoordinates { get; set; }
        public bool isFirstTime { get; set; }

        public List<CustomCircle> CustomPins
        {
            get => _customPins;
            set
            {
                _customPins = value;
                OnPropertyChanged();
            }
        }
        Position _center { get; set; }
        public Controls.CustomMapPolygon Map { get; set; }

        public MapZonesViewModel()
        {
            _locationService = Locator.Instance.Resolve<ILocationService>();
            _suggestionService = Locator.Instance.Resolve<ISuggestionService>();
            _dialogService = Locator.Instance.Resolve<IDialogService>();
            // Start goes through its setter, so End becomes now plus 60 minutes; likewise
            // StartTime 00:00 makes EndTime 01:00.
            Start = DateTime.Now;
            StartTime = new TimeSpan(0, 0, 0);
            //start as today
            Minimum = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 8, 0, 0);
            // Midnight plus 23 h 59 min 59 s gives the last second of today, 23:59:59.
            Maximum = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0).AddHours(23).AddMinutes(59).AddSeconds(59);
            isFirstTime = true;
        }

        public List<SquareModel> ShapeCoordinates
        {
            get => _shapeCoordinates;
            set
            {
                _shapeCoordinates = value;
                OnPropertyChanged();
            }
        }

        public Position Center
        {
            get => _center;
            set
            {
                _center = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// These four bounds are the map area's edges; InitializeAsync pairs Top with Left and
        /// Bottom with Right as opposite corners.
        /// </summary>
        public double Left
        {
            get => _left;
            set
            {
                _left = value;
                OnPropertyChanged();
            }
        }
        public double Right
        {
            get => _right;
            set
            {
                _right = value;
                OnPropertyChanged();
            }
        }
        public double Top
        {
            get => _top;
            set
            {
                _top = value;
                OnPropertyChanged();
            }
        }
        public double Bottom
        {
            get => _bottom;
            set
            {
                _bottom = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Minimum and Maximum span 08:00 to 23:59:59 of the chosen day and are reset by
        /// ChangeDateAsync.
        /// </summary>
        public DateTime Minimum
        {
            get => _minimum;
            set
            {
                _minimum = value;
                OnPropertyChanged();
            }
        }

        public DateTime Maximum
        {
            get => _maximum;
            set
            {
                _maximum = value;
                OnPropertyChanged();
            }
        }
        public TimeSpan? StartTime
        {
            get => _startTime;
            set
            {
                _startTime = value;
                // The window ends at the next full hour, so 14:30 gives 15:00. At hour 23 it stops
                // at 23:59:59 instead. A 24-hour TimeSpan has Hours 0, so ConvertToDateTime would
                // turn it into midnight at the start of the same day. A null value throws here
                // through Value.
                if (_startTime.Value.Hours != 23)
                {
                    EndTime = new TimeSpan(_startTime.Value.Hours + 1, 0, 0);
                }
                else
                {
                    EndTime = new TimeSpan(_startTime.Value.Hours, 59, 59);
                }
                OnPropertyChanged();
            }
        }
        public TimeSpan? EndTime
        {
            get => _endTime;
            set
            {
                _endTime = value;
                OnPropertyChanged();
            }
        }
        public DateTime? Start
        {
            get => _start;
            set
            {
                _start = value;
                // Each Start assignment puts End one hour later; setting Start to null throws
                // through Value.
                End = _start.Value.AddMinutes(60);
                OnPropertyChanged();
            }
        }
        public DateTime? End
        {
            get => _end;
            set
            {
                _end = value;
                OnPropertyChanged();
            }
        }

        public Chart ChartData
        {
            get { return _chartData; }
            set
            {
                _chartData = value;
                OnPropertyChanged();
            }
        }

        public bool IsVisibleChart
        {
            get { return _isVisibleChart; }
            set
            {
                _isVisibleChart = value;
                OnPropertyChanged();
            }
        }

        public List<CommunesResult> Communes
        {
            get { return _communes; }
            set
            {
                _communes = value;
                OnPropertyChanged();
            }
        }

        public ICommand CalendarCommand => new Command(OnCalendar);
        public ICommand PlacesSelectedCommand => new Command<CommunesResult>(OnSelectCommune);
        async void OnCalendar()
        {
            var calendar = new CalendarPopup(this);
            await Page.Navigation.PushPopupAsync(calendar);
        }
        async void OnSelectCommune(CommunesResult item)
        {
            // A null item or missing center is ignored; center[0] is taken as latitude and
            // center[1] as longitude.
            if (item != null && item.center != null)
            {
                SetLocation(item.center[0], item.center[1]);
            }
        }
        public override async Task InitializeAsync(object navigationData)
        {
            try
            {
                // The backing field is reset without a change notification; the view sees the new
                // shapes only when ShapeCoordinates is set below.
                _shapeCoordinates = new List<SquareModel>();
                List<SquareModel> currentShapes = new List<SquareModel>();
                IsBusy = true;
                // The squares query covers the start and end of the hour window on the Start date,
                // while popular times take only its start.
                var result = await _suggestionService.GetSquaresAsync(new Position(Top, Left), new Position(Bottom, Right), ConvertToDateTime(Start.Value, StartTime.Value), ConvertToDateTime(Start.Value, EndTime.Value));
                var popularTimes = await _suggestionService.GetPopularTimesAsync(new Position(Top, Left), new Position(Bottom, Right), ConvertToDateTime(Start.Value, StartTime.Value));
                List<CustomCircle> places = new List<CustomCircle>();
                if (result.Count > 0)
                {
                    foreach (var item in result)
                    {
                        if (item.eventData != null)
                        {
                            // Level is parsed from a string, so a non-numeric level throws
                            // FormatException, which the general catch shows as an alert.
                            var circleItem = new CustomCircle()
                            {
                                Radius = 250,
                                Level = int.Parse(item.level),
                                PlaceData = item.eventData
                            };
                            places.Add(circleItem);
                        }
                        else
                        {
                            // The four corners walk the rectangle spanned by p1 and p2: for p1 (1,
                            // 2) and p2 (3, 4) they are (1, 2), (1, 4), (3, 4), (3, 2).
                            var shapeItem = new SquareModel()
                            {
                                Positions = new List<Position>
                            {
                                new Position(item.p1[0], item.p1[1]),
                                new Position(item.p1[0], item.p2[1]),
                                new Position(item.p2[0], item.p2[1]),
                                new Position(item.p2[0], item.p1[1])
                            },
                                Level = int.Parse(item.level)
                            };
                            currentShapes.Add(shapeItem);
                        }
                    }
                }
                // Communes are fetched once and reused on later reloads; ChangeDateAsync clears
                // them so a new date fetches them again.
                if (Communes == null)
                {
                    await GetCommunesAsync();
                }
                CustomPins = places;
                ShapeCoordinates = currentShapes;
                // LoadChart
                var entries = popularTimes.Select(x => new Microcharts.Entry(float.Parse(x.level))
                {
                    Label = GetHourLabel(x.date.Value),
                    Color = new SKColor((byte)ColorMap.Red(int.Parse(x.level)), (byte)ColorMap.Green(int.Parse(x.level)), (byte)ColorMap.Blue(int.Parse(x.level)))
                });
                // The chart is hidden when the service returns no popular times.
                IsVisibleChart = popularTimes.Any();
                // Select is deferred, so the entries, with their level parsing and colours from
                // ColorMap, are built when the chart enumerates them.
                ChartData = new LineChart { Entries = entries };
            }
            catch (HttpRequestException exception)
            {
                await _dialogService.ShowAlertAsync(exception.Message, "Error", "ok");
            }
            catch (Exception exception)
            {
                await _dialogService.ShowAlertAsync(exception.Message, "Error", "ok");
            }
            finally
            {
                IsBusy = false;
            }
        }
        public async Task GetCommunesAsync()
        {
            // Communes are queried for the start of the hour window on the Start date, with the
            // two numeric arguments passed as they stand.
            Communes = await _suggestionService.GetCommunesLevelAsync(ConvertToDateTime(Start.Value, StartTime.Value), 999, 121);
        }
        string GetHourLabel(DateTime value)
        {
            // Midnight is labelled 12 AM; every other hour is its bare 24-hour number, so 13:00
            // becomes 13.
            if (value.TimeOfDay.Hours == 0)
            {
                return "12 AM";
            }

            return $"{value.TimeOfDay.Hours}";
        }
        DateTime ConvertToDateTime(DateTime date, TimeSpan time)
        {
            // Only the calendar date of date and the Hours, Minutes and Seconds of time are used;
            // the span's days and any milliseconds are dropped.
            return new DateTime(date.Year, date.Month, date.Day, time.Hours, time.Minutes, time.Seconds);
        }
        public void SetLocation(double latitude = -33.321101, double longitude = -70.837450)
        {
            // Removing the handler before adding it keeps exactly one subscription however often
            // SetLocation runs; removing one not yet added does nothing.
            Map.PropertyChanged -= Map_PropertyChanged;
            Map.PropertyChanged += Map_PropertyChanged;
            // The map is centred on the given point with a half-mile radius; calls without
            // arguments use the default coordinates.
            Map.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(latitude, longitude), Distance.FromMiles(0.5)));
        }
        async void Map_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "VisibleRegion")
            {
                // Cancelling the previous source ends its pending wait, so a burst of region
                // changes within 300 ms ends in a single reload for the last region.
                if (tokenSource != null)
                {
                    tokenSource.Cancel();
                    tokenSource = new CancellationTokenSource();
                }
                else
                {
                    tokenSource = new CancellationTokenSource();
                }

                CancellationToken token = tokenSource.Token;
                _ = Task.Factory.StartNew(() =>
                {
                    // WaitOne returns after 300 ms or as soon as the token is cancelled; the check
                    // that follows tells the two apart.
                    token.WaitHandle.WaitOne(300);
                    if (!token.IsCancellationRequested)
                    {
                        // The load sets bound properties, so it runs on the main thread.
                        Device.BeginInvokeOnMainThread(async () => await InitializeAsync(null));
                    }

                });
            }
        }
        public async Task ChangeDateAsync(DateTime date)
        {
            // Only the calendar day is compared, so picking the same day with another time does
            // nothing.
            if (date.Year != Start.Value.Year || date.Month != Start.Value.Month || date.Day != Start.Value.Day)
            {
                Minimum = new DateTime(date.Year, date.Month, date.Day, 8, 0, 0);
                Maximum = new DateTime(date.Year, date.Month, date.Day, 0, 0, 0).AddHours(23).AddMinutes(59).AddSeconds(59);
                // Setting Start also moves End one hour later, and clearing Communes makes the
                // reload fetch them for the new day.
                Start = date;
                Communes = null;
                await InitializeAsync(null);
            }
        }
        public void SetTime(int value)
        {
            // Going through the StartTime setter also sets EndTime, so 9 gives 09:00 to 10:00 and
            // 23 gives 23:00 to 23:59:59.
            StartTime = new TimeSpan(value, 0, 0);
        }

    }
}
