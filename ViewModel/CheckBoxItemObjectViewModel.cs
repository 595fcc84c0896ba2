/*
 * Bindable check-box entry whose plain properties are filled by the list's builder. Only
 * IsSelected notifies, and it raises on every assignment, even an unchanged one.
 */
using Components.Base.ViewModel;

namespace DR60Configurator.ViewModel
{
    public class CheckBoxItemObjectViewModel : ControlViewModelBase
    {
        private bool isSelected;

        public string Name { get; set; }
        public string Description { get; set; }
        public int Position { get; set; }
        public int PositionValue { get; set; }

        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }
    }
}
