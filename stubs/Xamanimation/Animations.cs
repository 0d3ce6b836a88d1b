// Stand-in for the Xamanimation package (not served here): fade and translate animations, a storyboard that runs them in order, and a trigger action that starts one.
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Xamanimation
{
    public class FadeToAnimation : AnimationBase
    {
        public static readonly BindableProperty OpacityProperty =
            BindableProperty.Create(nameof(Opacity), typeof(double), typeof(FadeToAnimation), 0.0);

        public double Opacity
        {
            get { return (double)GetValue(OpacityProperty); }
            set { SetValue(OpacityProperty, value); }
        }

        protected override Task BeginAnimation()
        {
            return Target.FadeTo(Opacity, GetDuration(), GetEasing());
        }
    }

    public class TranslateToAnimation : AnimationBase
    {
        public static readonly BindableProperty TranslateYProperty =
            BindableProperty.Create(nameof(TranslateY), typeof(double), typeof(TranslateToAnimation), 0.0);

        public double TranslateY
        {
            get { return (double)GetValue(TranslateYProperty); }
            set { SetValue(TranslateYProperty, value); }
        }

        protected override Task BeginAnimation()
        {
            return Target.TranslateTo(0, TranslateY, GetDuration(), GetEasing());
        }
    }

    [ContentProperty(nameof(Animations))]
    public class StoryBoard : AnimationBase
    {
        public StoryBoard()
        {
            Animations = new List<AnimationBase>();
        }

        public List<AnimationBase> Animations { get; }

        /// <summary>
        /// Runs each animation after the previous one has finished; one without a target of its
        /// own animates the storyboard's target.
        /// </summary>
        protected override async Task BeginAnimation()
        {
            foreach (var animation in Animations.ToArray())
            {
                if (animation.Target == null)
                {
                    animation.Target = Target;
                }
                await animation.Begin();
            }
        }
    }

    public class BeginAnimation : TriggerAction<VisualElement>
    {
        public AnimationBase Animation { get; set; }

        protected override async void Invoke(VisualElement sender)
        {
            await Animation.Begin();
        }
    }
}
