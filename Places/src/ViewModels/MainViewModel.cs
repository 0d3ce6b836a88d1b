/*
 * A view model with no members beyond those of ViewModelBase.
 */
using Places.ViewModels.Base;

namespace Places.ViewModels
{
    public class MainViewModel : ViewModelBase
    {
        public MainViewModel()
        {
        }
    }
}
