/*
 * Holds one matrix cell's status and hover flag. The Value setter keeps IsEnabled equal to "status
 * is ON" and raises change notifications, and ChangeStatus toggles between ON and OFF.
 */
using Components.Base.ViewModel;
using DR60Configurator.Util;

namespace DR60Configurator.ViewModel
{
    public class MatrixDataCellViewModel : ViewModelBase
    {
        private bool isEnabled = false;
        private MatrixStatus value;
        public MatrixStatus Value
        {
            get { return value; }
            set
            {
                this.value = value;
                // IsEnabled has a private setter, so this is the only place it changes, keeping it
                // in step with Value.
                IsEnabled = value == MatrixStatus.ON;
                RaisePropertyChanged("Value");
            }
        }

        private bool isHighlight = false;
        public bool IsHighlight
        {
            get { return isHighlight; }
            set
            {
                isHighlight = value;
                RaisePropertyChanged("IsHighlight");
            }
        }

        public bool IsRecorderDisabled { get { return Value == MatrixStatus.DISABLED; } }

        public bool IsEnabled
        {
            get
            {
                return isEnabled;
            }
            private set
            {
                isEnabled = value;
                RaisePropertyChanged("IsEnabled");
            }
        }

        public bool IsLastRow { get; protected set; }

        public MatrixDataCellViewModel(MatrixStatus status, bool isLastRow)
        {
            Value = status;
            IsLastRow = isLastRow;
        }

        public void ChangeStatus()
        {
            // Any status other than ON becomes ON, so a DISABLED cell toggles to ON, not OFF.
            Value = Value == MatrixStatus.ON ? MatrixStatus.OFF : MatrixStatus.ON;
        }
    }
}
