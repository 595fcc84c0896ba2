/*
 * Hosts the shared base for device drivers, which turns the derived class's two template texts
 * into SCL objects and answers version, model and data-type queries from them. The constructor
 * creates the logger, reads the class's DriverInfo attribute and then writes and parses both
 * templates, so every template-backed property works once construction ends. Abstract members
 * leave template generation, binary-input saving and PDF export to each driver. The shared
 * operations patch a configuration's BSE logical device: hardware and firmware revisions, and the
 * LCCH channel nodes chosen by network redundancy. File validation runs template generation first
 * and XSD checking second.
 */
using Components.Base.Objects;
using Components.Communication.Util;
using Components.GOOSE.Model;
using Components.IEC61850.Util;
using Constants = DR60Configurator.Util.Constants;
using DR60Configurator.Objects;
using DR60Configurator.Util;
using IEC61850.SCL;
using NLog;
using OpenSCL;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;
using Object = OpenSCL.Object;

namespace DR60DriverBase
{
    public abstract class AbstractDriver : IDriver
    {
        /// <summary>
        /// The runtime class name, not AbstractDriver, so each concrete driver gets its own logger
        /// name and its own temp file prefix.
        /// </summary>
        private string DriverName
        {
            get { return GetType().Name; }
        }

        public List<TXTRInputObject> CurrentInputs { get; protected set; }
        public List<TXTRInputObject> VoltageInputs { get; protected set; }

        public tDataTypeTemplates BasicDataTypeTemplates
        {
            get
            {
                return BasicTemplate.Configuration.DataTypeTemplates;
            }
        }

        /// <summary>
        /// Parses the first device's configVersion with the invariant culture, allowing only a
        /// decimal point: "1.5" gives 1.5, while a sign, a thousands separator or an empty value
        /// throws FormatException.
        /// </summary>
        public decimal ConfigVersion
        {
            get
            {
                // Configuration version from .template file.
                return
                 decimal.Parse(BasicTemplate.Devices[0].configVersion, NumberStyles.AllowDecimalPoint,
                    CultureInfo.InvariantCulture);
            }
        }

        public Device.Type DeviceType
        {
            get
            {
                // Throws NullReferenceException when the concrete class has no DriverInfo
                // attribute, because GetDriverInfo then leaves the field null.
                return driverInfo.DeviceType;
            }
        }

        /// <summary>
        /// The base reports zero analog, binary and transducer inputs; drivers with real hardware
        /// counts override it.
        /// </summary>
        public virtual HardwareInfo Hardware
        {
            get
            {
                return new HardwareInfo();
            }
        }

        /// <summary>
        /// Specifies if driver supports SubNetwork name configuration to use each SubNetwork devices in single configuration file (.icd/.cid) 
        /// </summary>
        public virtual bool SupportSubNetworkName
        {
            get
            {
                return false;
            }
        }

        public virtual string HardwareVersion
        {
            get 
            {
                return "A";
            }
        }

        public tDataTypeTemplates MeasurementDataTypeTemplates
        {
            get
            {
                return DataTypeTemplate.Configuration.DataTypeTemplates;
            }
        }

        public string Model
        {
            get
            {
                // Walks BSE logical device, then its first LPHD node (class compared
                // case-insensitively), then DOI PhyNam, then DAI model, then its first Val; any
                // missing step throws rather than returning null.
                tDOI phyNameDOI = (SCLObjectManagerBase.GetLDevice("BSE", BasicTemplate).LN.Where(o => o.lnClass.ToUpper() == "LPHD").FirstOrDefault()).DOI.Where(o => o.name == "PhyNam").ToList()[0];
                string model = (phyNameDOI.DAI.Where(o => o.name == "model").ToList()[0]).Val[0].Value;

                return model;
            }
        }

        #region Abstract members

        protected abstract string BasicTemplateText
        {
            get;
        }

        protected abstract string DataTypeTemplateText
        {
            get;
        }

        public bool GenerateTemplate(string fileName, string cortec)
        {
            // The supplied callback returns true without touching the configuration or data types,
            // so no statistics are added and that step always reports success.
            return GenerateTemplate(fileName, cortec, (configuration, templates) => true);
        }

        public abstract bool GenerateTemplate(string fileName, string cortec, Func<Object, tDataTypeTemplates, bool> createTGSNStatistics);

        public abstract bool SaveBinaryInputs(Object configuration, List<BinaryInputObject> binaryInputs);

        public abstract bool ExportConfigurationAsPDF(string fileName);

        #endregion

        #region Protected members


        public string DefaultICDFileName
        {
            get;
            set;
        }

        protected Logger Logger
        {
            get;
            private set;
        }

        #endregion

        #region private members

        private readonly string DefaultFileName = "basic.template";
        private readonly string DataTypeTemplateFileName = "datatype.template";

        private Object BasicTemplate;
        private Object DataTypeTemplate;
        private DriverInfo driverInfo;

        #endregion

        #region Constructor

        /// <summary>
        /// Order matters: Logger is set before anything that might log, and Load runs last because
        /// it reads the derived class's template text properties.
        /// </summary>
        public AbstractDriver() : base()
        {

            // init logger
            Logger = LogManager.GetLogger(DriverName);

            Logger.Info(DriverName);

            // classe Attribute.
            driverInfo = GetDriverInfo();

            // create datatype.template and basic.template files.
            Load();
        }

        #endregion

        #region Methods

        #region Public methods

        /// <summary>
        /// Writes hwRev and fwVersion into oldConfig's BSE PhyNam node; the null first argument
        /// skips the IED name carry-over, and oldConfig then takes newConfig's first IED
        /// configVersion.
        /// </summary>
        public virtual bool SaveNewConfiguration(Object oldConfig, Object newConfig, string hwRev, string fwVersion = null, ExternalReference oldExternalReference = null)
        {
            try
            {
                // The bool this returns is not checked; only an exception here, such as a missing
                // PhyNam, makes the method return false.
                DriverUtility.UpdateNewConfiguration(null, oldConfig, hwRev, fwVersion);
                // Update configVersion using value in .template file.
                oldConfig.GetIED(0).configVersion = newConfig.GetIED(0).configVersion;
            }
            catch (Exception exception)
            {
                Logger.ErrorException("Error saving new configuration. ", exception);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Verifica a validade das informações de um arquivo .icd (Cid, Iid, SCD)
        /// </summary>
        public bool ValidateFile(string fileName, string partNumber)
        {
            // Uses && so the XSD check of fileName runs only if template generation succeeded;
            // schema files are rewritten on every call.
            return GenerateTemplate(Constants.DEFAULT_ICD_FILE, partNumber) &&
           ValidateSchema(fileName);
        }

         /// <summary>
         /// Same as the overload above, but the caller's callback is passed to GenerateTemplate
         /// instead of the default that returns true.
         /// </summary>
         public bool ValidateFile(string fileName, string partNumber, Func<Object, tDataTypeTemplates, bool> createTGSNStatistics)
        {
            return GenerateTemplate(Constants.DEFAULT_ICD_FILE, partNumber, createTGSNStatistics) &&
           ValidateSchema(fileName);
        }

        public bool SaveLCCHSettings(Object config, Object defaultConfig, NetworkRedundancyType networkRedundancy)
        {
            try
            {
                // Both configurations must hold a BSE logical device; defaultConfig supplies the
                // LCCH nodes and LCCH_TYPE data objects that are copied into config.
                tLDevice configLDevice = SCLObjectManagerBase.GetLDevice("BSE", config);
                tLDevice defaultConfigLDevice = SCLObjectManagerBase.GetLDevice("BSE", defaultConfig);

                // LCCH_TYPE is the node type looked up in both templates; its DO list is trimmed
                // or restored to match the LCCH nodes chosen below.
                tLNodeType configLNDoLNLPHD = config.Configuration.DataTypeTemplates.LNodeType.FirstOrDefault(o => o.id == "LCCH_TYPE");
                tLNodeType defaultConfigLNDoLNLPHD = defaultConfig.Configuration.DataTypeTemplates.LNodeType.FirstOrDefault(o => o.id == "LCCH_TYPE");

                // With no BSE device in config nothing changes and the method still returns true;
                // redundancy values other than those handled below also leave config as is.
                if (configLDevice != null)
                {
                    // Without redundancy every LCCH node is replaced by copies of all default LCCH
                    // nodes, then RedChLiv is removed from instance 1 and from LCCH_TYPE.
                    if (networkRedundancy == NetworkRedundancyType.NONE)
                    {
                        var newLNs = configLDevice.LN.ToList().Where(o => o.lnClass != "LCCH").ToList();
                        // DeepCopy keeps config's new nodes separate from defaultConfig's, so the
                        // DOI filtering below does not also change defaultConfig.
                        newLNs.AddRange(defaultConfigLDevice.LN.Where(o => o.lnClass == "LCCH").Select(o => DeepCopy(o)));
                        configLDevice.LN = newLNs.ToArray();

                        tLN LCCH1 = configLDevice.LN.FirstOrDefault(o => o.lnClass == "LCCH" && o.inst == "1");
                        if (LCCH1 != null)
                        {
                            LCCH1.DOI = LCCH1.DOI.Where(o => o.name != "RedChLiv").ToArray();
                        }

                        if (configLNDoLNLPHD != null)
                        {
                            configLNDoLNLPHD.DO = configLNDoLNLPHD.DO.Where(o => o.name != "RedChLiv").ToArray();
                        }
                    }
                    else if (networkRedundancy == NetworkRedundancyType.PBSTP || networkRedundancy == NetworkRedundancyType.HSRPRP)
                    {
                        // With PBSTP or HSRPRP only LCCH instance 1 from the default is kept, and
                        // LCCH_TYPE gets back the default DO list, RedChLiv included.
                        var newLNs = configLDevice.LN.ToList().Where(o => o.lnClass != "LCCH").ToList();
                        newLNs.AddRange(defaultConfigLDevice.LN.Where(o => o.lnClass == "LCCH" && o.inst == "1"));
                        configLDevice.LN = newLNs.ToArray();

                        if (configLNDoLNLPHD != null)
                        {
                            // If defaultConfig has no LCCH_TYPE, the null-conditional leaves
                            // config's DO list null.
                            configLNDoLNLPHD.DO = defaultConfigLNDoLNLPHD?.DO;
                        }
                    }
                }
            }
            catch
            {
                // Any exception, such as a missing BSE device in defaultConfig, is swallowed and
                // reported only as false, with no log entry.
                return false;
            }

            return true;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Copies by XML serialization round trip, so T must be serializable by XmlSerializer, and
        /// only what it writes survives the copy.
        /// </summary>
        private static T DeepCopy<T>(T source)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (MemoryStream stream = new MemoryStream())
            {
                serializer.Serialize(stream, source);
                stream.Position = 0;
                return (T)serializer.Deserialize(stream);
            }
        }

        private DriverInfo GetDriverInfo()
        {
            // Inherited attributes are included, so a driver deriving from an attributed driver
            // class gets that class's DriverInfo; only the first match is used.
            object[] attributes = GetType().GetCustomAttributes(typeof(DriverInfo), true);
            if (attributes.Length == 0)
            {
                return null;
            }

            return attributes[0] as DriverInfo;
        }

        private void Load()
        {
            // Both template files go under TEMP_PATH, named with the driver's class name: class
            // MyDriver writes MyDriver_basic.template and MyDriver_datatype.template.
            if (!Directory.Exists(Constants.TEMP_PATH))
            {
                Directory.CreateDirectory(Constants.TEMP_PATH);
            }

            // basic.template
            DefaultICDFileName = Path.Combine(Constants.TEMP_PATH, string.Format("{0}_{1}", DriverName, DefaultFileName));
            if (File.Exists(DefaultICDFileName))
            {
                File.Delete(DefaultICDFileName);
            }

            using (StreamWriter basicWriter = File.CreateText(DefaultICDFileName))
            {
                basicWriter.WriteLine(BasicTemplateText);
            }

            // The files exist only so OpenSCL can parse them as Edition 2 SCL; BasicTemplate then
            // backs ConfigVersion, Model and the basic data types.
            BasicTemplate = new Object(DefaultICDFileName, "Ed2");

            // datatype.template
            string dataTypeFileName = Path.Combine(Constants.TEMP_PATH, string.Format("{0}_{1}", DriverName, DataTypeTemplateFileName));
            if (File.Exists(dataTypeFileName))
            {
                File.Delete(dataTypeFileName);
            }

            using (StreamWriter dataTypeWriter = File.CreateText(dataTypeFileName))
            {
                dataTypeWriter.WriteLine(DataTypeTemplateText);
            }

            DataTypeTemplate = new Object(dataTypeFileName, "Ed2");
        }

        private void LoadSchemaFiles()
        {
            if (Directory.Exists(Constants.SCL_SCHEMA_PATH))
            {
                Directory.Delete(Constants.SCL_SCHEMA_PATH, true);
            }

            Directory.CreateDirectory(Constants.SCL_SCHEMA_PATH);

            Assembly assembly = Assembly.GetExecutingAssembly();
            // Every embedded resource whose name contains "Ed2" is treated as a schema file and
            // extracted.
            var schemaResources = assembly.GetManifestResourceNames().ToList().Where(name => name.Contains("Ed2")).ToList();

            foreach (string resourceName in schemaResources)
            {
                // The file name is the part after "Ed2.": a resource named X.Ed2.SCL.xsd is
                // written as SCL.xsd, so the schema's includes resolve by relative name in the
                // same folder.
                string schemaFileName = resourceName.Split(new string[] { "Ed2." }, StringSplitOptions.RemoveEmptyEntries)[1];
                string schemaFilePath = Path.Combine(Constants.SCL_SCHEMA_PATH, schemaFileName);

                using (Stream resourceStream = assembly.GetManifestResourceStream(resourceName))
                {
                    using (StreamReader reader = new StreamReader(resourceStream))
                    {
                        // The stream length is cast to int to size the file buffer, so each
                        // resource is copied in one read.
                        int length = (int)reader.BaseStream.Length;
                        using (FileStream schemaFile = File.Create(schemaFilePath, length))
                        {
                            byte[] content = new byte[reader.BaseStream.Length];
                            reader.BaseStream.Read(content, 0, content.Length);
                            schemaFile.Write(content, 0, content.Length);
                        }
                    }
                }
            }
        }

        private bool ValidateSchema(string fileName)
        {
            try
            {
                // The schema folder is deleted and rewritten first, so validation always runs
                // against the schemas embedded in this assembly.
                LoadSchemaFiles();

                XDocument document = XDocument.Load(fileName);
                XmlSchemaSet schemas = new XmlSchemaSet();
                // Only SCL.xsd is registered, under the SCL namespace; the other extracted files
                // are reached through its includes.
                schemas.Add("http://www.iec.ch/61850/2003/SCL", Path.Combine(Constants.SCL_SCHEMA_PATH, "SCL.xsd"));
                // With a null handler, the first schema error throws XmlSchemaValidationException
                // and is caught below.
                document.Validate(schemas, null);

                return true;
            }
            catch (XmlSchemaValidationException validationException)
            {
                Logger.ErrorException(string.Format("Invalid configuration on XSD [{0}].", validationException.Message), validationException);
            }
            catch (Exception exception)
            {
                Logger.ErrorException(string.Format("Error loading XSD files [{0}].", exception.Message), exception);
            }

            return false;
        }

        #endregion

        #endregion


    }
}
