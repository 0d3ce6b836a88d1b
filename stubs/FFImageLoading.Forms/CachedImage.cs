// Stand-in for the FFImageLoading.Forms package (not served here): CachedImage, an Image with the cache settings the app's XAML sets.
using System;
using System.Globalization;
using FFImageLoading.Cache;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        public static readonly BindableProperty CacheTypeProperty =
            BindableProperty.Create(nameof(CacheType), typeof(CacheType?), typeof(CachedImage), null);

        public static readonly BindableProperty CacheDurationProperty =
            BindableProperty.Create(nameof(CacheDuration), typeof(TimeSpan?), typeof(CachedImage), null);

        public static readonly BindableProperty DownsampleToViewSizeProperty =
            BindableProperty.Create(nameof(DownsampleToViewSize), typeof(bool), typeof(CachedImage), false);

        /// <summary>
        /// Where loaded images are kept; null leaves it to the loader (memory and disk).
        /// </summary>
        public CacheType? CacheType
        {
            get { return (CacheType?)GetValue(CacheTypeProperty); }
            set { SetValue(CacheTypeProperty, value); }
        }

        /// <summary>
        /// How long a disk copy stays valid. In XAML it is a number of days ("30").
        /// </summary>
        [TypeConverter(typeof(CacheDurationConverter))]
        public TimeSpan? CacheDuration
        {
            get { return (TimeSpan?)GetValue(CacheDurationProperty); }
            set { SetValue(CacheDurationProperty, value); }
        }

        /// <summary>
        /// Whether images are decoded at the view's size rather than their own.
        /// </summary>
        public bool DownsampleToViewSize
        {
            get { return (bool)GetValue(DownsampleToViewSizeProperty); }
            set { SetValue(DownsampleToViewSizeProperty, value); }
        }
    }

    public sealed class CacheDurationConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            return TimeSpan.FromDays(double.Parse(value, CultureInfo.InvariantCulture));
        }
    }
}
