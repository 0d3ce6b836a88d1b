/*
 * A plain map subclass whose only addition is a settable MapTileTemplate string.
 */
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace Places.Controls
{
    public class CustomMapTitle : Map
    {
        public string MapTileTemplate { get; set; }

        public CustomMapTitle()
        {
        }
    }
}
