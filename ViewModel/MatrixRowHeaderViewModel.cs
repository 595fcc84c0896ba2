/*
 * Exposes a MatrixRowHeader model to binding. Captions, names and flags are read straight from
 * Value. FunctionName, Function, Equation and Type write back into that same model object, so the
 * grid rebuilt by GetRow sees the edits. IsHighlight and IsLastGroup are held only here.
 * IsLastGroup is fixed at construction from the flag computed by the grid view model.
 */
using Components.Base.ViewModel;
using DR60Configurator.Objects;

namespace DR60Configurator.ViewModel
{
    public class MatrixRowHeaderViewModel : ViewModelBase
    {
        private bool isHighlight;
        public MatrixRowHeader Value { get; private set; }

        public string Caption1
        {
            get
            {
                return Value.Caption1;
            }
        }
        public string Caption2
        {
            get
            {
                return Value.Caption2;
            }
        }
        public string Caption3
        {
            get
            {
                return Value.Caption3;
            }
        }

        public string Description
        {
            get
            {
                return Value.Description;
            }
        }

        public string GroupName
        {
            get
            {
                return Value.GroupName;
            }
        }
        public string FunctionName
        {
            get
            {
                return Value.FunctionName;
            }
            // Writes to the model without raising a change notification, and the same is true of
            // the Function setter below.
            set
            {
                Value.FunctionName = value;
            }
        }
        public string ItemName
        {
            get
            {
                return Value.ItemName;
            }
        }
        public string Function
        {
            get
            {
                return Value.Function;
            }
            set
            {
                Value.Function = value;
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
        public string Equation
        {
            get
            {
                return Value.Equation;
            }
            set
            {
                // The value is trimmed before it is stored, so "  A AND B " is saved as "A AND B".
                // A null value throws because Trim is called on it.
                Value.Equation = value.Trim();
                RaisePropertyChanged("Equation");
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
        public string Type
        {
            get
            {
                return Value.Type;
            }
            set
            {
                Value.Type = value;
                RaisePropertyChanged("Type");
            }
        }
        public bool CanSetType
        {
            get
            {
                return Value.CanSetType;
            }
        }
        public string ToolTip
        {
            get
            {
                return Value.ToolTip;
            }
        }
        public bool ShowRADR
        {
            get
            {
                // Case-sensitive substring test: an item name containing "LIMIT" gives true, while
                // "limit" gives false.
                return Value.ItemName.Contains("LIMIT");
            }
        }
        public bool IsLastGroup { get; protected set; }

        public MatrixRowHeaderViewModel(MatrixRowHeader rowHeader, bool isLastGroup)
        {
            Value = rowHeader;
            IsLastGroup = isLastGroup;
        }
    }
}
