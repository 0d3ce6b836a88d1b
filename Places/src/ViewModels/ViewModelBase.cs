/*
 * Base class for view models. It exposes a bindable IsBusy flag and the ContentPage that
 * subclasses use for navigation. It also has an InitializeAsync hook that completes immediately
 * unless overridden.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Places.ViewModels
{
    public abstract class ViewModelBase : BindableObject
    {
        bool _isBusy;
        /// <summary>
        /// Set from outside. Subclasses read it for navigation without a null check.
        /// </summary>
        public ContentPage Page { get; set; }
        public ViewModelBase()
        {
            
        }
        public bool IsBusy
        {
            get
            {
                return _isBusy;
            }
            set
            {
                _isBusy = value;
                OnPropertyChanged("IsBusy");
            }
        }
        public virtual Task InitializeAsync(object navigationData)
        {
            return Task.FromResult(false);
        }
    }
}
