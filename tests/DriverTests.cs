/*
 * Exercises the versioned device drivers. Each driver builds an SCL template from a part number,
 * which is then opened as the active configuration together with its structured text, external
 * reference and DNP3 companion files. The tests check what the part number puts into the template:
 * inputs, transformer and statistics nodes, recording functions, plug type and the triggering
 * matrix. They also check that the embedded schema accepts the result and refuses a damaged copy,
 * and that a configuration migrated by a newer driver gains each version's additions. Binary input
 * settings must survive a save and reload under 2.0 and 2.5. All tests share the static Parameters
 * state.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Components.Base.Objects;
using Components.DNP3.Model;
using Components.GOOSE.Model;
using Components.IEC61850.Util;
using DR60Configurator.Model;
using DR60DriverBase;
using Drivers;
using IEC61850.SCL;
using Xunit;
using Constants = DR60Configurator.Util.Constants;

namespace Tests
{
    /// <summary>
    /// This collection runs its tests one at a time; these tests rewrite the static Parameters and
    /// the default ICD file, so tests running together would read each other's configuration.
    /// </summary>
    [Collection("ui services")]
    public class DriverTests
    {
        // 'E' keeps the RJ45 ports; boards B2 (6 inputs, 8 outputs), B1 (16 inputs), P1 (analog),
        // DC (transducers), XX (empty), P5 (analog); "08": no PMU, recording key 8 (trend only)
        internal const string PartNumber = "DR601EB2B1P1DCXXP5081020A";

        /// <summary>
        /// A new configuration as the program makes it: the driver of the version generates the
        /// template for the part number, which is then opened
        /// </summary>
        internal static Configuration NewConfiguration(decimal version)
        {
            // Every version the theory passes, 2.0 to 2.5, has a driver; GenerateTemplate writes
            // the template to the default ICD path and returns true on success.
            IDriver driver = DriverConstructor.Create(version);
            Assert.True(driver.GenerateTemplate(Constants.DEFAULT_ICD_FILE, PartNumber, Statistics.CreateTGSNStatisticsLogicalNodes));
            Parameters.ActiveDriver = driver;
            Parameters.SelectedPartNumber = PartNumber;
            Parameters.ConfigVersion = version;
            // Default and active configurations are two objects read from the same template file.
            Parameters.DefaultConfiguration = new Configuration(Constants.DEFAULT_ICD_FILE);
            Parameters.ActiveConfiguration = new Configuration(Constants.DEFAULT_ICD_FILE);
            // the companion files MainWindowViewModel.Open loads with it (none yet)
            Parameters.ActiveStructuredTextConfiguration = new StructuredTextConfiguration(DR60Configurator.Extra.Utility.GetSTFileName(Constants.DEFAULT_ICD_FILE));
            Parameters.ActiveExternalReferences = new ExternalReference(DR60Configurator.Extra.Utility.GetExtRefFileName(Constants.DEFAULT_ICD_FILE));
            Parameters.ActiveDNP3Config = new DNP3Configuration(Components.DNP3.Util.Utilities.GetDNP3FileName(Constants.DEFAULT_ICD_FILE));
            return Parameters.ActiveConfiguration;
        }

        /// <summary>
        /// Returns the inst of each LN of the given class in document order, which the assertions
        /// compare as comma-joined lists.
        /// </summary>
        private static string[] Instances(tLDevice device, string lnClass)
        {
            return device.LN.Where(o => o.lnClass == lnClass).Select(o => o.inst).ToArray();
        }

        /// <summary>
        /// Expands pairs of inclusive bounds into prefixed names joined by commas: Range("Ind", 1,
        /// 6, 17, 32) gives Ind1 to Ind6 then Ind17 to Ind32, 22 names. Bounds are read two at a
        /// time, so an odd count indexes past the end of the array and throws.
        /// </summary>
        private static string Range(string prefix, params int[] bounds)
        {
            var names = new List<string>();
            for (int i = 0; i < bounds.Length; i += 2)
            {
                // The count is upper minus lower plus one so both ends are included: bounds 13 and
                // 16 give 13, 14, 15, 16.
                names.AddRange(Enumerable.Range(bounds[i], bounds[i + 1] - bounds[i] + 1).Select(n => prefix + n));
            }
            return string.Join(",", names);
        }

        [Theory]
        [InlineData("2.0")]
        [InlineData("2.1")]
        [InlineData("2.2")]
        [InlineData("2.3")]
        [InlineData("2.4")]
        [InlineData("2.5")]
        public void NewConfigurationHoldsWhatThePartNumberSelectsAndPassesTheSchema(string versionText)
        {
            // Versions arrive as strings because decimal cannot be an attribute argument;
            // invariant culture keeps the dot as the decimal separator on any machine.
            decimal version = decimal.Parse(versionText, System.Globalization.CultureInfo.InvariantCulture);
            Configuration config = NewConfiguration(version);
            IDriver driver = Parameters.ActiveDriver;

            Assert.Equal(version, driver.ConfigVersion);
            Assert.Equal(version, config.ConfigVersion);
            Assert.Equal(PartNumber, config.Model);
            Assert.Equal("A", driver.HardwareVersion);
            // 22 binary inputs are the 6 of board B2 plus the 16 of B1. The 16 analog inputs are
            // the eight current and eight voltage channels checked below. The 8 transducer inputs
            // come from the DC board.
            Assert.Equal(new[] { 22, 16, 8 }, new[] { driver.Hardware.BinaryInputs, driver.Hardware.AnalogInputs, driver.Hardware.TransducerInputs });

            tLDevice dig = config.GetLDevice("DIG");
            // The digital GGIO holds Ind1 to Ind6 and Ind17 to Ind32, 22 objects matching the
            // binary input count; Ind7 to Ind16 are absent.
            Assert.Equal(Range("Ind", 1, 6, 17, 32), string.Join(",", dig.LN.Single(o => o.lnType == "GGIO_DIGITAL").DOI.Select(o => o.name)));
            tLNodeType outputs = config.SCLObject.Configuration.DataTypeTemplates.LNodeType.Single(o => o.id == "GGIO_OUTPUT");
            Assert.Equal(Range("Ind", 1, 8), string.Join(",", outputs.DO.Select(o => o.name)));

            tLDevice met = config.GetLDevice("MET");
            // Current and voltage transformers share instance numbers 1 to 4 and 13 to 16. The
            // driver names the same channels E1 to E4 and H1 to H4 for current, and E5 to E8 and
            // H5 to H8 for voltage.
            Assert.Equal(Range("", 1, 4, 13, 16), string.Join(",", Instances(met, "TCTR")));
            Assert.Equal(Range("", 1, 4, 13, 16), string.Join(",", Instances(met, "TVTR")));
            // Eight TGSN instances, numbered 9 to 16, one for each transducer input.
            Assert.Equal(Range("", 9, 16), string.Join(",", Instances(met, "TGSN")));
            Assert.Equal("E1,E2,E3,E4,H1,H2,H3,H4", string.Join(",", driver.CurrentInputs.Select(o => o.Prefix)));
            Assert.Equal("E5,E6,E7,E8,H5,H6,H7,H8", string.Join(",", driver.VoltageInputs.Select(o => o.Prefix)));

            // functions: no PMU, trend only, with the statistics of the 8 transducers
            Assert.Null(config.GetLDevice("PMU"));
            // REC keeps a single LN of type RDRE_SOE_TYPE, and TRE holds 24 TGSN instances.
            Assert.Equal(new[] { "RDRE_SOE_TYPE" }, config.GetLDevice("REC").LN.Select(o => o.lnType));
            Assert.Equal(24, Instances(config.GetLDevice("TRE"), "TGSN").Length);
            // The Plug parameter of every physical connection must read RJ45, as the 'E' in the
            // part number selects.
            Assert.All(config.SCLObject.Configuration.Communication.SubNetwork.SelectMany(o => o.ConnectedAP).SelectMany(o => o.PhysConn),
                physConn => Assert.Equal("RJ45", physConn.P.Single(p => p.type == "Plug").Value));

            // the triggering matrix joins inputs (rows) to outputs (columns) by their short addresses
            var matrix = LogicMatrix.Load();
            // Column and row names must carry the same numbers as the GGIO objects above: DIGOUT1
            // to DIGOUT8, and DIGIN1 to DIGIN6 then DIGIN17 to DIGIN32.
            Assert.Equal(Range("DIGOUT", 1, 8), string.Join(",", matrix.ColumnHeaders.Where(o => o.Function == "DIGOUT").Select(o => o.ItemName)));
            Assert.Equal(Range("DIGIN", 1, 6, 17, 32), string.Join(",", matrix.Rows.Select(o => o.RowHeader.ItemName).Where(o => o.StartsWith("DIGIN"))));

            // the check run before every send: the template is generated again, the file is
            // validated against the embedded schema
            string cid = SclTests.Write("driver/new.cid", File.ReadAllText(Constants.DEFAULT_ICD_FILE));
            Assert.True(driver.ValidateFile(cid, PartNumber, Statistics.CreateTGSNStatisticsLogicalNodes));
        }

        [Fact]
        public void UnknownVersionsHaveNoDriverAndFilesTheSchemaRefusesAreInvalid()
        {
            // There is no driver for 1.0, and a null version also yields null.
            Assert.Null(DriverConstructor.Create(1.0m));
            Assert.Null(DriverConstructor.Create((decimal?)null));

            IDriver driver = DriverConstructor.Create(2.5m);
            Assert.True(driver.GenerateTemplate(Constants.DEFAULT_ICD_FILE, PartNumber, Statistics.CreateTGSNStatisticsLogicalNodes));
            // Removing every lnType="TCTR_TYPE" attribute from the template is enough for
            // ValidateFile to return false.
            string cid = SclTests.Write("driver/invalid.cid", File.ReadAllText(Constants.DEFAULT_ICD_FILE).Replace(" lnType=\"TCTR_TYPE\"", ""));
            Assert.False(driver.ValidateFile(cid, PartNumber, Statistics.CreateTGSNStatisticsLogicalNodes));
            // a part number too short for the boards and functions gives no template
            Assert.False(driver.GenerateTemplate(Constants.DEFAULT_ICD_FILE, "DR601EB2B1", Statistics.CreateTGSNStatisticsLogicalNodes));
        }

        [Fact]
        public void OlderConfigurationIsMigratedToTheNewVersionAndStillPassesTheSchema()
        {
            // as FirmwareUpdateViewModel.UpdateConfiguration: the device's 2.0 configuration (24 V
            // inputs, a GOOSE subscription) and the template of the new version's driver
            NewConfiguration(2.0m);
            // The old file starts as a copy of the 2.0 template, then receives the edits below.
            string oldFile = SclTests.Write("driver/old.cid", File.ReadAllText(Constants.DEFAULT_ICD_FILE));
            var old = new Configuration(oldFile);
            tLN inputs = old.GetLDevice("DIG").LN.Single(o => o.lnType == "GGIO_DIGITAL");
            // Setting every levelSelect to true is how the 2.0 file records 24 V inputs; migration
            // later shows this as voltageLevelC "24".
            inputs.DOI.SelectMany(o => o.DAI).Where(o => o.name == "levelSelect").ToList().ForEach(o => o.Val[0].Value = "true");
            // The publisher's APPID and MAC address sit directly on gseControl here; after
            // migration they are found in a W01 subNetwork entry.
            var extRef = new ExternalReference(SclTests.Write("driver/old.extref",
                "<IEDs><IED name=\"PUB\"><gseControl srcCBName=\"gcb1\" GSEAPPID=\"0001\" GSEMACAddress=\"01-0C-CD-01-00-01\" GSEVLANID=\"000\" GSEVLANPRIORITY=\"4\" /></IED></IEDs>"));
            IDriver driver = DriverConstructor.Create(2.5m);
            // The 2.5 template is generated at the default ICD path and read into newConfig, which
            // supplies what the migration adds.
            driver.GenerateTemplate(Constants.DEFAULT_ICD_FILE, PartNumber, Statistics.CreateTGSNStatisticsLogicalNodes);
            var newConfig = new Configuration(Constants.DEFAULT_ICD_FILE);

            // Migration changes old and extRef in place: old receives the new version, the vendor,
            // hardware revision "B", software revision "2.5.1" and the additions of each version
            // in between, checked below from 2.3 back to 2.1.
            Assert.True(driver.SaveNewConfiguration(old.SCLObject, newConfig.SCLObject, "B", "2.5.1", extRef));

            Assert.Equal(2.5m, old.ConfigVersion);
            Assert.Equal(Constants.GE, old.Vendor);
            tDOI phyNam = old.GetLDevice("BSE").LN.Single(o => o.lnClass == "LPHD").DOI.Single(o => o.name == "PhyNam");
            Assert.Equal("B", phyNam.DAI.Single(o => o.name == "hwRev").Val[0].Value);
            Assert.Equal("2.5.1", phyNam.DAI.Single(o => o.name == "swRev").Val[0].Value);
            // 2.3: communication channels, ports and network redundancy
            Assert.Equal(new[] { "1", "2" }, Instances(old.GetLDevice("BSE"), "LCCH"));
            Assert.All(old.SCLObject.Configuration.Communication.SubNetwork.SelectMany(o => o.ConnectedAP).SelectMany(o => o.PhysConn),
                physConn => Assert.Single(physConn.P, p => p.type == "Port"));
            // The first IED gains a private section of type REASON_NETWORK_REDUNDANCY.
            Assert.Contains(old.SCLObject.Devices[0].Private, o => o.type == "REASON_NETWORK_REDUNDANCY");
            // 2.2: the inputs' level moves from levelSelect to the private section
            Assert.DoesNotContain(inputs.DOI.SelectMany(o => o.DAI), o => o.name == "levelSelect");
            var binaryInputs = old.SCLObject.Devices[0].Private.Single(o => o.type == "REASON_BINARY_INPUTS");
            // The 24 V level set through levelSelect reappears as voltageLevelC "24" on the single
            // element of the binary inputs private section.
            Assert.Equal("24", binaryInputs.Any.Single().Attributes["voltageLevelC"].Value);
            // 2.1: secondary voltage ratings and the subnetwork of subscribed GOOSE messages
            Assert.All(old.GetLDevice("MET").LN.Where(o => o.lnClass == "TVTR"), tvtr => Assert.Single(tvtr.DOI, o => o.name == "VSecRTG"));
            IED.gseControl gse = extRef.References.IED[0].gseControl[0];
            // Addressing moves into a subNetwork named W01 carrying APPID 0001, and GSEAPPID on
            // gseControl becomes null.
            Assert.Equal(new[] { "W01", "0001" }, new[] { gse.subNetwork.Single().name, gse.subNetwork[0].GSEAPPID });
            Assert.Null(gse.GSEAPPID);

            // the migrated configuration is then sent, which validates it first
            old.SaveFile(oldFile);
            // Validation uses old.Model, the part number the migrated file carries.
            Assert.True(driver.ValidateFile(oldFile, old.Model, Statistics.CreateTGSNStatisticsLogicalNodes));
        }

        [Theory]
        [InlineData("2.0")]
        [InlineData("2.5")]
        public void BinaryInputsSavedThroughTheDriverAreReadBack(string versionText)
        {
            // 2.0 keeps the level in each input's levelSelect, 2.2 and later in a private section
            decimal version = decimal.Parse(versionText, System.Globalization.CultureInfo.InvariantCulture);
            // Each run starts from a fresh template of its own version, which decides where the
            // level is stored.
            NewConfiguration(version);
            var channels = new DigitalChannels();
            channels.LoadBinaryInputs();
            BinaryInputObject first = channels.BinaryInputs[0];
            first.Name = "Breaker 52a";
            first.DebouncingTime = 25;
            first.Polarity = 1;
            // Level is set on every input, so the check after reload covers all of them and not
            // only the edited first one.
            channels.BinaryInputs.ForEach(o => o.Level = 24);
            channels.SaveBinaryInputs();
            // Write creates the folder and an empty file, which SaveFile then fills.
            string file = SclTests.Write("driver/inputs.cid", "");
            Parameters.ActiveConfiguration.SaveFile(file, true);

            // DigitalChannels takes no configuration argument, so the configuration read back from
            // the file is put into Parameters before the second load.
            Parameters.ActiveConfiguration = new Configuration(file);
            var reloaded = new DigitalChannels();
            reloaded.LoadBinaryInputs();
            // The edited input is found by Input rather than by position.
            BinaryInputObject back = reloaded.BinaryInputs.Single(o => o.Input == first.Input);
            Assert.Equal(new object[] { "Breaker 52a", 25m, (short)1, 24 }, new object[] { back.Name, back.DebouncingTime, back.Polarity, back.Level });
            // The other inputs keep debounce 10 and polarity 0 but level 24 from the loop above;
            // the decimal and short values match the property types so object equality holds.
            Assert.All(reloaded.BinaryInputs.Skip(1), o => Assert.Equal(new object[] { 10m, (short)0, 24 }, new object[] { o.DebouncingTime, o.Polarity, o.Level }));
        }
    }
}
