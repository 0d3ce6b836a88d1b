/*
 * One Image fills the view. Every change to Checked, CheckedImage or UnCheckedImage recomputes
 * that image's source, so the picture follows the state whether it changes by a tap or by a
 * binding. A tap flips Checked, passes the new value to Command, and then, when Animate is set,
 * pulses the image.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace Places.Controls
{
    /// <summary>
    /// An image that flips Checked on each tap and shows CheckedImage or UnCheckedImage to match.
    /// The tap then runs Command with the new Checked value.
    /// </summary>
    public class ToggleButton : ContentView
    {
        /// <summary>
        /// Two-way by default, so the flip made by a tap writes back to the bound source.
        /// </summary>
        public static readonly BindableProperty CheckedProperty = BindableProperty.Create(nameof(Checked), typeof(bool), typeof(ToggleButton), false, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((ToggleButton)bindable).UpdateImage());

        public static readonly BindableProperty CheckedImageProperty = BindableProperty.Create(nameof(CheckedImage), typeof(ImageSource), typeof(ToggleButton), null,
            propertyChanged: (bindable, oldValue, newValue) => ((ToggleButton)bindable).UpdateImage());

        public static readonly BindableProperty UnCheckedImageProperty = BindableProperty.Create(nameof(UnCheckedImage), typeof(ImageSource), typeof(ToggleButton), null,
            propertyChanged: (bindable, oldValue, newValue) => ((ToggleButton)bindable).UpdateImage());

        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(ToggleButton), null);

        public static readonly BindableProperty AnimateProperty = BindableProperty.Create(nameof(Animate), typeof(bool), typeof(ToggleButton), false);

        /// <summary>
        /// AspectFit keeps the picture's proportions inside the view's bounds.
        /// </summary>
        readonly Image _image = new Image { Aspect = Aspect.AspectFit };

        public ToggleButton()
        {
            Content = _image;
            // The whole view is the tap target; the recognizer's command just calls OnTapped.
            GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(OnTapped) });
        }

        public bool Checked
        {
            get { return (bool)GetValue(CheckedProperty); }
            set { SetValue(CheckedProperty, value); }
        }

        public ImageSource CheckedImage
        {
            get { return (ImageSource)GetValue(CheckedImageProperty); }
            set { SetValue(CheckedImageProperty, value); }
        }

        public ImageSource UnCheckedImage
        {
            get { return (ImageSource)GetValue(UnCheckedImageProperty); }
            set { SetValue(UnCheckedImageProperty, value); }
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public bool Animate
        {
            get { return (bool)GetValue(AnimateProperty); }
            set { SetValue(AnimateProperty, value); }
        }

        async void OnTapped()
        {
            // Setting Checked fires UpdateImage through the property callback before the command
            // runs, so the new image is already shown when Command executes.
            Checked = !Checked;
            // The command gets the new state. For example, tapping an unchecked button passes true
            // to both CanExecute and Execute.
            if (Command != null && Command.CanExecute(Checked))
            {
                Command.Execute(Checked);
            }
            // The pulse runs after the command: the image grows to 1.3 times its size over 100 ms,
            // then shrinks back over another 100 ms.
            if (Animate)
            {
                await _image.ScaleTo(1.3, 100);
                await _image.ScaleTo(1, 100);
            }
        }

        void UpdateImage()
        {
            // Setting either image also lands here, so the unchecked image shows as soon as it is
            // set, before any tap. A null image leaves the view blank in that state.
            _image.Source = Checked ? CheckedImage : UnCheckedImage;
        }
    }
}
