// Stand-in for the Xamanimation package (not served here): an animation on a target element, run with Xamarin.Forms' own animations.
using System.Globalization;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Xamanimation
{
    public enum EasingType
    {
        Linear,
        SpringOut
    }

    public abstract class AnimationBase : BindableObject
    {
        public static readonly BindableProperty TargetProperty =
            BindableProperty.Create(nameof(Target), typeof(VisualElement), typeof(AnimationBase), null);

        public static readonly BindableProperty DurationProperty =
            BindableProperty.Create(nameof(Duration), typeof(string), typeof(AnimationBase), "1000");

        public static readonly BindableProperty EasingProperty =
            BindableProperty.Create(nameof(Easing), typeof(EasingType), typeof(AnimationBase), EasingType.Linear);

        public VisualElement Target
        {
            get { return (VisualElement)GetValue(TargetProperty); }
            set { SetValue(TargetProperty, value); }
        }

        /// <summary>
        /// Length in milliseconds, written as a whole number ("250").
        /// </summary>
        public string Duration
        {
            get { return (string)GetValue(DurationProperty); }
            set { SetValue(DurationProperty, value); }
        }

        public EasingType Easing
        {
            get { return (EasingType)GetValue(EasingProperty); }
            set { SetValue(EasingProperty, value); }
        }

        /// <summary>
        /// Runs the animation on Target and completes when it has finished.
        /// </summary>
        public Task Begin()
        {
            return BeginAnimation();
        }

        protected abstract Task BeginAnimation();

        protected uint GetDuration()
        {
            return uint.Parse(Duration, CultureInfo.InvariantCulture);
        }

        protected Easing GetEasing()
        {
            return Easing == EasingType.SpringOut ? Xamarin.Forms.Easing.SpringOut : Xamarin.Forms.Easing.Linear;
        }
    }
}
