/*
 * Finds, caches and picks drivers, and holds static helpers for editing configurations and reading
 * board data from a model string. ListDR60Drivers loads each DLL in a folder and creates every
 * concrete IDriver class in it, logging and skipping failures. LoadDriver fills the static cache
 * from DRIVERS_PATH on its first call and picks a driver by config version. UpdateNewConfiguration
 * writes revisions and carries the IED name into a new configuration. The board helpers map a slot
 * letter to a character offset and read a two-character board code there.
 */
using NLog;
using OpenSCL;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DR60Configurator.Util;
using Object = OpenSCL.Object;

namespace DR60DriverBase
{
    public class DriverUtility
    {
        private static Logger logger = LogManager.GetLogger("DR60DriverBase.DriverUtility");

        /// <summary>
        /// Filled once by LoadDriver and never rebuilt, so DLLs added to the folder later are not
        /// seen until the process restarts.
        /// </summary>
        private static List<IDriver> availableDrivers;

        /// <summary>
        /// Lista todos os drivers presentes no diretório especificado.
        /// </summary>
        /// <param name="path">Caminho do diretório onde estão os drivers</param>
        /// <returns>Lista com os drivers disponíveis</returns>
        public static List<IDriver> ListDR60Drivers(string path)
        {
            List<IDriver> driversList = new List<IDriver>();

            // A missing folder gives an empty list, not an exception.
            if (Directory.Exists(path))
            {
                var driverPaths = Directory.GetFiles(path, "*.dll", SearchOption.TopDirectoryOnly);
                List<Type> implementationsTypes = null;
                Assembly assembly = null;
                foreach (var driverPath in driverPaths)
                {
                    try
                    {
                        assembly = Assembly.LoadFrom(driverPath);
                        // Every exported concrete class implementing IDriver is taken per assembly;
                        // the match is by interface name, not by type identity.
                        implementationsTypes = assembly.GetExportedTypes().Where(x => x.IsClass && !x.IsAbstract && x.GetInterface(typeof(IDriver).Name) != null).ToList();
                    }
                    catch (Exception exception)
                    {
                        // A DLL that fails to load or list its types is skipped; the rest of the
                        // folder is still scanned.
                        logger.ErrorException("Error loading assembly " + driverPath, exception);
                        continue;
                    }

                    if (assembly != null && implementationsTypes != null)
                    {
                        foreach (Type implementationsType in implementationsTypes)
                        {
                            try
                            {
                                // Each instance runs its driver constructor, which writes and
                                // parses template files, so listing drivers has file side effects
                                // in the temp folder.
                                IDriver driver = (IDriver)assembly.CreateInstance(implementationsType.FullName);
                                driversList.Add(driver);
                            }
                            catch (Exception exception)
                            {
                                // A type whose constructor throws is logged and left out; other
                                // types in the same assembly are still added.
                                logger.ErrorException("Error loading driver " + implementationsType.FullName, exception);
                            }
                        }
                    }
                }
            }

            return driversList;
        }

        public static IDriver LoadDriver(decimal? configVersion)
        {
            if (availableDrivers == null)
            {
                availableDrivers = ListDR60Drivers(Constants.DRIVERS_PATH);
            }

            // Returns the first driver whose template config version equals the given one, or null
            // if none match; a null argument never equals a decimal, so it gives null.
            return availableDrivers.FirstOrDefault(t => t.ConfigVersion == configVersion);
        }

        public static string RemoveCaracters(string value)
        {
            // Removes every newline and tab, then trims the ends: "a\n\tb " becomes "ab"; a
            // carriage return inside the text is kept.
            return value.Replace("\n", string.Empty).Replace("\t", string.Empty).Trim();
        }

        public static bool UpdateNewConfiguration(Object oldConfig, Object newConfig, string hwVersion, string fwVersion)
        {
            try
            {
                // Atualiza versão do firmware e hardware
                var phyNameDOI = (newConfig.Devices[0].AccessPoint[0].Server.LDevice.FirstOrDefault(o => o.inst.ToUpper() == "BSE".ToUpper()).LN.Where(o => o.lnClass.ToUpper() == "LPHD").FirstOrDefault()).DOI.Where(o => o.name == "PhyNam").ToList()[0];
                (phyNameDOI.DAI.Where(o => o.name == "hwRev").ToList()[0]).Val[0].Value = hwVersion;
                (phyNameDOI.DAI.Where(o => o.name == "swRev").ToList()[0]).Val[0].Value = fwVersion;

                // Verificar se existe alguma configuração(equipamento) cadastrada..
                if (oldConfig != null)
                {
                    // mantem as informações de IED name da configuração atual
                    string value = oldConfig.Devices[0].name;
                    // The old IED name is copied into the device, every ConnectedAP of every
                    // SubNetwork, and the PhyNam name attribute, so all three agree.
                    newConfig.Devices[0].name = value;
                    newConfig.Configuration.Communication.SubNetwork.ToList().ForEach(subnetwork => subnetwork.ConnectedAP.ToList().ForEach(connectedAp => connectedAp.iedName = value));

                    // mantem as informações de name da configuração atual
                    (phyNameDOI.DAI.Where(o => o.name == "name").ToList()[0]).Val[0].Value = value;
                }
            }
            catch (Exception exception)
            {
                // Any failure, such as a missing BSE device, PhyNam or attribute, is logged and
                // returns false; writes already made stay in newConfig.
                logger.ErrorException("Error saving identification parameter in new configuration.", exception);
                return false;
            }

            return true;
        }

        public static int GetBoardPosition(string slot)
        {
            // Slots C to H map to even offsets 6 to 16, two apart; any other letter, lower case
            // included, gives 0.
            switch (slot)
            {
                case "C":
                    return 6;
                case "D":
                    return 8;
                case "E":
                    return 10;
                case "F":
                    return 12;
                case "G":
                    return 14;
                case "H":
                    return 16;
                default:
                    return 0;
            }
        }

        public static decimal GetSecondaryNominalCurrentValue(string boardModel)
        {
            // Only board codes "P5" and "ME" (case-sensitive) give 5; every other code, empty
            // included, gives 1.
            if (boardModel == "P5" || boardModel == "ME")
            {
                return 5;
            }
            else
            {
                return 1;
            }
        }

        public static string GetBoardModel(string model, string prefix)
        {
            // Only the prefix's first letter is used: "D1" gives offset 8, so the board code is
            // model characters 8 and 9; an empty prefix throws.
            int position = GetBoardPosition(prefix.Substring(0, 1));
            if (position > 0)
            {
                // A model shorter than position plus 2 throws ArgumentOutOfRangeException.
                return model.Substring(position, 2);
            }

            return string.Empty;
        }

        public static string GetBoardModel(string model, int slot)
        {
            // Here slot is the character offset itself; 0 or a negative value gives an empty
            // string.
            if (slot > 0)
            {
                return model.Substring(slot, 2);
            }
            return string.Empty;
        }
    }
}
