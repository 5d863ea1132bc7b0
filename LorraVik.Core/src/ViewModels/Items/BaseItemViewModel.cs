/*
 * Common base for the list-item view models; it adds nothing to MvxViewModel.
 */
using MvvmCross.Core.ViewModels;

namespace LorraVik.Core.ViewModels.Items
{
    public class BaseItemViewModel : MvxViewModel
    {
        public BaseItemViewModel()
        {
        }
    }
}
