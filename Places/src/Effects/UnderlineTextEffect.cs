/*
 * Routing effect that the platform resolves by the group-qualified name passed to base.
 */
using Xamarin.Forms;

namespace Places.Effects
{
    public class UnderlineTextEffect : RoutingEffect
    {
        public UnderlineTextEffect() : base("SmartHotel.UnderlineTextEffect")
        {
        }
    }
}
