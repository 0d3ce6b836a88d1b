/*
 * Setting the attached property on a ListView subscribes one static tap handler. At tap time that
 * handler reads the command back from the same list, so rebinding the command takes effect without
 * subscribing again.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace Places.Behaviors
{
    /// <summary>
    /// Attached command for a ListView: a tapped item runs the command with that item, and the
    /// selection is cleared so the same item can be tapped again.
    /// </summary>
    public static class ItemTappedCommandListView
    {
        public static readonly BindableProperty ItemTappedCommandProperty = BindableProperty.CreateAttached("ItemTappedCommand", typeof(ICommand), typeof(ItemTappedCommandListView), null,
            propertyChanged: OnItemTappedCommandChanged);

        public static ICommand GetItemTappedCommand(BindableObject bindable)
        {
            return (ICommand)bindable.GetValue(ItemTappedCommandProperty);
        }

        public static void SetItemTappedCommand(BindableObject bindable, ICommand value)
        {
            bindable.SetValue(ItemTappedCommandProperty, value);
        }

        static void OnItemTappedCommandChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is ListView listView)
            {
                // Removing before adding keeps a single subscription however often the command
                // changes. The handler is static, so the removal matches it. Setting the command
                // to null leaves the handler attached, and the null check on each tap skips it.
                listView.ItemTapped -= OnItemTapped;
                listView.ItemTapped += OnItemTapped;
            }
        }

        static void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            var listView = (ListView)sender;
            var command = GetItemTappedCommand(listView);
            // CanExecute and Execute get the tapped item, not the list's SelectedItem.
            if (command != null && command.CanExecute(e.Item))
            {
                command.Execute(e.Item);
            }
            listView.SelectedItem = null;
        }
    }
}
