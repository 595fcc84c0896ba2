using System.Collections.Generic;
using System.Linq;

using DR60Configurator.Util;
using DR60Configurator.Model;
using DR60Configurator.Objects;
using DR60Configurator.Util.Properties;
using Components.Base.ViewModel;

namespace DR60Configurator.ViewModel
{
    /// <summary>
    /// Configuração avançada para Unidades de Medição Fasoriais e Frequência
    /// </summary>
    public class PMUAdvancedViewModel : ControlViewModelBase
    {
        #region Names
        /// <summary>
        /// Snapshot taken at construction; BackupData writes a copy of it back when OkClick was not
        /// used.
        /// </summary>
        protected PMUObject backupData;
        protected MeasureObject Measure;
        #endregion

        #region Private Properties
        private bool changed = false;

        /// <summary>
        /// Título
        /// </summary>
        private string title;

        /// <summary>
        /// Fonte de dados das substações
        /// </summary>
        private Dictionary<string, string> referenceItemsSource;
        #endregion

        #region PublicPpoperties

        /// <summary>
        /// Fonte de dados da substações.
        /// </summary>
        public Dictionary<string, string> ReferenceItemsSource
        {
            get
            {
                return referenceItemsSource;
            }
            set
            {
                referenceItemsSource = value;
                RaisePropertyChanged("ReferenceItemsSource");
            }
        }

        private PMUObject data;

        /// <summary>
        /// Informação da Unidade de Medição Fasorial do registrador.
        /// </summary>
        public PMUObject Data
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
        #endregion

        #region PublicLabel

        /// <summary>
        /// Título.
        /// </summary>
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
                RaisePropertyChanged("Title");
            }
        }

        /// <summary>
        /// Referência de medição.
        /// </summary>
        public string ReferenceLabel { get { return Resources.Frequency_and_ROCOF_Reference; } }
        #endregion

        #region Constructor
        public PMUAdvancedViewModel(object rowData)
        {
            RowAdvancedCircuitsViewModel data = (RowAdvancedCircuitsViewModel)rowData;

            // Selects the measure whose type matches the row. If the circuit has none, Measure is
            // null and the next line throws.
            Measure = data.Circuit.Measures.FirstOrDefault(o => o.Type == data.Type);

            Data = (PMUObject)Measure.Data;
            backupData = CreateData(Data);

            // Type M gives the label with "M"; every other type gives the label with "P".
            string label = Measure.Type == MeasurementsType.M ? string.Format(Resources.class_Phasor_Measurement_Unit, "M") : string.Format(Resources.class_Phasor_Measurement_Unit,"P");

            Title = string.Format("{0} - {1}", label, data.LogicalNode);

            // Must run after Measure is assigned, because GetReference reads its Prefix and
            // Instance.
            ReferenceItemsSource = GetReferences(data.Circuit);
        }
        #endregion

        #region Methods Data

        /// <summary>
        /// Método que restaura o backup dos dados da Unidade de Medição Fasorial.
        /// </summary>
        public void BackupData()
        {
            if (!changed)
            {
                Measure.Data = (AbstractMeasureObject)CreateData(backupData);
            }
        }

        /// <summary>
        /// Copies BaseId, IntId and FrequenceReference only.
        /// </summary>
        private PMUObject CreateData(PMUObject source)
        {
            return new PMUObject()
            {
                BaseId = source.BaseId,
                IntId = source.IntId,
                FrequenceReference = source.FrequenceReference
            };
        }


        #region Funcionalidades para referência do Frequency Rocof
        /// <summary>
        /// Obtém as referências disponíveis para a corrente e/ou tensão
        /// </summary>
        /// 
        /// <param name="circuit">Circuito que contém as informações da corrente e/ou tensão</param>
        /// 
        /// <returns>Pares de referências disponíveis para a corrente e/ou tensão</returns>
        private Dictionary<string,string> GetReferences(AnalogCircuitObject circuit)
        {
            // Dictionary.Add throws on a repeated key. The list only adds each reference once per
            // circuit type, so that cannot happen here.
            Dictionary<string, string> references = new Dictionary<string, string>();
            List<KeyValuePair<string, string>> items = new List<KeyValuePair<string, string>>();
            
            // An MMXN circuit offers the whole Amp and Vol objects. Other circuits offer per-phase
            // values (phsA, phsB, phsC) and sequence components c1 and c2.
            if (circuit.LnClass == "MMXN")
            {
                // A "voltage" circuit gets no current references and a "current" circuit gets no
                // voltage references. Any other type gets both.
                if (circuit.Type != "voltage")
                {
                    items.Add(GetReference("Amp"));                    
                }
                if (circuit.Type != "current")
                {
                    items.Add(GetReference("Vol"));                    
                }
                
            }
            else
            {
                // Adiciona as opções obtidas para corrente
                if (circuit.Type != "voltage")
                {
                    items.Add(GetReference("A", "phsA"));
                    items.Add(GetReference("A", "phsB"));
                    items.Add(GetReference("A", "phsC"));

                    items.Add(GetReference("SeqA", "c1"));
                    items.Add(GetReference("SeqA", "c2"));
                }

                // Adiciona as opções obtidas para tensão
                if (circuit.Type != "current")
                {
                    items.Add(GetReference("PhV", "phsA"));
                    items.Add(GetReference("PhV", "phsB"));
                    items.Add(GetReference("PhV", "phsC"));

                    items.Add(GetReference("SeqV", "c1"));
                    items.Add(GetReference("SeqV", "c2"));
                }
            }
            // Guarda as opções geradas em um Dictionary
            foreach (KeyValuePair<string,string> keyVal in items)
            {
                references.Add(keyVal.Key, keyVal.Value);
            }

            return references;
        }

        /// <summary>
        /// Obtém as referências disponíveis para a corrente e/ou tensão com base no "tipo lógico"
        /// </summary>
        /// 
        /// <param name="doiName">Nome do DataObject na Logical Node</param>
        /// <param name="sdiName">Nome do SubDataObject na Logical Node</param>
        /// 
        /// <returns>Par de referência disponível da corrente e/ou tensão</returns>
        private KeyValuePair<string, string> GetReference(string doiName, string sdiName = "")
        {
            // SeqA and SeqV map to MSQI, A and PhV to MMXU, and every other name to MMXN.
            string classe = string.Empty;

            // classes de medição de grandezas sequência
            switch (doiName)
            {
                case "SeqA":
                case "SeqV":
                    classe = "MSQI";
                    break;
                case "A":
                case "PhV":
                    classe = "MMXU";
                    break;
                default:
                    classe = "MMXN";
                    break;
            }

            // With prefix "P", instance "1" and ("SeqV", "c1"), this gives the description
            // "PMSQI1.SeqV.c1" and the key "@PMU/PMSQI1.SeqV.c1".
            string refName = sdiName == string.Empty ? doiName : string.Format("{0}.{1}", doiName, sdiName);

            string description = string.Format("{0}{1}{2}.{3}", Measure.Prefix, classe, Measure.Instance, refName);

            return new KeyValuePair<string, string>(string.Format("@{0}/{1}", "PMU", description), description);
        }


        #endregion
        #endregion

        #region Methods

        /// <summary>
        /// Metodo Ok que confirma a configuração.
        /// </summary>
        protected override void OkClick()
        {
            // No field validation is done before saving on this screen.
            Measure.Data = (AbstractMeasureObject)CreateData(Data);
                // Marks the edit as confirmed so that BackupData leaves the saved values in place.
                changed = true;
                RaiseEditEnded();
            RaiseCloseRequested();
        }

        /// <summary>
        /// Metodo Cancel que restaura as ultimas configurações validas.
        /// </summary>
        protected override void CancelClick()
        {
            if (GetService<Services.IMessageBoxService>().ShowQuestionMessage(Resources.Cancel_Edition) == Services.MessageBoxResult.Yes)
            {
                RaiseEditEnded();
                RaiseCloseRequested();
            }
        }
        #endregion
    }
}
