using Xamarin.Forms;

namespace Places.Helpers
{
    /// <summary>
    /// Singleton that asks the platform side, through MessagingCenter, to change status bar
    /// translucency.
    /// </summary>
    public class StatusBarHelper
    {
        public static StatusBarHelper Instance
        {
            get
            {
                return _instance;
            }
        }

        public const string TranslucentStatusChangeMessage = "TranslucentStatusChange";

        /// <summary>
        /// Protected so only Instance or subclasses can create one.
        /// </summary>
        protected StatusBarHelper()
        {
        }

        /// <summary>
        /// Extends the content to the tap bar on Android.
        /// </summary>
        /// <param name="translucent">a boolean value indicating whether the content should extend to the top bar</param>
        public void MakeTranslucentStatusBar(bool translucent)
        {
            // Only platform code subscribed to this message name reacts to it.
            MessagingCenter.Send<StatusBarHelper, bool>(this, TranslucentStatusChangeMessage, translucent);
        }

        static readonly StatusBarHelper _instance = new StatusBarHelper();
    }
}
