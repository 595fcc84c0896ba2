using Components.IEC61850.Util;
using IEC61850.SCL;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using Constants = DR60Configurator.Util.Constants;

namespace DR60Configurator.Model
{
    /// <summary>
    /// A configuration (.cid or .icd) loaded from a file: the SCL object and the device values
    /// read from it.
    /// </summary>
    public class Configuration
    {
        public Configuration(string fileName)
        {
            SCLObject = new OpenSCL.Object(fileName, "Ed2");
            FileName = fileName;
            // A configuration loaded from the template the driver just generated has never been
            // saved; Open then applies the adjustments a new configuration needs.
            NewConfig = string.Equals(Path.GetFullPath(fileName), Path.GetFullPath(Constants.DEFAULT_ICD_FILE), StringComparison.OrdinalIgnoreCase);
        }

        public OpenSCL.Object SCLObject { get; private set; }

        /// <summary>
        /// The file loaded, or the file last saved with activeConfig set.
        /// </summary>
        public string FileName { get; private set; }

        public bool NewConfig { get; private set; }

        /// <summary>
        /// The IED configVersion (for example 2.5); 0 when it is missing.
        /// </summary>
        public decimal ConfigVersion
        {
            get
            {
                decimal version;
                return decimal.TryParse(SCLObject.Devices[0].configVersion, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out version) ? version : 0;
            }
        }

        /// <summary>
        /// The ordering code (Cortec), which the driver writes into the model of the BSE LPHD name
        /// plate.
        /// </summary>
        public string Model { get { return GetPhysicalName("model"); } }

        public string Vendor { get { return GetPhysicalName("vendor"); } }

        public string IPAddress { get { return GetIPAddress("ETH0"); } }

        public string IPAddress2 { get { return GetIPAddress("ETH1"); } }

        public int AllowedDatasetMaxNumber { get { return GetConfDataSet("max"); } }

        public int AllowedDatasetMaxAttributes { get { return GetConfDataSet("maxAttributes"); } }

        public tLDevice GetLDevice(string inst)
        {
            return SCLObjectManagerBase.GetLDevice(inst, SCLObject);
        }

        public tHeader Header()
        {
            return SCLObject.Configuration.Header;
        }

        public tServiceConfReportControl ConfReportControl()
        {
            return SCLObject.Devices[0].Services?.ConfReportControl;
        }

        /// <summary>
        /// Removes the manual daylight saving change dates (TmChgDayTm, TmChgStdTm) from LTIM;
        /// with TmUseDT set, the device then follows daylight saving automatically.
        /// </summary>
        public void RemoveDaylightTimeDates()
        {
            RemoveLocalTimeData("TmChgDayTm", "TmChgStdTm");
        }

        /// <summary>
        /// Removes the manual time zone offset (TmOfsTmm) from LTIM.
        /// </summary>
        public void RemoveTimezoneManual()
        {
            RemoveLocalTimeData("TmOfsTmm");
        }

        /// <summary>
        /// Writes the configuration to file. With activeConfig the file becomes this
        /// configuration's FileName; without it a copy is written (e.g. the file sent to the
        /// device).
        /// </summary>
        public void SaveFile(string file, bool activeConfig = false)
        {
            SCLObject.Serialize(file);

            if (activeConfig)
            {
                FileName = file;
            }
        }

        /// <summary>
        /// The XML text of the configuration, as SaveFile writes it.
        /// </summary>
        public string Serialize()
        {
            string file = Path.GetTempFileName();
            try
            {
                SCLObject.Serialize(file);
                return File.ReadAllText(file);
            }
            finally
            {
                File.Delete(file);
            }
        }

        private string GetPhysicalName(string daiName)
        {
            tDOI phyNam = GetLDevice("BSE")?.LN?.FirstOrDefault(o => o.lnClass.ToUpper() == "LPHD")?.DOI?.FirstOrDefault(o => o.name == "PhyNam");
            return phyNam?.DAI?.FirstOrDefault(o => o.name == daiName)?.Val?.FirstOrDefault()?.Value ?? string.Empty;
        }

        private string GetIPAddress(string apName)
        {
            tConnectedAP connectedAP = SCLObject.Configuration.Communication?.SubNetwork?.Where(o => o.ConnectedAP != null).SelectMany(o => o.ConnectedAP).FirstOrDefault(o => o.apName == apName);
            return connectedAP?.Address?.P?.FirstOrDefault(o => o.type == "IP")?.Value ?? string.Empty;
        }

        /// <summary>
        /// An attribute of Services/ConfDataSet, which the SCL model keeps as an unnamed element; 0
        /// when it is missing.
        /// </summary>
        private int GetConfDataSet(string attribute)
        {
            XmlElement confDataSet = SCLObject.Devices[0].Services?.Any?.FirstOrDefault(o => o.LocalName == "ConfDataSet");
            int value;
            return confDataSet != null && int.TryParse(confDataSet.GetAttribute(attribute), out value) ? value : 0;
        }

        /// <summary>
        /// Drops the named data objects from the BSE LTIM node and from its type, as
        /// Synchronization.LoadLocalTimeFromDefault restores both.
        /// </summary>
        private void RemoveLocalTimeData(params string[] names)
        {
            tLN ltim = GetLDevice("BSE")?.LN?.FirstOrDefault(o => o.lnClass == "LTIM");
            if (ltim == null)
            {
                return;
            }

            // New arrays, so a DOI or DO array shared with the default configuration stays whole.
            if (ltim.DOI != null)
            {
                ltim.DOI = ltim.DOI.Where(o => !names.Contains(o.name)).ToArray();
            }

            tLNodeType lnType = SCLObject.Configuration.DataTypeTemplates?.LNodeType?.FirstOrDefault(o => o.id == ltim.lnType);
            if (lnType != null && lnType.DO != null)
            {
                lnType.DO = lnType.DO.Where(o => !names.Contains(o.name)).ToArray();
            }
        }
    }
}
