// Stand-in for the Xamanimation package (not served here): an animation on a target element, run with Xamarin.Forms' own animations.
using System;
using System.Globalization;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Xamanimation
{
    public enum EasingType
    {
        Linear,
        SinIn,
        SinOut,
        SinInOut,
        CubicIn,
        CubicOut,
        CubicInOut,
        BounceIn,
        BounceOut,
        SpringIn,
        SpringOut
    }

    public abstract class AnimationBase : BindableObject
    {
        public static readonly BindableProperty TargetProperty =
            BindableProperty.Create(nameof(Target), typeof(VisualElement), typeof(AnimationBase), null);

        public static readonly BindableProperty DurationProperty =
            BindableProperty.Create(nameof(Duration), typeof(string), typeof(AnimationBase), "1000",
                validateValue: (bindable, value) => TryParseDuration((string)value, out _));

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
            if (Target == null)
            {
                throw new InvalidOperationException($"{GetType().Name} has no Target to animate.");
            }
            return BeginAnimation();
        }

        protected abstract Task BeginAnimation();

        protected uint GetDuration()
        {
            TryParseDuration(Duration, out var milliseconds);
            return milliseconds;
        }

        protected Easing GetEasing()
        {
            switch (Easing)
            {
                case EasingType.SinIn:
                    return Xamarin.Forms.Easing.SinIn;
                case EasingType.SinOut:
                    return Xamarin.Forms.Easing.SinOut;
                case EasingType.SinInOut:
                    return Xamarin.Forms.Easing.SinInOut;
                case EasingType.CubicIn:
                    return Xamarin.Forms.Easing.CubicIn;
                case EasingType.CubicOut:
                    return Xamarin.Forms.Easing.CubicOut;
                case EasingType.CubicInOut:
                    return Xamarin.Forms.Easing.CubicInOut;
                case EasingType.BounceIn:
                    return Xamarin.Forms.Easing.BounceIn;
                case EasingType.BounceOut:
                    return Xamarin.Forms.Easing.BounceOut;
                case EasingType.SpringIn:
                    return Xamarin.Forms.Easing.SpringIn;
                case EasingType.SpringOut:
                    return Xamarin.Forms.Easing.SpringOut;
                default:
                    return Xamarin.Forms.Easing.Linear;
            }
        }

        static bool TryParseDuration(string text, out uint milliseconds)
        {
            return uint.TryParse(text?.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out milliseconds);
        }
    }
}
