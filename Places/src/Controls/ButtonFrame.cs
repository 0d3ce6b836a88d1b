using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Places.Controls
{
    // Custom frame to support the background complicated visual states
    // Frame is the best because it provides native elevation and drop shadows
    public class ButtonFrame : Frame
    {
        public ButtonFrame()
        {
            HasShadow = true;
        }

        protected override void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // Each time Content is replaced, the frame copies its background color.
            if (propertyName == ContentView.ContentProperty.PropertyName)
                ContentUpdated();
        }

        void ContentUpdated()
        {
            // Don't use background on UWP platform because it will blur the background colour
            if (Device.RuntimePlatform != Device.UWP)
                BackgroundColor = this.Content.BackgroundColor;
        }
    }
}
