using System.Globalization;
using Android.Content;
using Android.Telephony;
using Places.Helpers;
using Places.Services.Info;
using Xamarin.Forms;

[assembly: Dependency(typeof(Places.Droid.Services.InfoService_Android))]
namespace Places.Droid.Services
{
    /// <summary>
    /// Android implementation of IInfoService
    /// </summary>
    public class InfoService_Android : IInfoService
    {
        /// <summary>
        /// Gets the apps package name.
        /// </summary>
        /// <value>The name of the package.</value>
        public string PackageName => Forms.Context.PackageName;

        /// <summary>
        /// Gets the name of the app version.
        /// </summary>
        /// <value>The name of the app version.</value>
        public string AppVersionName
        {
            // Each access queries PackageManager afresh; flag 0 requests no optional sections,
            // only basic fields such as the version name.
            get
            {
                var context = Forms.Context;
                var pi = context.PackageManager.GetPackageInfo(context.PackageName, 0);

                return pi.VersionName;
            }
        }

        /// <summary>
        /// Gets the app version code.
        /// </summary>
        /// <value>The app version code.</value>
        public string AppVersionCode
        {
            get
            {
                var context = Forms.Context;
                var pi = context.PackageManager.GetPackageInfo(context.PackageName, 0);

                // Invariant culture keeps the code a plain digit string, e.g. 1042, with no locale
                // group separators.
                return pi.VersionCode.ToString(CultureInfo.InvariantCulture);
            }
        }
    }
}
