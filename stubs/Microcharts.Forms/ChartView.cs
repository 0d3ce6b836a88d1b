// Stand-in for the Microcharts.Forms package (not served here): a view with a bindable Chart.
using Xamarin.Forms;

namespace Microcharts.Forms
{
    public class ChartView : View
    {
        public static readonly BindableProperty ChartProperty =
            BindableProperty.Create(nameof(Chart), typeof(Chart), typeof(ChartView), null,
                propertyChanged: (bindable, oldValue, newValue) => ((ChartView)bindable).InvalidateMeasure());

        public Chart Chart
        {
            get { return (Chart)GetValue(ChartProperty); }
            set { SetValue(ChartProperty, value); }
        }
    }
}
