/*
 * The kinds of menu entry, Home through Logout.
 */
namespace Places.Models
{
    public enum MenuItemType
    {
        Home,
        Settings,
        MyRoom,
        Suggestions,
        Concierge,
        Logout
    }
}
