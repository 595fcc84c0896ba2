/*
 * Wraps one TransducerChannelObject as a bindable row. Each property reads from and writes to that
 * channel object directly, so edits land in the model as soon as they are set, and then a change
 * notification is raised. The string and bool setters skip both the write and the notification
 * when the value is unchanged. ScaleFactor and Offset always write and notify. The unit choices
 * are read from the SIUnit enumeration of the default configuration.
 */
using Components.Base.ViewModel;
using DR60Configurator.Model;
using System.Collections.Generic;
using System.Linq;

namespace DR60Configurator.ViewModel
{
    public class RowTransducerViewModel : ControlViewModelBase
    {
        /// <summary>
        /// The wrapped model object, assigned once in the constructor. Every property dereferences
        /// it without a null check, so a null channel fails on the first property access.
        /// </summary>
        private TransducerChannelObject Channel;

        public bool Enabled
        {
            get
            {
                return Channel.Enabled;
            }
            set
            {
                // The equality guard stops a binding from re-raising PropertyChanged when it
                // writes back the same value.
                if (value != Channel.Enabled)
                {
                    Channel.Enabled = value;
                    RaisePropertyChanged(nameof(Enabled));
                }
            }
        }

        public string Input
        {
            get
            {
                return Channel.Input;
            }
            set
            {
                if (value != Channel.Input)
                {
                    Channel.Input = value;
                    RaisePropertyChanged(nameof(Input));
                }
            }
        }

        public string Inst
        {
            get
            {
                return Channel.Inst;
            }
            set
            {
                if (value != Channel.Inst)
                {
                    Channel.Inst = value;
                    RaisePropertyChanged(nameof(Inst));
                }
            }
        }

        public string Name
        {
            get
            {
                return Channel.Name;
            }
            set
            {
                if (value != Channel.Name)
                {
                    Channel.Name = value;
                    RaisePropertyChanged(nameof(Name));
                }
            }
        }

        public DAIParameter ScaleFactor
        {
            get
            {
                return Channel.ScaleFactor;
            }
            set
            {
                // This setter has no equality guard, so assigning the same DAIParameter instance
                // still raises PropertyChanged.
                Channel.ScaleFactor = value;
                RaisePropertyChanged(nameof(ScaleFactor));
            }
        }

        public DAIParameter Offset
        {
            get
            {
                return Channel.Offset;
            }
            set
            {
                Channel.Offset = value;
                RaisePropertyChanged(nameof(Offset));
            }
        }

        public string Unit
        {
            get
            {
                return Channel.Unit;
            }
            set
            {
                if (value != Channel.Unit)
                {
                    Channel.Unit = value;
                    RaisePropertyChanged(nameof(Unit));
                }
            }
        }

        public string NameToolTip
        {
            get
            {
                // The tooltip text comes from a shared helper rather than from the channel, so it
                // is the same for every row.
                return Common.GetNamPltToolTip();
            }
        }

        public List<string> UnitItemSource
        {
            get
            {
                // Expects an enum type with id "SIUnit" to exist. It drops the entries whose ord
                // is "0" or "1" and keeps the remaining ones in their original order.
                var unitsList = Parameters.DefaultConfiguration.SCLObject.Configuration.DataTypeTemplates.EnumType.FirstOrDefault(p => p.id == "SIUnit").EnumVal.ToList().Where(p => p.ord != "0" && p.ord != "1").ToList();

                // A new list is built on every get, so each read of this property rebuilds the
                // list from the configuration.
                return unitsList.Select(p => p.Value).ToList();
            }
        }

        public RowTransducerViewModel(TransducerChannelObject channel)
        {
            Channel = channel;
        }

    }
}
