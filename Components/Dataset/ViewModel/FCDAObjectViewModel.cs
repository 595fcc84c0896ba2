/*
 * Wraps one FCDAObject for display in a selectable list, showing its full name as the row text and
 * raising a change notification only when the selection flag actually changes.
 */
using Components.Base.ViewModel;
using Components.Dataset.Model;

namespace Components.Dataset.ViewModel
{
    public class FCDAObjectViewModel : ControlViewModelBase
    {
        public FCDAObject Data { get; private set; }

        private bool isSelected;
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                // The equality guard keeps repeated assignments of the same value from firing
                // PropertyChanged.
                if (value != isSelected)
                {
                    isSelected = value;
                    RaisePropertyChanged(() => IsSelected);
                }
            }
        }
        public string Text
        {
            get { return Data.FullName; }
        }

        public FCDAObjectViewModel(FCDAObject data)
        {
            Data = data;
        }
    }
}
