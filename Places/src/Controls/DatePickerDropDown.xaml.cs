/*
 * A month calendar control: a 7 by 6 grid of labels is built once and then relabelled whenever
 * DisplayedDate is set. Setting MainDate fixes the reference day and moves the view to its month.
 * Setting SelectedDate moves the view to the chosen day and raises ValueChanged. A tap on a cell
 * goes through Tapped, which pages to the next or previous month for days outside the shown month
 * and selects the day otherwise. InitializeDate colors each cell by whether it belongs to the
 * shown month, whether it is selected, and, when IsCurrentDateIsDefault is on, whether it falls
 * before MainDate.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Places.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DatePickerDropDown : StackLayout
    {
        /// <summary>
        /// Null until a day is tapped or assigned.
        /// </summary>
        private DateTime? _selectedDate;
        private DateTime _MainDate;
        private DateTime _displayedDate;
        private bool _IsCurrentDateIsDefault;

        public DatePickerDropDown()
        {
            InitializeComponent();

            // Indexed as [column, row]: 7 weekdays by 6 weeks, which fits every month whatever
            // weekday its first day falls on.
            Labels = new Label[7, 6];
            InitializeLabels();

            // Must come after InitializeLabels, because this setter cascades into DisplayedDate,
            // which writes to the labels.
            MainDate = DateTime.Now;
        }

        public DateTime? SelectedDate
        {
            get => _selectedDate;
            set
            {
                _selectedDate = value;
                if (value.HasValue)
                {
                    // Only a non-null value moves the view, so clearing the selection keeps the
                    // current month. ValueChanged fires on every assignment, even when the value
                    // is unchanged.
                    DisplayedDate = value.Value;
                }
                ValueChanged?.Invoke(this, new ValueChangedEventArgs<DateTime?>(value));
            }
        }
        public event EventHandler<ValueChangedEventArgs<DateTime?>> ValueChanged;
        public DateTime MainDate
        {
            get => _MainDate;
            set
            {
                if (_MainDate != value)
                {
                    _MainDate = value;
                    OnPropertyChanged();
                    DisplayedDate = value;
                }
            }
        }
        public DateTime DisplayedDate
        {
            get => _displayedDate;
            set
            {
                // There is no equality check, so every assignment redraws the grid.
                _displayedDate = value;
                OnPropertyChanged();
                InitializeDate(value);
            }
        }
        public bool IsCurrentDateIsDefault
        {
            get => _IsCurrentDateIsDefault;
            set
            {
                if (_IsCurrentDateIsDefault != value)
                {
                    _IsCurrentDateIsDefault = value;
                    OnPropertyChanged();
                }
            }
        }

        Label[,] Labels { get; }

        void InitializeLabels()
        {
            for (int i = 0; i < 7; i++)
            {
                for (int j = 0; j < 6; j++)
                {
                    Labels[i, j] = new Label { Text = $"{i},{j}" };
                    var label = Labels[i, j];
                    // The placeholder text is replaced on the first render. InitializeDate sets
                    // the Command on this recognizer, which sits at index 0.
                    label.GestureRecognizers.Add(new TapGestureRecognizer());
                    _grid.Children.Add(label, i, j);
                }
            }
        }

        void Tapped(object o)
        {
            var dt = (DateTime)o;
            // Months are counted as a single number so that comparisons work across years: Dec
            // 2023 gives 24288 and Jan 2024 gives 24289.
            var tappedMonth = dt.Year * 12 + dt.Month;
            var displayedMonth = DisplayedDate.Year * 12 + DisplayedDate.Month;
            if (tappedMonth < displayedMonth)
            {
                AddMonths(-1);
                return;
            }
            if (tappedMonth > displayedMonth)
            {
                AddMonths(1);
                return;
            }
            // When the flag is on, taps on days before MainDate are ignored. Comparing .Date drops
            // the time of day.
            if (IsCurrentDateIsDefault)
            {
                if (dt.Date < MainDate.Date)
                    return;
            }
            SelectedDate = dt;
        }

        void InitializeDate(DateTime date)
        {
            var month = date.Month;
            var year = date.Year;

            _monthLabel.Text = date.ToString("MMMM yyyy");
            var d = new DateTime(year, month, 1);
            // Steps back to the Sunday on or before the 1st, since Sunday is 0 in DayOfWeek. For
            // example, if the 1st is a Wednesday, the grid starts 3 days earlier.
            d = d.AddDays(-(int)d.DayOfWeek);
            var startDate = d;

            for (int j = 0; j < 6; j++)
            {
                // This is rewritten on every row and only row 5 decides the result: the sixth row
                // gets a height of 35 when its first day is still in the displayed month, and is
                // collapsed otherwise.
                _lastRowDefinition.Height = (j == 5 && startDate.Month == date.Month) ? 35 : 0;
                for (int i = 0; i < 7; i++)
                {
                    Labels[i, j].Text = startDate.Day.ToString();
                    // Default shading puts days of the adjacent months in grey.
                    Labels[i, j].BackgroundColor = startDate.Month == date.Month ? Color.White : Color.Silver;
                    Labels[i, j].TextColor = startDate.Month == date.Month ? Color.Black : Color.DarkGray;
                    if (SelectedDate.HasValue && startDate.Date == SelectedDate.Value.Date)
                    {
                        Labels[i, j].BackgroundColor = (Color)Application.Current.Resources["PrimaryButtonColor"];
                        Labels[i, j].TextColor = Color.White;
                    }
                    else
                    {
                        if (IsCurrentDateIsDefault)
                        {
                            if (!SelectedDate.HasValue && startDate.Date == MainDate.Date)
                            {
                                Labels[i, j].BackgroundColor = (Color)Application.Current.Resources["PrimaryButtonColor"];
                                Labels[i, j].TextColor = Color.White;
                            }
                            else
                            {
                                // Past days turn grey. Later days in the shown month are reset to
                                // white, and later days from adjacent months keep the grey they
                                // already have.
                                if (startDate.Date < MainDate.Date)
                                {
                                    Labels[i, j].BackgroundColor = Color.Silver;
                                    Labels[i, j].TextColor = Color.DarkGray;
                                }
                                else if (startDate.Month == date.Month)
                                {
                                    Labels[i, j].BackgroundColor = Color.White;
                                    Labels[i, j].TextColor = Color.Black;
                                }
                            }
                        }
                    }

                    // A per-iteration copy, so each Command captures its own day rather than the
                    // variable that keeps advancing.
                    var thisDay = startDate;
                    ((TapGestureRecognizer)Labels[i, j].GestureRecognizers[0]).Command = new Command(() => Tapped(thisDay));

                    startDate = startDate.AddDays(1);
                }
            }
        }

        void HandlePrevMonthTapped(object sender, EventArgs e)
        {
            AddMonths(-1);
        }

        void HandleNextMonthTapped(object sender, EventArgs e)
        {
            AddMonths(1);
        }

        void AddMonths(int months)
        {
            // DateTime.AddMonths clamps the day to the length of the target month, so Jan 31 plus
            // one month becomes Feb 28 or 29.
            DisplayedDate = DisplayedDate.AddMonths(months);
            InitializeDate(DisplayedDate);
        }
    }


}
