/*
 * Builds the fixed side-menu list in display order, with Spanish titles: user info, zone map and
 * sign-out.
 */
using System.Collections.Generic;
using Places.Views;

namespace Places.Menu
{
    public class MenuListData : List<MenuItem>
    {
        public MenuListData()
        {
            Add(new MenuItem() { Title = "Usuario", IconSource = "info", TargetType = typeof(UserInfo) });
            Add(new MenuItem() { Title = "Mapa de zonas", IconSource = "Distance", TargetType = typeof(MapZonesView) });
            // The sign-out entry has no TargetType, so code opening pages from these items sees
            // null here.
            Add(new MenuItem() { Title = "Cerrar sesión", IconSource = "Logoff" });
        }
    }
}
