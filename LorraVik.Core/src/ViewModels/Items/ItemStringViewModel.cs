/*
 * Wraps a single string for list binding; setting Value raises a change notification so a bound
 * cell updates.
 */
using MvvmCross.Core.ViewModels;

namespace LorraVik.Core.ViewModels.Items
{
    public class ItemStringViewModel : BaseItemViewModel
    {
        public ItemStringViewModel() : base()
        {
        }

        private string mValue;
        public string Value
        {
            get { return mValue; }
            set
            {
                mValue = value;
                RaisePropertyChanged( () => Value );
            }
        }
    }
}
