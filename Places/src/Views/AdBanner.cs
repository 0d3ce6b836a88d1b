/*
 * Declares a Xamarin.Forms view whose only member is a banner size chosen from a fixed set.
 */
using Xamarin.Forms;

namespace Places.Views
{
	public class AdBanner : View
	{
		public enum Sizes
		{
			// https://developers.google.com/admob/android/banner#banner_sizes
			Standardbanner,
			LargeBanner,
			MediumRectangle,
			FullBanner,
			Leaderboard,
			SmartBannerPortrait
		}

        public Sizes Size { get; set; }
    }
}
