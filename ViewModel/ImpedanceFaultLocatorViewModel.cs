using System.Linq;
using System.Globalization;

using DR60Configurator.Model;
using DR60Configurator.Objects;
using DR60Configurator.Util;
using Components.IEC61850.Util;
using DR60Configurator.Util.Properties;
using Components.Base.ViewModel;

namespace DR60Configurator.ViewModel
{
    /// <summary>
    /// Classe que representa o viewmodel para edição das configurações do antigo Localizador de Faltas de Impedância
    /// </summary>
    public class ImpedanceFaultLocatorViewModel : ControlViewModelBase
    {
        #region Objects

        /// <summary>
        /// Snapshot of the values as they were when the screen opened; BackupData writes a fresh
        /// copy of it back to the measure when the edit is not confirmed.
        /// </summary>
        protected ImpedanceFaultLocatorObject backupData;
        protected MeasureObject Measure;
        #endregion

        #region Private properties
        /// <summary>
        /// Set only by OkClick; while false, BackupData treats the edit as abandoned and restores
        /// the snapshot.
        /// </summary>
        private bool changed = false;
        #endregion

        #region Static properties

        /// <summary>
        /// Título
        /// </summary>
        public string Title
        {
            get { return Resources.Impedance_Fault_Locator; }
        }

        /// <summary>
        /// Comprimento
        /// </summary>
        public string LengthLabel
        {
            get { return Resources.Length; }
        }

        /// <summary>
        /// R0 
        /// </summary>
        public string R0Label
        {
            get { return Resources.R0; }
        }

        /// <summary>
        /// X0
        /// </summary>
        public string X0Label
        {
            get { return Resources.X0; }
        }

        /// <summary>
        /// R1 
        /// </summary>
        public string R1Label
        {
            get { return Resources.R1; }
        }

        /// <summary>
        /// X1
        /// </summary>
        public string X1Label
        {
            get { return Resources.X1; }
        }

        /// <summary>
        /// Unidade do comprimento
        /// </summary>
        public string LengthUnitLabel
        {
            get { return Resources.km; }
        }

        /// <summary>
        /// R0, X0, R1 e X1
        /// </summary>
        public string RXUnitLabel
        {
            get { return Resources.ohm; }
        }
        /// <summary>
        /// Recupera o valor do paramatro mínimo para configuração do comprimento.
        /// </summary>
        /// 
        /// <returns>O valor atual do parâmetros.</returns>
        public decimal LengthMin
        {
            // Limits come from the measurement data type templates of the active driver; if the
            // value is missing or cannot be parsed, the limit reads as 0.
            get { return GetDecimalParameter("ASG_Len", "minVal"); }
        }

        /// <summary>
        /// Recupera o valor do paramatro máximo para configuração do comprimento.
        /// </summary>
        /// 
        /// <returns>O valor atual do parâmetros.</returns>
        public decimal LengthMax
        {
            get { return GetDecimalParameter("ASG_Len", "maxVal"); }
        }

        /// <summary>
        /// Recupera o valor do paramatro mínimo para configuração da impedância.
        /// </summary>
        /// 
        /// <returns>O valor atual do parâmetros.</returns>
        public decimal ImpedanceMin
        {
            // The same ASG_Imp range bounds all four impedance fields, R0, X0, R1 and X1.
            get { return GetDecimalParameter("ASG_Imp", "minVal"); }
        }

        /// <summary>
        /// Recupera o valor do paramatro máximo para configuração da impedância.
        /// </summary>
        /// 
        /// <returns>O valor atual do parâmetros.</returns>
        public decimal ImpedanceMax
        {
            get { return GetDecimalParameter("ASG_Imp", "maxVal"); }
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Método para identificar a validação do campo LengthSelectionChanged.
        /// </summary>
        /// 
        /// <param name="isValid">Indica se os dados são válidos.</param>
        public void LengthSelectionChanged(bool isValid)
        {
            // Called by the view after it validates the field; the last reported state is what
            // OkClick checks.
            isLengthValid = isValid;
        }

        /// <summary>
        /// Método para identificar a validação do campo R0SelectionChanged.
        /// </summary>
        /// 
        /// <param name="isValid">Indica se os dados são válidos.</param>
        public void R0SelectionChanged(bool isValid)
        {
            isR0Valid = isValid;
        }

        /// <summary>
        /// Método para identificar a validação do campo X0SelectionChanged.
        /// </summary>
        /// 
        /// <param name="isValid">Indica se os dados são válidos.</param>
        public void X0SelectionChanged(bool isValid)
        {
            isX0Valid = isValid;
        }

        /// <summary>
        /// Método para identificar a validação do campo R1SelectionChanged.
        /// </summary>
        /// 
        /// <param name="isValid">Indica se os dados são válidos.</param>
        public void R1SelectionChanged(bool isValid)
        {
            isR1Valid = isValid;
        }

        /// <summary>
        /// Método para identificar a validação do campo X1SelectionChanged.
        /// </summary>
        /// 
        /// <param name="isValid">Indica se os dados são válidos.</param>
        public void X1SelectionChanged(bool isValid)
        {
            isX1Valid = isValid;
        }
        #endregion

        #region Properties

        private ImpedanceFaultLocatorObject data;

        /// <summary>
        /// Informação do Localizador de Faltas de Impedância do registrador.
        /// </summary>
        public ImpedanceFaultLocatorObject Data
        {
            get
            {
                return data;
            }
            set
            {
                data = value;
                RaisePropertyChanged("Data");
            }
        }
       
        /// <summary>
        /// Every field starts out valid, so a field the view never reports on does not block
        /// OkClick.
        /// </summary>
        protected bool isLengthValid = true;
        protected bool isR0Valid = true;
        protected bool isX0Valid = true;
        protected bool isR1Valid = true;
        protected bool isX1Valid = true;

        #endregion

        #region Constructor

        public ImpedanceFaultLocatorViewModel(object rowData)
        {
            RowAdvancedCircuitsViewModel parameters = (RowAdvancedCircuitsViewModel)rowData;

            // Takes the first IFL measure of the circuit. If there is none, Measure is null and
            // the next line throws.
            Measure = parameters.Circuit.Measures.FirstOrDefault(o => o.Type == MeasurementsType.IFL);

            // Data is the same object held by the measure, so edits made on screen change the
            // measure directly until OkClick or BackupData replaces it.
            Data = (ImpedanceFaultLocatorObject)Measure.Data;
            // The backup is a separate copy, so later edits to Data do not reach it.
            backupData = CreateData(Data);
        }

        /// <summary>
        /// Copies only Length, R0, X0, R1 and X1; any other member of the source is not carried
        /// over.
        /// </summary>
        private ImpedanceFaultLocatorObject CreateData(ImpedanceFaultLocatorObject source)
        {
            return new ImpedanceFaultLocatorObject()
            {
                Length = source.Length,
                R0 = source.R0,
                X0 = source.X0,
                R1 = source.R1,
                X1 = source.X1
            };
        }
        #endregion

        #region Validation Methods
        /// <summary>
        /// Fields are checked in screen order and the check stops at the first invalid one, so only
        /// one error message is shown and focus goes to that field.
        /// </summary>
        private bool ValidateFields()
        {
            if (!ValidateField(isLengthValid, "Length"))
            {
                return false;
            }
            if (!ValidateField(isR0Valid, "R0"))
            {
                return false;
            }
            if (!ValidateField(isX0Valid, "X0"))
            {
                return false;
            }
            if (!ValidateField(isR1Valid, "R1"))
            {
                return false;
            }
            if (!ValidateField(isX1Valid, "X1"))
            {
                return false;
            }

            return true;
        }

        private bool ValidateField(bool isValid, string label)
        {
            if (!isValid)
            {
                GetService<Services.IMessageBoxService>().ShowErrorMessage(Resources.Invalid_Parameter);
                // The label has to match the name the view uses to find the control to focus.
                RaiseSetFocusRequested(label);
                return false;
            }

            return true;
        }
        
        private decimal GetDecimalParameter(string doiName, string daName)
        {
            try
            {
                // Parsed with the invariant culture, so "12.5" reads as 12.5 whatever the user's
                // locale. Exponent notation and thousands separators are rejected, which gives 0.
                return decimal.Parse(SCLObjectManagerBase.GetValueParameterFromDataTypeTemplate(Parameters.ActiveDriver.MeasurementDataTypeTemplates, doiName, daName), NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture);
            }
            catch
            {
                return 0M;
            }            
        }
        #endregion

        #region Methods Data


        /// <summary>
        /// Metodo Ok que confirma a configuração.
        /// </summary>
        protected override void OkClick()
        {
            if (ValidateFields())
            {
            // Stores a copy rather than Data itself, so the saved measure and the bound screen
            // object are no longer the same instance.
            Measure.Data = (AbstractMeasureObject)CreateData(Data);
            // Must be set before the close notifications, so that a BackupData call made while
            // closing keeps the confirmed values.
            changed = true;
                RaiseEditEnded();
                RaiseCloseRequested();
            }
        }

        /// <summary>
        /// Metodo de Cancelar que restaura as últimas configurações validas.
        /// </summary>
        protected override void CancelClick()
        {
            // The edit is not undone here; the measure keeps the edited values until BackupData
            // restores the snapshot.
            if (GetService<Services.IMessageBoxService>().ShowQuestionMessage(Resources.Cancel_Edition) == Services.MessageBoxResult.Yes)
            {
                RaiseEditEnded();
                RaiseCloseRequested();
            }
        }

        /// <summary>
        /// Método que restaura o backup das configurações do Impedance Fault Locator.
        /// </summary>
        public void BackupData()
        {
            // Restores the snapshot only when the edit was not confirmed. It writes a copy, so the
            // backup stays unchanged if the screen is shown again.
            if (!changed)
            {
                Measure.Data = (AbstractMeasureObject)CreateData(backupData);
            }
        }
        #endregion
    }
}
