// Stand-in for the Microcharts package (not served here): chart entries and a line chart that hold the data; nothing is drawn.
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;

namespace Microcharts
{
    public class Entry
    {
        public Entry(float value)
        {
            Value = value;
        }

        public float Value { get; }

        public string Label { get; set; }

        public SKColor Color { get; set; } = SKColors.Black;
    }

    public abstract class Chart
    {
        IReadOnlyList<Entry> _entries = new Entry[0];

        /// <summary>
        /// The data; the sequence given is read once, when set.
        /// </summary>
        public IEnumerable<Entry> Entries
        {
            get { return _entries; }
            set { _entries = value?.ToArray() ?? new Entry[0]; }
        }
    }

    public class LineChart : Chart
    {
    }
}
