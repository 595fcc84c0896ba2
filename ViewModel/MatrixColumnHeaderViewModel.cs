/*
 * Wraps a MatrixColumnHeader model for data binding. Most properties read straight from Value.
 * IsHighlight, CanConfigureTimer, HasTimerCfg and ToolTipTimer live in fields of this view model:
 * they are copied from the model once in the constructor and never written back.
 * IsConfigureTimerVisible is the only property that writes through to the model. Every setter
 * raises its notification even when the value is unchanged.
 */
using Components.Base.ViewModel;
using DR60Configurator.Objects;

namespace DR60Configurator.ViewModel
{
    public class MatrixColumnHeaderViewModel : ViewModelBase
    {
        private bool isHighlight;
        private bool canConfigureTimer;
        private bool hasTimerCfg;
        private string toolTipTimer;

        public MatrixColumnHeader Value { get; private set; }

        public int Index
        {
            get
            {
                return Value.Index;
            }
        }
        public string ItemName
        {
            get
            {
                return Value.ItemName;
            }
        }
        public string Caption
        {
            get
            {
                return Value.Caption;
            }
        }
        /// <summary>
        /// Returns ItemName, so ColumnName and ItemName always agree.
        /// </summary>
        public string ColumnName
        {
            get
            {
                return Value.ItemName;
            }
        }
        public string Type
        {
            get
            {
                return Value.Type;
            }
        }
        public string SubType
        {
            get
            {
                return Value.SubType;
            }
        }
        public bool IsHighlight
        {
            get
            {
                return isHighlight;
            }
            set
            {
                isHighlight = value;
                RaisePropertyChanged("IsHighlight");
            }
        }
        public string Function
        {
            get
            {
                return Value.Function;
            }
        }
        public int Instance
        {
            get
            {
                return Value.Instance;
            }
        }
        public string Node
        {
            get
            {
                return Value.Node;
            }
        }
        public bool IsDisabled
        {
            get
            {
                return Value.IsDisabled;
            }
        }
        /// <summary>
        /// True whenever the header has any caption, including an empty string. Only null hides the
        /// timer.
        /// </summary>
        public bool ShowTimer
        {
            get
            {
                return Value.Caption != null;
            }
        }
        public bool CanConfigureTimer
        {
            get
            {
                return canConfigureTimer;
            }
            set
            {
                canConfigureTimer = value;
                // Turning timer configuration off also clears HasTimerCfg, raising its
                // notification before CanConfigureTimer's.
                if (!canConfigureTimer)
                {
                    HasTimerCfg = false;
                }
                RaisePropertyChanged("CanConfigureTimer");
            }
        }
        public bool HasTimerCfg
        {
            get
            {
                return hasTimerCfg;
            }
            set
            {
                hasTimerCfg = value;
                RaisePropertyChanged("HasTimerCfg");
            }
        }
        public string ToolTipTimer
        {
            get
            {
                return toolTipTimer;
            }
            set
            {
                toolTipTimer = value;
                RaisePropertyChanged("ToolTipTimer");
            }
        }
        public bool IsConfigureTimerVisible
        {
            get
            {
                return Value.IsConfigureTimerVisible;
            }
            set
            {
                Value.IsConfigureTimerVisible = value;
                // The setter writes to the model and raises IsConfigureTimerVisible.
                RaisePropertyChanged("IsConfigureTimerVisible");
            }
        }
        /// <summary>
        /// Hidden columns carry a negative index. For example, Index -1 gives false and Index 0
        /// gives true.
        /// </summary>
        public bool IsColumnVisible
        {
            get
            {
                return Value.Index >= 0;
            }
        }

        public MatrixColumnHeaderViewModel(MatrixColumnHeader colHeader)
        {
            Value = colHeader;
            // HasTimerCfg is assigned after CanConfigureTimer, so after construction it holds the
            // model's HasTimerCfg value even when CanConfigureTimer is false.
            CanConfigureTimer = colHeader.CanConfigureTimer;
            HasTimerCfg = colHeader.HasTimerCfg;
            ToolTipTimer = colHeader.ToolTipTimer;
        }
    }
}
