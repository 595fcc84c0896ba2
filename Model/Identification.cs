/*
 * Reads the physical-device identity of the active configuration into plain string properties,
 * lets a caller edit and check them, writes them back, and formats them for the configuration
 * report. The constructor calls Load, which finds the first logical node of class LPHD in the
 * "BSE" logical device. Load reads that node's prefix and the DAI values under its "PhyNam" DOI.
 * Save writes the same values back to the same nodes, renames the IED in the SCL and in the DNP3
 * configuration, and raises the unsaved-changes flag. Validate and LoadPDFSection only read the
 * properties.
 */
using DR60Configurator.Util;
using IEC61850.SCL;
using NLog;

using System;
using System.Collections.Generic;
using System.Linq;

namespace DR60Configurator.Model
{
    /// <summary>
    /// Every property is a raw string copied from the SCL, so numeric fields such as Latitude stay
    /// text until Validate parses them.
    /// </summary>
    public class Identification
    {
        /// <summary>
        /// One static logger serves every instance; it receives the exceptions that Load, Save and
        /// LoadPDFSection catch instead of rethrowing.
        /// </summary>
        private static Logger logger = LogManager.GetLogger("Model.Identification");

        #region Properties
        /// <summary>
        /// Gets or sets the prefix.
        /// </summary>
        /// <value>
        /// The prefix.
        /// </value>
        public string Prefix { get; set; }

        /// <summary>
        /// Gets or sets the model.
        /// </summary>
        public string Model { get; set; }

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public string Identifier { get; set; }

        /// <summary>
        /// Gets or sets the location.
        /// </summary>
        /// <value>
        /// The location.
        /// </value>
        public string Location { get; set; }

        /// <summary>
        /// Gets or sets the owner.
        /// </summary>
        /// <value>
        /// The owner.
        /// </value>
        public string Owner { get; set; }

        /// <summary>
        /// Gets or sets the vendor.
        /// </summary>
        /// <value>
        /// The vendor.
        /// </value>
        public string Vendor { get; set; }

        /// <summary>
        /// Gets or sets the hardware version.
        /// </summary>
        /// <value>
        /// The hardware version.
        /// </value>
        public string HardwareVersion { get; set; }

        /// <summary>
        /// Gets or sets the firmware version.
        /// </summary>
        /// <value>
        /// The firmware version.
        /// </value>
        public string FirmwareVersion { get; set; }

        /// <summary>
        /// Gets or sets the serial number.
        /// </summary>
        /// <value>
        /// The serial number.
        /// </value>
        public string SerialNumber { get; set; }

        /// <summary>
        /// Gets or sets the eletric power system.
        /// </summary>
        /// <value>
        /// The eletric power system.
        /// </value>
        public string EletricPowerSystem { get; set; }

        /// <summary>
        /// Gets or sets the primary operator.
        /// </summary>
        /// <value>
        /// The primary operator.
        /// </value>
        public string PrimaryOperator { get; set; }

        /// <summary>
        /// Gets or sets the secondary operator.
        /// </summary>
        /// <value>
        /// The secondary operator.
        /// </value>
        public string SecondaryOperator { get; set; }

        /// <summary>
        /// Gets or sets the latitude.
        /// </summary>
        /// <value>
        /// The latitude.
        /// </value>
        public string Latitude { get; set; }

        /// <summary>
        /// Gets or sets the longitude.
        /// </summary>
        /// <value>
        /// The longitude.
        /// </value>
        public string Longitude { get; set; }

        /// <summary>
        /// Gets or sets the altitude.
        /// </summary>
        /// <value>
        /// The altitude.
        /// </value>
        public string Altitude { get; set; }

        /// <summary>
        /// Gets or sets the master resource identifier.
        /// </summary>
        /// <value>
        /// The master resource identifier.
        /// </value>
        public string MasterResourceId { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// When no configuration is active, Load returns at once and every property stays null, so
        /// a new instance created before a configuration is opened holds no data.
        /// </summary>
        public Identification()
        {
            // Load can be called again later to discard edits and re-read the current
            // configuration values.
            Load();
        }

        #endregion

        /// <summary>
        /// Loads this parameter's data from the active configuration.
        /// </summary>
        public void Load()
        {
            // Any failure in the lookups below is logged and swallowed. Properties assigned before
            // the failing line keep their new values, and the ones after it keep whatever they
            // held before.
            try
            {
                if (Parameters.ActiveConfiguration == null)
                {
                    return;
                }

                // The class match is made on the upper-cased lnClass, so "lphd" and "LPHD" both
                // select the node, and only the first match is used.
                tLN tPhysicalDevice = Parameters.ActiveConfiguration.GetLDevice("BSE").LN.FirstOrDefault(o => o.lnClass.ToUpper() == "LPHD");

                // Only the first DOI named "PhyNam" is used. When there is none, indexing the
                // empty list throws and the catch below logs it.
                tDOI pDOI = tPhysicalDevice.DOI.Where(o => o.name == "PhyNam").ToList()[0];

                // The LN prefix is held in Prefix alongside the nameplate fields, and Save writes
                // it back to the same node.
                Prefix = tPhysicalDevice.prefix;
                // Each value is the first Val of the first DAI with the given name. swRev maps to
                // FirmwareVersion and hwRev maps to HardwareVersion, and Save uses the same
                // pairing.
                Vendor = pDOI.DAI.Where(o => o.name == "vendor").ToList()[0].Val[0].Value;
                FirmwareVersion = pDOI.DAI.Where(o => o.name == "swRev").ToList()[0].Val[0].Value;
                HardwareVersion = pDOI.DAI.Where(o => o.name == "hwRev").ToList()[0].Val[0].Value;
                SerialNumber = pDOI.DAI.Where(o => o.name == "serNum").ToList()[0].Val[0].Value;
                Model = pDOI.DAI.Where(o => o.name == "model").ToList()[0].Val[0].Value;
                Location = pDOI.DAI.Where(o => o.name == "location").ToList()[0].Val[0].Value;
                // The "name" DAI fills Identifier, which Save also uses as the IED name across the
                // whole SCL.
                Identifier = pDOI.DAI.Where(o => o.name == "name").ToList()[0].Val[0].Value;
                Owner = pDOI.DAI.Where(o => o.name == "owner").ToList()[0].Val[0].Value;
                EletricPowerSystem = pDOI.DAI.Where(o => o.name == "ePSName").ToList()[0].Val[0].Value;
                PrimaryOperator = pDOI.DAI.Where(o => o.name == "primeOper").ToList()[0].Val[0].Value;
                SecondaryOperator = pDOI.DAI.Where(o => o.name == "secondOper").ToList()[0].Val[0].Value;
                Latitude = pDOI.DAI.Where(o => o.name == "latitude").ToList()[0].Val[0].Value;
                Longitude = pDOI.DAI.Where(o => o.name == "longitude").ToList()[0].Val[0].Value;
                Altitude = pDOI.DAI.Where(o => o.name == "altitude").ToList()[0].Val[0].Value;
                MasterResourceId = pDOI.DAI.Where(o => o.name == "mRID").ToList()[0].Val[0].Value;               

            }
            catch (Exception ex)
            {
                // The error is only logged, so callers cannot tell a partly loaded object from a
                // fully loaded one.
                logger.ErrorException("Error loading identification parameter.", ex);
            }
        }

        /// <summary>
        /// Saves this parameter.
        /// </summary>
        public void Save()
        {
            // Save looks up the same LPHD node and PhyNam DOI as Load, so both must find the same
            // structure for round-tripping to work.
            try
            {
                tLN tPhysicalDevice = Parameters.ActiveConfiguration.GetLDevice("BSE").LN.FirstOrDefault(o => o.lnClass.ToUpper() == "LPHD");

                tDOI pDOI = tPhysicalDevice.DOI.Where(o => o.name == "PhyNam").ToList()[0];

                tPhysicalDevice.prefix = Prefix;
                pDOI.DAI.Where(o => o.name == "vendor").ToList()[0].Val[0].Value = Vendor;
                pDOI.DAI.Where(o => o.name == "hwRev").ToList()[0].Val[0].Value = HardwareVersion;
                pDOI.DAI.Where(o => o.name == "swRev").ToList()[0].Val[0].Value = FirmwareVersion;
                pDOI.DAI.Where(o => o.name == "serNum").ToList()[0].Val[0].Value = SerialNumber;
                pDOI.DAI.Where(o => o.name == "model").ToList()[0].Val[0].Value = Model;
                pDOI.DAI.Where(o => o.name == "location").ToList()[0].Val[0].Value = Location;
                // The current name is read before it is overwritten so the comparison further down
                // can detect a rename. Moving this after the next line would hide every rename
                // from the DNP3 configuration.
                string oldIedName = pDOI.DAI.Where(o => o.name == "name").ToList()[0].Val[0].Value;
                pDOI.DAI.Where(o => o.name == "name").ToList()[0].Val[0].Value = Identifier;
                pDOI.DAI.Where(o => o.name == "owner").ToList()[0].Val[0].Value = Owner;
                pDOI.DAI.Where(o => o.name == "ePSName").ToList()[0].Val[0].Value = EletricPowerSystem;
                pDOI.DAI.Where(o => o.name == "primeOper").ToList()[0].Val[0].Value = PrimaryOperator;
                pDOI.DAI.Where(o => o.name == "secondOper").ToList()[0].Val[0].Value = SecondaryOperator;
                pDOI.DAI.Where(o => o.name == "latitude").ToList()[0].Val[0].Value = Latitude;
                pDOI.DAI.Where(o => o.name == "longitude").ToList()[0].Val[0].Value = Longitude;
                pDOI.DAI.Where(o => o.name == "altitude").ToList()[0].Val[0].Value = Altitude;
                pDOI.DAI.Where(o => o.name == "mRID").ToList()[0].Val[0].Value = MasterResourceId;
                ((tIED)Parameters.ActiveConfiguration.SCLObject.Devices[0]).name = Identifier;

                // After the first device in the SCL has taken Identifier as its name, each
                // ConnectedAP in every subnetwork is given the same iedName. This keeps the
                // communication section pointing at the renamed IED.
                foreach (tSubNetwork communication in Parameters.ActiveConfiguration.SCLObject.Configuration.Communication.SubNetwork)
                {
                    foreach (var connAP in communication.ConnectedAP)
                    {
                        connAP.iedName = Identifier;
                    }
                }

                // The DNP3 update runs only on an actual change. For example, saving with
                // Identifier still equal to the stored name skips it.
                if (oldIedName != Identifier)
                {
                    Parameters.ActiveDNP3Config.UpdateIEDName(oldIedName, Identifier);
                }

                // This line is reached only when no step above threw. A failure part way leaves
                // the earlier writes in the model and this flag unchanged.
                Parameters.MustSave = true;
            }
            catch (Exception ex)
            {
                // As in Load, the exception is logged and not rethrown, so callers get no signal
                // that the save was incomplete.
                logger.ErrorException("Error saving identification parameter.", ex);
            }
        }


        /// <summary>
        /// Validates this instance. This method throws an exception
        /// if any error is found in this object.
        /// </summary>
        public void Validate()
        {
            // The checks run in a fixed order and the first failure throws, so one call reports at
            // most one bad field. Callers read it from Data["ParameterName"].
            if (string.IsNullOrEmpty(Identifier))
            {
                throw new Exception(Util.Properties.Resources.Invalid_Parameter)
                {
                    Data =
                    {
                        {"ParameterName", "Identifier"}
                    }
                };
            }

            if (string.IsNullOrEmpty(Location))
            {
                throw new Exception(Util.Properties.Resources.Invalid_Parameter)
                {
                    Data =
                    {
                        {"ParameterName", "Location"}
                    }
                };
            }

            if (string.IsNullOrEmpty(Owner))
            {
                throw new Exception(Util.Properties.Resources.Invalid_Parameter)
                {
                    Data =
                    {
                        {"ParameterName", "Owner"}
                    }
                };
            }

            // decimal.TryParse without a culture argument uses the current culture, so whether
            // "23.5" or "23,5" parses depends on the user's settings. A null or non-numeric string
            // fails the parse and throws.
            decimal value;
            // Only -90 to 90 is accepted; for example "-23.5" and "23.5" pass.
            if (!decimal.TryParse(Latitude, out value) || value < -90m || value > 90m)
            {
                throw new Exception(Util.Properties.Resources.Invalid_Parameter)
                {
                    Data =
                    {
                        {"ParameterName", "Latitude"}
                    }
                };
            }

            value = 0;
            // Only -180 to 180 is accepted, with negative values allowed the same way as latitude.
            if (!decimal.TryParse(Longitude, out value) || value < -180m || value > 180m)
            {
                throw new Exception(Util.Properties.Resources.Invalid_Parameter)
                {
                    Data =
                    {
                        {"ParameterName", "Longitude"}
                    }
                };
            }

            value = 0;
            // Both bounds are inclusive: "0" and "10000" pass, while "-1" and "10000.1" throw for
            // Altitude.
            if (!decimal.TryParse(Altitude, out value) || value < 0m || value > 10000.0m)
            {
                throw new Exception(Util.Properties.Resources.Invalid_Parameter)
                {
                    Data =
                    {
                        {"ParameterName", "Altitude"}
                    }
                };
            }
        }

        /// <summary>
        /// The report section is built only from the in-memory properties, so unsaved edits appear
        /// in the report while the SCL is left alone.
        /// </summary>
        public PDFSection LoadPDFSection()
        {
            // These objects are created outside the try block so that a section is still returned
            // even if filling it fails.
            PDFSection section = new PDFSection();
            Dictionary<string, string> physicalDevice = new Dictionary<string, string>();
            PDFFields fields = new PDFFields();
            try
            {
                section.Subtitle = Util.Properties.Resources.Physical_Device_LPHD;
                // Fields receives one PDFFields entry holding every label/value pair as a single
                // dictionary.
                section.Fields = new List<PDFFields>();

                physicalDevice.Add(Util.Properties.Resources.Model, (Model != null ? Model : ""));
                physicalDevice.Add(Util.Properties.Resources.Vendor, (Vendor != null ? Vendor : ""));
                physicalDevice.Add(Util.Properties.Resources.Hardware_Version, (HardwareVersion != null ? HardwareVersion : ""));
                physicalDevice.Add(Util.Properties.Resources.Firmware_Version, (FirmwareVersion != null ? FirmwareVersion : ""));
                physicalDevice.Add(Util.Properties.Resources.Serial_Number, (SerialNumber != null ? SerialNumber : ""));
                // This label comes from a different resource class than the others, but it shares
                // the same dictionary and so the same uniqueness rule.
                physicalDevice.Add(Components.LanguageResources.Properties.Resources.IED_Name, (Identifier != null ? Identifier : ""));
                physicalDevice.Add(Util.Properties.Resources.Location, (Location != null ? Location : ""));
                physicalDevice.Add(Util.Properties.Resources.Owner, (Owner != null ? Owner : ""));
                physicalDevice.Add(Util.Properties.Resources.LphdPrefix, (Prefix != null ? Prefix : ""));
                physicalDevice.Add(Util.Properties.Resources.Electric_Power_System, (EletricPowerSystem != null ? EletricPowerSystem : ""));
                physicalDevice.Add(Util.Properties.Resources.Primary_Operator, (PrimaryOperator != null ? PrimaryOperator : ""));
                physicalDevice.Add(Util.Properties.Resources.Secondary_Operator, (SecondaryOperator != null ? SecondaryOperator : ""));
                physicalDevice.Add(Util.Properties.Resources.Master_Resource_Id, (MasterResourceId != null ? MasterResourceId : ""));
                // Units are added only to non-null values: Latitude "23.5" shows as "23.5°" and
                // Altitude "120" as "120m", while null gives an empty cell without a unit.
                physicalDevice.Add(Util.Properties.Resources.Latitude, (Latitude != null ? Latitude + "°" : ""));
                physicalDevice.Add(Util.Properties.Resources.Longitude, (Longitude != null ? Longitude + "°" : ""));
                physicalDevice.Add(Util.Properties.Resources.Altitude, (Altitude != null ? Altitude  + "m" : ""));
                fields.TextFields = physicalDevice;
                section.Fields.Add(fields);
            }
            catch (Exception ex)
            {
                logger.ErrorException("Error loading the identification's section to the configuration report.", ex);
            }
            // The section is returned whether or not an exception occurred, with only its subtitle
            // set if the failure came early.
            return section;
        }
    }
}
