using Places.Menu;
using Xamarin.Forms;

namespace Places.Controls
{
    /// <summary>
    /// Lists the entries of MenuListData, each as a MenuCell with its title and icon.
    /// </summary>
    public class MenuListView : ListView
    {
        public MenuListView()
        {
            var cell = new DataTemplate(typeof(MenuCell));
            cell.SetBinding(TextCell.TextProperty, "Title");
            cell.SetBinding(ImageCell.ImageSourceProperty, "IconSource");

            ItemTemplate = cell;
            ItemsSource = new MenuListData();
            VerticalOptions = LayoutOptions.FillAndExpand;
        }
    }
}
