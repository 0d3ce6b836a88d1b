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

        public string ValueLabel { get; set; }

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

        /// <summary>
        /// The lowest entry value, or 0 with no entries.
        /// </summary>
        public float MinValue => _entries.Count == 0 ? 0f : _entries.Min(e => e.Value);

        /// <summary>
        /// The highest entry value, or 0 with no entries.
        /// </summary>
        public float MaxValue => _entries.Count == 0 ? 0f : _entries.Max(e => e.Value);
    }

    public class LineChart : Chart
    {
    }
}
