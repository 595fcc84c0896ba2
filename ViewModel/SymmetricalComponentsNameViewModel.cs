/*
 * Backs a dialog that edits the names of the symmetrical-component sequences stored on a circuit's
 * MSQI measure. The constructor takes the row view model, points Data at the measure's existing
 * SequenceNamesObject or at a default-filled one, and keeps a separate default-filled copy in
 * backupData. OK writes a copy of Data back to the measure and marks the edit as kept; BackupData,
 * called after the dialog closes, restores the saved copy unless OK was pressed. Current and
 * voltage names are shown according to the circuit's Type.
 */
using DR60Configurator.Model;
using System.Linq;
using DR60Configurator.Util.Properties;
using DR60Configurator.Objects;
using Components.Base.ViewModel;

namespace DR60Configurator.ViewModel
{
    public class SymmetricalComponentsNameViewModel : ControlViewModelBase
    {
        #region Properties

        public string Title
        {
            get { return Resources.Symmetrical_Components_Names; }
        }
        public string PositiveSequenceCurrentLabel
        {
            get { return Resources.Positive_Sequence_Current; }
        }
        public string NegativeSequenceCurrentLabel
        {
            get { return Resources.Negative_Sequence_Current; }
        }
        public string ZeroSequenceCurrentLabel
        {
            get { return Resources.Zero_Sequence_Current; }
        }
        public string PositiveSequenceVoltageLabel
        {
            get { return Resources.Positive_Sequence_Voltage; }
        }
        public string NegativeSequenceVoltageLabel
        {
            get { return Resources.Negative_Sequence_Voltage; }
        }
        public string ZeroSequenceVoltageLabel
        {
            get { return Resources.Zero_Sequence_Voltage; }
        }

        public string NameToolTip
        {
            get
            {
                return Common.GetNamPltToolTip();
            }
        }

        public SequenceNamesObject Data
        {
            get
            {
                return this.data;
            }
            set
            {
                this.data = value;
                RaisePropertyChanged(nameof(this.Data));
            }
        }

        public bool HasCurrentSequence
        {
            get
            {
                return this.hasCurrentSequence;
            }
            set
            {
                this.hasCurrentSequence = value;
                RaisePropertyChanged(nameof(this.HasCurrentSequence));
            }
        }

        public bool HasVoltageSequence
        {
            get
            {
                return this.hasVoltageSequence;
            }
            set
            {
                this.hasVoltageSequence = value;
                RaisePropertyChanged(nameof(this.HasVoltageSequence));
            }
        }

        #endregion

        #region Constructors

        public SymmetricalComponentsNameViewModel(object rowData)
        {
            // rowData must be a RowAdvancedCircuitsViewModel whose circuit has a measure with
            // class MSQI; otherwise the cast throws, or FirstOrDefault yields null and the next
            // line dereferences it.
            RowAdvancedCircuitsViewModel row = (RowAdvancedCircuitsViewModel)rowData;
            this.Measure = row.Circuit.Measures.FirstOrDefault(o => o.LnClass == "MSQI");

            // When the measure already holds names, Data is that same object, so edits made
            // through Data change the measure directly; the copy taken next is what lets them be
            // undone.
            this.Data = (SequenceNamesObject)this.Measure.Data ?? CreateData(new SequenceNamesObject());
            this.backupData = CreateData(this.Data);

            // A circuit typed voltage shows only voltage names, current only current names, and
            // any other type shows both.
            this.HasCurrentSequence = row.Circuit.Type != "voltage";
            this.HasVoltageSequence = row.Circuit.Type != "current";
        }

        private SequenceNamesObject CreateData(SequenceNamesObject source)
        {
            // Copies each name, replacing only null with a default such as IS+ or VS0; empty
            // strings are kept as they are.
            return new SequenceNamesObject()
            {
                PositiveSequenceCurrentName = source.PositiveSequenceCurrentName ?? "IS+",
                NegativeSequenceCurrentName = source.NegativeSequenceCurrentName ?? "IS-",
                ZeroSequenceCurrentName = source.ZeroSequenceCurrentName ?? "IS0",

                PositiveSequenceVoltageName = source.PositiveSequenceVoltageName ?? "VS+",
                NegativeSequenceVoltageName = source.NegativeSequenceVoltageName ?? "VS-",
                ZeroSequenceVoltageName = source.ZeroSequenceVoltageName ?? "VS0"
            };
        }
        #endregion

        #region Methods

        protected override void OkClick()
        {
            // Stores a fresh copy so later edits to Data no longer reach the measure, and sets
            // changed so BackupData leaves this result in place.
            this.Measure.Data = CreateData(this.Data);
            this.changed = true;
            RaiseEditEnded();
            RaiseCloseRequested();
        }
        protected override void CancelClick()
        {
            // Answering No keeps the dialog open; answering Yes closes it without restoring
            // anything, leaving that to BackupData.
            if (GetService<Services.IMessageBoxService>().ShowQuestionMessage(Resources.Cancel_Edition, false) == Services.MessageBoxResult.Yes)
            {
                RaiseEditEnded();
                RaiseCloseRequested();
            }
        }

        public void BackupData()
        {
            // Without OK the measure gets a copy of the state captured at construction, with any
            // null names filled by defaults.
            if (!this.changed)
            {
                this.Measure.Data = CreateData(this.backupData);
            }
        }
        #endregion

        #region Fields

        private bool changed;
        private bool hasCurrentSequence;
        private bool hasVoltageSequence;
        private SequenceNamesObject data;
        protected SequenceNamesObject backupData;
        protected MeasureObject Measure;

        #endregion
    }
}
