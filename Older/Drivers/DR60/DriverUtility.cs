/*
 * Finds driver plugins by loading every top-level DLL in a folder and creating each exported
 * concrete type that implements IDriver, then caches that list so drivers can be looked up by
 * configuration version. UpdateNewConfiguration copies hardware and firmware revisions, and
 * optionally the IED name from an opened configuration, into a configuration built from a driver
 * template. GetBoardModel uses GetBoardPosition to turn a slot letter into a character offset,
 * then reads two characters of a board code at that offset. DR60Driver_2_1 gives the abstract
 * driver its version 2.1 template texts and can rewrite ExtRef internal addresses to carry a
 * subnetwork token.
 */
using Drivers.Properties;
using DR60Configurator.Util;
using IEC61850.SCL;
using NLog;
using OpenSCL;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Device = DR60Configurator.Util.Device;

namespace Drivers.DR60
{
    public class DriverUtility
    {
        #region Attributes

        private static Logger logger = LogManager.GetLogger("Drivers.DriverUtility");
        /// <summary>
        /// Stays null until the first LoadDriver call fills it and is never refreshed, so DLLs
        /// added to the folder afterwards are not seen.
        /// </summary>
        private static List<IDriver> availableDrivers;

        #endregion Attributes

        #region Public methods

        /// <summary>
        /// Returns an empty list when the folder does not exist; a file that fails to load or a
        /// type that fails to construct is logged and skipped, so one bad plugin does not stop the
        /// rest.
        /// </summary>
        public static List<IDriver> ListDR60Drivers(string path)
        {
            List<IDriver> drivers = new List<IDriver>();

            if (Directory.Exists(path))
            {
                string[] files = Directory.GetFiles(path, "*.dll", SearchOption.TopDirectoryOnly);

                List<Type> instaceTypes = null;
                Assembly assembly = null;
                foreach (string file in files)
                {
                    try
                    {
                        assembly = Assembly.LoadFrom(file);

                        // Takes every exported concrete class implementing IDriver, matched by
                        // interface name, so all drivers in a file are loaded.
                        instaceTypes = assembly.GetExportedTypes().Where(x => x.IsClass && !x.IsAbstract && x.GetInterface(typeof(IDriver).Name) != null).ToList();
                    }
                    catch (Exception ex)
                    {
                        logger.ErrorException("Error loading assembly " + file, ex);
                        continue;
                    }

                    if (assembly != null && instaceTypes != null)
                    {
                        foreach (Type instaceType in instaceTypes)
                        {
                            try
                            {
                                // The instance is created by full type name from the same assembly
                                // the type came from; a constructor that throws lands in the catch
                                // below.
                                IDriver driver = (IDriver)assembly.CreateInstance(instaceType.FullName);
                                drivers.Add(driver);
                            }
                            catch (Exception ex)
                            {
                                logger.ErrorException("Error loading driver " + instaceType.FullName, ex);
                            }
                        }
                    }
                }
            }

            return drivers;
        }

        /// <summary>
        /// Returns null when no driver has a matching ConfigVersion; if several match, the first in
        /// folder enumeration order wins.
        /// </summary>
        public static IDriver LoadDriver(decimal? configVersion)
        {
            if (availableDrivers == null)
                availableDrivers = ListDR60Drivers(Constants.DRIVERS_PATH);

            return availableDrivers.FirstOrDefault(t => t.ConfigVersion == configVersion);
        }

        public static string RemoveCaracters(string value)
        {
            // Strips newlines and tabs anywhere in the string, then trims the ends, so "\tAB\nC "
            // becomes "ABC"; carriage returns inside the text are kept.
            return value.Replace("\n", string.Empty).Replace("\t", string.Empty).Trim();
        }

        /// <summary>
        /// Updates the new configuration (from the template) with the old configuration.
        /// </summary>
        /// <param name="oldConfig">Configuration file opened by the user.</param>
        /// <param name="newConfig">Default configuration file (from the selected driver).</param>
        /// <returns>True if the new configuration was updated, false otherwise.</returns>
        public static bool UpdateNewConfiguration(OpenSCL.Object oldConfig, OpenSCL.Object newConfig, string hwVersion, string fwVersion)
        {
            bool result = false;

            try
            {
                // Finds the PhyNam DOI of the LPHD node in the LDevice whose inst is "BSE"
                // (case-insensitive), inside the first IED and access point; any missing element
                // throws and the method returns false.
                tDOI doi = ((tAnyLN)newConfig.Devices[0].AccessPoint[0].Server.LDevice.FirstOrDefault(o => o.inst.ToUpper() == "BSE".ToUpper()).LN.FirstOrDefault(o => o.lnClass.ToUpper() == "LPHD")).DOI.Where(o => o.name == "PhyNam").ToList()[0];
                doi.DAI.Where(o => o.name == "hwRev").ToList()[0].Val[0].Value = hwVersion;
                doi.DAI.Where(o => o.name == "swRev").ToList()[0].Val[0].Value = fwVersion;

                #region Update IED name
                // Without an old configuration only the revisions change and the template's IED
                // name stays.
                if (oldConfig != null)
                {
                    // The old IED name is written to the device, to every ConnectedAP in every
                    // subnetwork and to PhyNam.name, so the communication section keeps pointing
                    // at the renamed IED.
                    string iedName = newConfig.Devices[0].name = oldConfig.Devices[0].name;

                    foreach (tSubNetwork subnet in newConfig.Configuration.Communication.SubNetwork)
                    {
                        foreach (tConnectedAP connectedAP in subnet.ConnectedAP)
                        {
                            connectedAP.iedName = iedName;
                        }
                    }

                    doi.DAI.Where(o => o.name == "name").ToList()[0].Val[0].Value = iedName;
                }
                #endregion

                // Changes made before an exception are not undone when false is returned.
                result = true;
            }
            catch (Exception ex)
            {
                logger.ErrorException("Error saving identification parameter in new configuration.", ex);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Retorna a posição da placa de acordo com o ICD
        /// </summary>
        /// <param name="slot">Parte inicial do IED Name, exemplo: C1_PROT</param>
        /// <returns></returns>
        public static int GetBoardPosition(string slot)
        {
            // Slot letters C to H map to offsets 6 to 16, two characters apart; any other letter
            // gives 0, which GetBoardModel treats as "no board".
            switch (slot)
            {
                case "C": return 6;
                case "D": return 8;
                case "E": return 10;
                case "F": return 12;
                case "G": return 14;
                case "H": return 16;
                default: return 0;
            }
        }

        public static decimal GetSecondaryNominalCurrentValue(String boardModel)
        {
            // The comparison is case-sensitive; any model other than exactly "P5" or "ME" gives
            // 1.0.
            return ((boardModel == "P5") || (boardModel == "ME")) ? 5.0M : 1.0M;
        }

        /// <summary>
        /// Retorna o modelo da placa de acordo com o Board_Code do ICD
        /// </summary>
        /// <param name="model">Exemplo: 00002050310100</param>
        /// <param name="prefix">Parte inicial do IED Name, exemplo: C1_PROT</param>
        /// <returns></returns>
        public static string GetBoardModel(string model, string prefix)
        {
            // Only the first character of the prefix counts: "C1_PROT" gives "C", which is offset
            // 6.
            int slot = GetBoardPosition(prefix.Substring(0, 1));

            if (slot <= 0)
                return string.Empty;

            // With "00002050310100" and offset 6 this returns "50"; offset 8 returns "31".
            return model.Substring(slot, 2);
        }

        /// <summary>
        /// Retorna o modelo da placa de acordo com o Board_Code do ICD
        /// </summary>
        /// <param name="model">Exemplo: 00002050310100</param>
        /// <param name="slot">Posição da placa no Board_Code</param>
        /// <returns></returns>
        public static string GetBoardModel(string model, int slot)
        {
            // Same extraction with the offset given directly; zero or negative offsets give an
            // empty string.
            if (slot <= 0)
                return string.Empty;

            return model.Substring(slot, 2);
        }

        #endregion Public methods
    }

    #region DR60 2.1 driver
    /// <summary>
    /// The attribute registers this class for the DR60 device type at configuration version 2.1.
    /// </summary>
    [DriverInfo(Device.Type.DR60, 2.1)]
    public class DR60Driver_2_1 : AbstractDR60Driver
    {
        public override bool SupportSubNetworkName { get { return true; } }

        #region Private methods

        /// <summary>
        /// Inserts "W01" after the first colon-separated segment of each ExtRef intAddr in LN0's
        /// inputs: "A:B:C" becomes "A;W01:B:C", and "A" becomes "A;W01:". With no inputs nothing
        /// changes and true is returned.
        /// </summary>
        private bool UpdateExtRef(OpenSCL.Object oldConfig, tLDevice device)
        {
            try
            {
                tInputs inputs = ((tAnyLN)device.LN0).Inputs;
                List<tExtRef> extRefs = inputs == null ? new List<tExtRef>() : inputs.ExtRef.ToList();

                foreach (var extRef in extRefs)
                {
                    string[] values = extRef.intAddr.Split(':');
                    extRef.intAddr = string.Format("{0};{1}:{2}", values[0], "W01", string.Join(":", values.ToList().GetRange(1, values.Count() - 1)));
                }
            }
            catch (Exception ex)
            {
                Logger.ErrorException(string.Format("Error updating new configuration, adding subNetwork name in the intAddr attribute on ExtRef node [{0}].", ex.Message), ex);
                return false;
            }

            return true;
        }

        #endregion Private methods

        #region Driver template

        /// <summary>
        /// Both template texts are read from the project's resource strings.
        /// </summary>
        protected override string BasicTemplateText { get { return Templates.DR60_2_1_basic; } }

        protected override string DataTypeTemplateText { get { return Templates.DR60_2_1_datatype; } }

        #endregion Driver template
    }
    #endregion DR60 2.1 driver
}
