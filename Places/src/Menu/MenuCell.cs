/*
 * Image cell for menu entries that sets its text color to black when constructed.
 */
using Xamarin.Forms;

namespace Places.Menu
{
    public class MenuCell : ImageCell
    {
        public MenuCell()
        {
             TextColor = Color.FromHex("000000");

        }
    }
}
