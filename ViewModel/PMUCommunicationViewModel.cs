using System.Linq;
using System.Collections.Generic;
using DR60Configurator.Model;
using DR60Configurator.Util;
using Components.Base.ViewModel;

namespace DR60Configurator.ViewModel
{
    /// <summary>
    /// Classe que representa o ViewModel de configurações de comunicação para 
    /// Phasor Measurement Unit
    /// </summary>
    public class PMUCommunicationViewModel : ControlViewModelBase
    {
        #region Label
        #region Constants

        /// <summary>
        /// Identificação mínima da mensagem
        /// </summary>
        public int IdValueMin
        {
            get { return 1; }
        }

        /// <summary>
        /// Identificação máxima da mensagem
        /// </summary>
        public int IdValueMax
        {
            // 65534 is the upper limit offered to the ID field; the limit is enforced by the view,
            // which reports validity through IdSelectionChanged.
            get { return 65534; }
        }

        /// <summary>
        /// Porta mínima de origem
        /// </summary>
        public int SourcePortValueMin
        {
            // The source port can only be one of the 21 ports from 4712 to 4732.
            get { return 4712; }
        }

        /// <summary>
        /// Porta máxima de origem
        /// </summary>
        public int SourcePortValueMax
        {
            get { return 4732; }
        }

        
        /// <summary>
        /// Porta mínima de destino
        /// </summary>
        public int DestinationPortValueMin
        {
            get { return 1024; }
        }

        /// <summary>
        /// Porta máxima de destino
        /// </summary>
        public int DestinationPortValueMax
        {
            get { return 65535; }
        }
        #region Static Labels

        /// <summary>
        /// Label - Enable
        /// </summary>
        public string EnableLabel
        {
            get { return Components.LanguageResources.Properties.Resources.Enable; }
        }

        /// <summary>
        /// Label - ID
        /// </summary>
        public string IDLabel
        {
            get { return Components.LanguageResources.Properties.Resources.ID; }
        }

        /// <summary>
        /// Label - Dataset
        /// </summary>
        public string DatasetLabel
        {
            get { return Components.LanguageResources.Properties.Resources.Dataset; }
        }

        /// <summary>
        /// Label - Frame Rate
        /// </summary>
        public string FrameRateLabel
        {
            get { return Components.LanguageResources.Properties.Resources.Frame_Rate; }
        }

        /// <summary>
        /// Label - fps
        /// </summary>
        public string UnitFrameRateLabel
        {
            get { return Components.LanguageResources.Properties.Resources.fps; }
        }

        /// <summary>
        /// Label - Fechar
        /// </summary>
        public string CloseLabel
        {
            get { return Components.LanguageResources.Properties.Resources.Close; }
        }

        /// <summary>
        /// Label - Modo de Comunicação
        /// </summary>
        public string CommunicationModeLabel
        {
            get { return Components.LanguageResources.Properties.Resources.Communication_Mode; }
        }

        /// <summary>
        /// Label - Protocol
        /// </summary>
        public string ProtocolLabel
        {
            get { return Components.LanguageResources.Properties.Resources.Protocol; }
        }

        /// <summary>
        /// Label - UDP
        /// </summary>
        public string UDPLabel
        {
            get { return Components.LanguageResources.Properties.Resources.UDP; }
        }

        /// <summary>
        /// Label - TCP
        /// </summary>
        public string TCPLabel
        {
            get { return Components.LanguageResources.Properties.Resources.TCP; }
        }

        /// <summary>
        /// Label - Source Port
        /// </summary>
        public string SourcePortLabel
        {
            get { return Components.LanguageResources.Properties.Resources.Source_Port; }
        }

        /// <summary>
        /// Label - Destination Address
        /// </summary>
        public string DestinationAddressLabel
        {
            get { return Components.LanguageResources.Properties.Resources.Destination_Address; }
        }

        /// <summary>
        /// Label - Output Interface
        /// </summary>
        public string OutputInterfaceLabel
        {
            get { return Components.LanguageResources.Properties.Resources.Output_Interface; }
        }

        /// <summary>
        /// Label - Ethernet 1
        /// </summary>
        public string Ethernet1Label
        {
            get { return string.Format("{0} {1}", Components.LanguageResources.Properties.Resources.Ethernet, 1); }
        }

        /// <summary>
        /// Label - Ethernet 2
        /// </summary>
        public string Ethernet2Label
        {
            get { return string.Format("{0} {1}", Components.LanguageResources.Properties.Resources.Ethernet, 2); }
        }

        /// <summary>
        /// Label - HDR
        /// </summary>
        public string HDRLabel
        {
            get { return "HDR"; }
        }

        /// <summary>
        /// Label - CFG1
        /// </summary>
        public string CFG1Label
        {
            get { return "CFG1"; }
        }

        /// <summary>
        /// Label - CFG2
        /// </summary>
        public string CFG2Label
        {
            get { return "CFG2"; }
        }

        /// <summary>
        /// Label - CFG3
        /// </summary>
        public string CFG3Label
        {
            get { return "CFG3"; }
        }
        #endregion
        #endregion
        #endregion

        #region Componentes

        /// <summary>
        /// Modos de comunicação
        /// </summary>
        private const int COMMANDED = 0;
        /// <summary>
        /// These values are used as indices into PMUCommunication.CommunicationMode when saving, so
        /// they must keep matching that table.
        /// </summary>
        private const int MULTICAST = 1;
        private const int SPONTANEOUS = 2;

        /// <summary>
        /// Tipo de redundância de rede configurado
        /// </summary>
        private Components.Communication.Util.NetworkRedundancyType networkRedundancy;

        /// <summary>
        /// Objeto com as configurações necessárias para o device bse da configuração atual
        /// </summary>
        private IEC61850.SCL.tLDevice bseDevice;

        /// <summary>
        /// Lista com as informações da lista de mensagens das unidades síncronas
        /// </summary>
        private List<PMUCommunicationObject> pmuCommunicationList;

        /// <summary>
        /// Objeto com as informações das unidades síncronas
        /// </summary>
        private PMUCommunicationObject pmuCommunication;

        #endregion

        #region ItemSource DropDown

        /// <summary>
        /// Fonte de dados para os streams
        /// </summary>
        public Dictionary<int, string> StreamItemSource
        {
            get
            {
                // Builds a new dictionary on every read. Keys 1 to 4 are the stream numbers that
                // StartEdition matches against the last character of the stream name.
                return Enumerable.Range(1, 4).Select(o => new { Value = o, Description = string.Format("{0} {1}", DR60Configurator.Util.Properties.Resources.Stream, o) }).ToDictionary(o => o.Value, o => o.Description);
            }
        }

        /// <summary>
        /// Fonte de dados para as taxas de quadros
        /// </summary>
        private Dictionary<decimal, string> frameRateItemSource;
        public Dictionary<decimal, string> FrameRateItemSource
        {
            get
            {
                return frameRateItemSource;
            }
            set
            {
                frameRateItemSource = value;
                RaisePropertyChanged("FrameRateItemSource");
            }
        }

        /// <summary>
        /// Fonte de dados para os datasets
        /// </summary>
        private List<Components.Dataset.Model.DatasetObject> datasetItemSource;
        public List<Components.Dataset.Model.DatasetObject> DatasetItemSource
        {
            get
            {
                return datasetItemSource;
            }
            set
            {
                datasetItemSource = value;
                RaisePropertyChanged("DatasetItemSource");
            }
        }

        /// <summary>
        /// Fonte de dados para o modo de comunicação
        /// </summary>
        public Dictionary<int, string> CommunicationModeItemSource
        {
            get
            {
                // The keys are the mode constants (COMMANDED 0, MULTICAST 1, SPONTANEOUS 2). The
                // insertion order lists unicast before multicast.
                return new Dictionary<int, string>() {
                    {0, Components.LanguageResources.Properties.Resources.Commanded},
                    {2, Components.LanguageResources.Properties.Resources.Spontaneous_Unicast},
                    {1, Components.LanguageResources.Properties.Resources.Spontaneous_Multicast}
                };
            }
        }
        #endregion

        #region Panel Visibility

        /// <summary>
        /// Habilita a visualiação do painel de edição
        /// </summary>
        private bool editPanelVisible;
        public bool EditPanelVisible
        {
            get
            {
                return editPanelVisible;
            }
            set
            {
                editPanelVisible = value;
                RaisePropertyChanged("EditPanelVisible");
            }
        }

        /// <summary>
        /// Habilita a visualização do Mode Type
        /// </summary>
        private bool editModeTypeVisible;
        public bool EditModeTypeVisible
        {
            get
            {
                return editModeTypeVisible;
            }
            set
            {
                editModeTypeVisible = value;
                RaisePropertyChanged("EditModeTypeVisible");
            }
        }
        #endregion

        #region Habilitação de paineis

        /// <summary>
        /// Habilita panel que contém a seleção de Streams
        /// </summary>
        private bool streamPanelEnabled;
        public bool StreamPanelEnabled
        {
            get
            {
                return streamPanelEnabled;
            }
            set
            {
                streamPanelEnabled = value;
                RaisePropertyChanged("StreamPanelEnabled");
            }
        }

        /// <summary>
        /// Habilita painel que contém a seleção das transmissões
        /// </summary>
        private bool modeTypeEnabled;
        public bool ModeTypeEnabled
        {
            get
            {
                return modeTypeEnabled;
            }
            set
            {
                modeTypeEnabled = value;
                RaisePropertyChanged("ModeTypeEnabled");
            }
        }
        #endregion

        #region Stream
        /// <summary>
        /// Taxa de quadros
        /// </summary>
        private decimal frameRate;
        public decimal FrameRate
        {
            get
            {
                return frameRate;
            }
            set
            {
                frameRate = value;
                RaisePropertyChanged("FrameRate");
            }
        }

        /// <summary>
        /// String que representa o stream selecionado
        /// </summary>
        private string stream;
        public string Stream
        {
            get
            {
                return stream;
            }
            set
            {
                stream = value;
                RaisePropertyChanged("Stream");
            }
        }

        /// <summary>
        /// Stream selecionado
        /// </summary>
        private string selectedStream;
        public string SelectedStream
        {
            get
            {
                return selectedStream;
            }
            set
            {
                selectedStream = value;
                RaisePropertyChanged("SelectedStream");
            }
        }
        #endregion

        #region Propriedades para link com a UI

        /// <summary>
        /// Habilita operação de roteamento de amostras
        /// </summary>
        private bool enabled;
        public bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                enabled = value;
                RaisePropertyChanged("Enabled");
            }
        }

        /// <summary>
        /// Identificador do ASDU
        /// </summary>
        private int identifier;
        public int Identifier
        {
            get
            {
                return identifier;
            }
            set
            {
                identifier = value;
                RaisePropertyChanged("Identifier");
            }
        }

        /// <summary>
        /// Id do Dataset
        /// </summary>
        private string dataset;
        public string SelectedDataset
        {
            get
            {
                return dataset;
            }
            set
            {
                dataset = value;
                RaisePropertyChanged("SelectedDataset");
            }
        }

        /// <summary>
        /// Modo de comunicação
        /// </summary>
        private int communicationMode;
        public int CommunicationMode
        {
            get
            {
                return communicationMode;
            }
            set
            {
                communicationMode = value;

                // Multicast forces UDP. Leaving multicast does not restore TCP.
                if (communicationMode == MULTICAST)
                {
                    UDP = true;
                    TCP = false;
                }

                // Commanded mode turns on all four frame types.
                if (communicationMode == COMMANDED)
                {
                    SetAllModeTypes();
                }

                // Must come after the mode is stored, because IsSpontaneousMode and CheckModeFrame
                // read the new value.
                ModeTypeEnabled = IsSpontaneousMode;
                // In a spontaneous mode with no frame selected, this selects CFG2 so that at least
                // one frame is sent.
                CheckModeFrame();

                RaisePropertyChanged("CommunicationMode");
                RaisePropertyChanged("IsSpontaneousMode");
                RaisePropertyChanged("IsMulticast");
                RaisePropertyChanged("IsNotMulticast");
                RaisePropertyChanged("OutputInterfaceIsEnable");
            }
        }

        /// <summary>
        /// Endereço de envio
        /// </summary>
        private string destinationAddress;
        public string DestinationAddress
        {
            get
            {
                return destinationAddress;
            }
            set
            {
                destinationAddress = value;
                RaisePropertyChanged("DestinationAddress");
            }
        }

        /// <summary>
        /// Porta de destino
        /// </summary>
        private int destinationPort;
        public int DestinationPort
        {
            get
            {
                return destinationPort;
            }
            set
            {
                destinationPort = value;
                RaisePropertyChanged("DestinationPort");
            }
        }

        /// <summary>
        /// Porta de origem
        /// </summary>
        private int sourcePort;
        public int SourcePort
        {
            get
            {
                return sourcePort;
            }
            set
            {
                sourcePort = value;
                RaisePropertyChanged("SourcePort");
            }
        }

        /// <summary>
        /// Protocolo de transporte UDP
        /// </summary>
        private bool udp;
        public bool UDP
        {
            get
            {
                return udp;
            }
            set
            {
                udp = value;
                RaisePropertyChanged("UDP");
            }
        }

        /// <summary>
        /// Protocolo de transporte TCP
        /// </summary>
        private bool tcp;
        public bool TCP
        {
            get
            {
                return tcp;
            }
            set
            {
                tcp = value;
                RaisePropertyChanged("TCP");
            }
        }

        /// <summary>
        /// Ethernet 1
        /// </summary>
        private bool ethernet1;
        public bool Ethernet1
        {
            get
            {
                return ethernet1;
            }
            set
            {
                ethernet1 = value;
                RaisePropertyChanged("Ethernet1");
            }
        }

        /// <summary>
        /// Ethernet 2
        /// </summary>
        private bool ethernet2;
        public bool Ethernet2
        {
            get
            {
                return ethernet2;
            }
            set
            {
                ethernet2 = value;
                RaisePropertyChanged("Ethernet2");
            }
        }
        #endregion

        #region Habilitação de campos

        /// <summary>
        /// Habilita os campos de destino apenas se possuir uma transmissão em Spontaneous 
        /// </summary>
        public bool IsSpontaneousMode
        {
            get
            {
                return CommunicationMode != COMMANDED;
            }
        }

        /// <summary>
        /// Habilita os campos de parâmetros de comunicação para IP Address de destino
        /// juntamente com o protocolo de transporte
        /// </summary>
        public bool IsMulticast
        {
            get
            {
                return CommunicationMode == MULTICAST;

            }
        }

        /// <summary>
        /// Retorna a opposta propriedade IsMulticast
        /// </summary>
        public bool IsNotMulticast
        {
            get
            {
                return !IsMulticast;
            }
        }

        /// <summary>
        /// Habilita os campos de porta de origem se o dispostod de redudância não estiver habilitado,
        /// se não, estarão desabilidatos.
        /// </summary>
        public bool OutputInterfaceIsEnable
        {
            get
            {
                // The interface can be chosen only for multicast streams and only while network
                // redundancy is disabled.
                return IsMulticast && networkRedundancy == Components.Communication.Util.NetworkRedundancyType.REDUNDANCY_DISABLED;
            }
        }
        #endregion

        #region Frames

        /// <summary>
        /// Habilita o envio do HDR para a comunicação spontaneous
        /// </summary>
        private bool hdrSelected;
        public bool HDRSelected
        {
            get
            {
                return hdrSelected;
            }
            set
            {
                hdrSelected = value;
                RaisePropertyChanged("HDRSelected");
            }
        }

        /// <summary>
        /// Habilita o envio do CFG1
        /// </summary>
        private bool cfg1Selected;
        public bool CFG1Selected
        {
            get
            {
                return cfg1Selected;
            }
            set
            {
                cfg1Selected = value;
                RaisePropertyChanged("CFG1Selected");
            }
        }

        /// <summary>
        /// Habilita o envio do CFG2
        /// </summary>
        private bool cfg2Selected;
        public bool CFG2Selected
        {
            get
            {
                return cfg2Selected;
            }
            set
            {
                cfg2Selected = value;
                RaisePropertyChanged("CFG2Selected");
            }
        }

        /// <summary>
        /// Habilita o envio do CFG3
        /// </summary>
        private bool cfg3Selected;
        public bool CFG3Selected
        {
            get
            {
                return cfg3Selected;
            }
            set
            {
                cfg3Selected = value;
                RaisePropertyChanged("CFG3Selected");
            }
        }
        #endregion

        #region Métodos de habilitação dos frames

        /// <summary>
        /// Habilita todos modos de transmissão das amostradas
        /// </summary>
        public void SetAllModeTypes()
        {
            HDRSelected = true;
            CFG1Selected = true;
            CFG2Selected = true;
            CFG3Selected = true;
        }
        #endregion

        #region Variáveis de validação

        private bool isIdValid = true;
        private bool isSourcePortValid = true;
        private bool isDestinationPortValid = true;
        private bool isDestinationAddressValid = true;
        #endregion

        #region Construtor
        /// <summary>
        /// Construtor padrão
        /// </summary>
        public PMUCommunicationViewModel()
        {
            // Baseado nas configurações ativas, busca as informações
            bseDevice = Parameters.ActiveConfiguration.GetLDevice("BSE");

            DatasetItemSource = Components.Dataset.Model.DatasetModel.LoadDatasets(bseDevice);
            // The mode type panel is shown only for configurations newer than version 2.1.
            EditModeTypeVisible = Parameters.ActiveConfiguration.ConfigVersion > 2.1M;

            // The nominal frequency is the only frame rate offered, so it is also the value saved
            // as SmpRate.
            FrameRate = Model.TXTRInput.GetNominalFrequency();
            FrameRateItemSource = new Dictionary<decimal, string>() { { FrameRate, FrameRate.ToString() } };

            StreamPanelEnabled = true;
            EditPanelVisible = false;


            networkRedundancy = Components.Communication.Model.Communication.GetNetworkRedundancy(bseDevice, Parameters.ActiveConfiguration.SCLObject);
        }
        #endregion

        #region Start Edit

        /// <summary>
        /// Configura os paineis de visualização no modo de edição
        /// </summary>
        /// <param name="selectedValue"></param>
        public void StartEdition(object selectedValue)
        {
            KeyValuePair<int, string> stream = (KeyValuePair<int, string>)selectedValue;
            Stream = stream.Value;

            /// Recupera as informações diretamente do modelo SCL
            pmuCommunicationList = PMUCommunication.Load(bseDevice);
            // Matches on the last character of the name, so this only works for single-digit
            // stream numbers 1 to 4. Throws if a name in the list is empty.
            pmuCommunication = pmuCommunicationList.Find(o => o.Name.Substring((o.Name.Length - 1)) == stream.Key.ToString());

            if (pmuCommunication == null)
            {
                // A stream that is not in the SCL yet starts from default values and is written
                // only when OkClick saves it.
                pmuCommunication = PMUCommunication.CreatePMUDefault(stream.Key);
            }
            
            // Load has to run before the panels change, so the edit panel opens already filled
            // with this stream's values.
            Load();

            StreamPanelEnabled = false;
            EditPanelVisible = true;

            RaiseEditStarted();
        }
        #endregion

        #region Validation

        /// <summary>
        /// Atualiza o status se uma propriedade é valida ou não
        /// </summary>
        /// <param name="isValid"></param>
        public void IdSelectionChanged(bool isValid)
        {
            isIdValid = isValid;
        }

        /// <summary>
        /// Atualiza o status se uma propriedade é valida ou não
        /// </summary>
        /// <param name="isValid"></param>
        public void SourcePortSelectionChanged(bool isValid)
        {
            isSourcePortValid = isValid;
        }

        /// <summary>
        /// Atualiza o status se uma propriedade é valida ou não
        /// </summary>
        /// <param name="isValid"></param>
        public void DestinationPortSelectionChanged(bool isValid)
        {
            isDestinationPortValid = isValid;
        }

        /// <summary>
        /// Atualiza o status se uma propriedade é valida ou não
        /// </summary>
        /// <param name="isValid"></param>
        public void DestinationAddressSelectionChanged(bool isValid)
        {
            isDestinationAddressValid = isValid;
        }
        #endregion

        #region Load/Save

        /// <summary>
        /// Carrega as informações na interface
        /// </summary>
        private void Load()
        {
            //  UI Visíveis
            Enabled = pmuCommunication.Enabled;

            // Throws if the stored ID, source port or destination port is not an integer.
            Identifier = int.Parse(pmuCommunication.SampleValueID);
            SelectedDataset = pmuCommunication.Dataset;
            UDP = pmuCommunication.ProtocolType == "UDP" ? true : false;
            TCP = pmuCommunication.ProtocolType == "TCP" ? true : false;
            SourcePort = int.Parse(pmuCommunication.SourcePort);
            DestinationPort = int.Parse(pmuCommunication.DestinationPort);
            DestinationAddress = pmuCommunication.IPAddress;
            // The interface is compared without regard to case. A value other than eth0 or eth1
            // leaves both boxes unchecked.
            Ethernet1 = pmuCommunication.NetworkInterface.ToUpper() == "ETH0" ? true : false;
            Ethernet2 = pmuCommunication.NetworkInterface.ToUpper() == "ETH1" ? true : false;
            HDRSelected = pmuCommunication.PeriodicalFrameHDRType;
            CFG1Selected = pmuCommunication.PeriodicalFrameCFG1Type;
            CFG2Selected = pmuCommunication.PeriodicalFrameCFG2Type;
            CFG3Selected = pmuCommunication.PeriodicalFrameCFG3Type;

            // Anything other than "spontaneous" is loaded as commanded. The mode is set last
            // because its setter reads the frame flags loaded just above.
            if (pmuCommunication.CommunicationMode == "spontaneous")
            {
                CommunicationMode = pmuCommunication.Multicast ? MULTICAST : SPONTANEOUS;
            }
            else
            {
                CommunicationMode = COMMANDED;
            }
        }

        /// <summary>
        /// Fecha o painel de edição do stream atual
        /// </summary>
        private void FinishEdition()
        {
            StreamPanelEnabled = true;
            EditPanelVisible = false;
            SelectedStream = null;
        }
        #endregion

        #region Validation

        private bool ValidateFields()
        {
            if (!isIdValid)
            {
                GetService<Services.IMessageBoxService>().ShowErrorMessage(Components.LanguageResources.Properties.Resources.Invalid_Parameter);
                RaiseSetFocusRequested("ID");
                return false;
            }
            if (!isSourcePortValid)
            {                
                GetService<Services.IMessageBoxService>().ShowErrorMessage(Components.LanguageResources.Properties.Resources.Invalid_Parameter);
                RaiseSetFocusRequested("SourcePort");
                return false;
            }

            // Source port conflicts are checked only against the first access point of the first
            // subnetwork.
            IEC61850.SCL.tConnectedAP connectedAP = Model.Parameters.ActiveConfiguration.SCLObject.Configuration.Communication.SubNetwork[0].ConnectedAP[0];

            // Disabled streams skip the duplicate source port check.
            if (Enabled)
            {
                if (!PMUCommunication.ValidateSourcePort(connectedAP, pmuCommunication.Name, SourcePort.ToString()))
                {                    
                    GetService<Services.IMessageBoxService>().ShowErrorMessage(string.Format(DR60Configurator.Util.Properties.Resources.The_source_port_X_is_already_being_used_in_another_stream, SourcePort));
                    RaiseSetFocusRequested("SourcePort");
                    return false;
                }
            }
            if (!isDestinationPortValid)
            {
                GetService<Services.IMessageBoxService>().ShowErrorMessage(Components.LanguageResources.Properties.Resources.Invalid_Parameter);
                RaiseSetFocusRequested("DestinationPort");
                return false;
            }
            if (!isDestinationAddressValid)
            {
                GetService<Services.IMessageBoxService>().ShowErrorMessage(Components.LanguageResources.Properties.Resources.Invalid_Parameter);
                RaiseSetFocusRequested("IpAddress");
                return false;
            }
            // A null dataset passes this check; only an empty string is rejected.
            if (SelectedDataset == string.Empty)
            {
                GetService<Services.IMessageBoxService>().ShowErrorMessage(Components.LanguageResources.Properties.Resources.Invalid_Dataset);
                return false;
            }
           
            return true;
        }

        /// <summary>
        /// Caso habilitado a transmissão em Spontaneous, verifica se há algum frame habilitado
        /// se não, habilita um frame por padrão
        /// </summary>
        private void CheckModeFrame()
        {
            if (IsSpontaneousMode && !HDRSelected && !CFG1Selected && !CFG2Selected && !CFG3Selected)
            {
                CFG2Selected = true;
            }
        }
        #endregion

        #region Funções de OK e Cancelar

        /// <summary>
        /// Salva e fecha o painel de configurações
        /// </summary>
        protected override void OkClick()
        {
            if (ValidateFields())
            {
                // Runs again here so that clearing every frame after the mode was chosen still
                // saves with CFG2 selected.
                CheckModeFrame();

                pmuCommunication.Enabled = Enabled;
                pmuCommunication.SampleValueID = Identifier.ToString();
                pmuCommunication.Dataset = SelectedDataset;
                // Casting the decimal to uint drops any fractional part of the frame rate.
                pmuCommunication.SmpRate = (uint)FrameRate;
                pmuCommunication.CommunicationMode = PMUCommunication.CommunicationMode[CommunicationMode];
                pmuCommunication.Multicast = IsMulticast;
                pmuCommunication.PeriodicalFrameHDRType = HDRSelected;
                pmuCommunication.PeriodicalFrameCFG1Type = CFG1Selected;
                pmuCommunication.PeriodicalFrameCFG2Type = CFG2Selected;
                pmuCommunication.PeriodicalFrameCFG3Type = CFG3Selected;
                pmuCommunication.ProtocolType = UDP ? "UDP" : "TCP";
                pmuCommunication.SourcePort = SourcePort.ToString();
                pmuCommunication.DestinationPort = DestinationPort.ToString();
                pmuCommunication.IPAddress = DestinationAddress;
                // eth1 is saved only for multicast with Ethernet 2 checked; every other case saves
                // eth0.
                pmuCommunication.NetworkInterface = IsMulticast && Ethernet2 ? "eth1" : "eth0";
            
                // The SCL is written immediately; cancelling afterwards does not undo a stream
                // that has already been saved.
                PMUCommunication.Save(bseDevice, pmuCommunication);
                FinishEdition();
            }
        }

        /// <summary>
        /// Cancela as alterações
        /// </summary>
        protected override void CancelClick()
        {
            if (GetService<Services.IMessageBoxService>().ShowQuestionMessage(Components.LanguageResources.Properties.Resources.Cancel_Edition) == Services.MessageBoxResult.Yes)
            {
                FinishEdition();
            }
        }
        #endregion
    }
}
