/*
 * Exercises the configuration model classes directly, below the view models. NewConfiguration
 * builds a fresh configuration from a generated template and stores it, the driver and the empty
 * logic and DNP3 files in the static Parameters. Tests then edit it through model classes and
 * usually pass it through SaveAndReopen, so assertions see only what was written to disk. The
 * helpers depend on one another in order: circuits must be saved before NewThreshold can find its
 * MET source, and thresholds before the logic matrix can show LIMIT rows. Tests in the "ui
 * services" collection do not run in parallel, which keeps that shared state from being mixed
 * between tests.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Components.Communication.Objects;
using Components.DNP3.Model;
using DR60Configurator.Extra;
using DR60Configurator.Model;
using DR60Configurator.Objects;
using DR60Configurator.Util;
using DR60DriverBase;
using IEC61850.SCL;
using Xunit;
using ConfigurationManager = System.Configuration.ConfigurationManager;
using ConfigurationUserLevel = System.Configuration.ConfigurationUserLevel;
using Constants = DR60Configurator.Util.Constants;

namespace Tests
{
    [Collection("ui services")]
    public class ModelTests
    {
        // 'O' keeps the LC ports; boards B2 (6 binary inputs, 8 outputs), B1 (16 inputs) and P1 x4
        // (analog, slots E..H); "1F": PMU kept, recording key F (every recorder)
        internal const string PartNumber = "DR601OB2B1P1P1P1P11F1020A";

        /// <summary>
        /// Returns a path under the temp folder's dr60tests/model directory. It creates the
        /// directory if needed and deletes any file left there by an earlier run, so each test
        /// starts without that file. File.Delete does nothing when the file is missing, so a first
        /// run does not fail.
        /// </summary>
        internal static string Temp(string name)
        {
            string path = Path.Combine(Path.GetTempPath(), "dr60tests", "model", name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.Delete(path);
            return path;
        }

        /// <summary>
        /// A new configuration as MainWindowViewModel.OpenDefaultConfiguration makes it, with empty
        /// companion files
        /// </summary>
        internal static Configuration NewConfiguration()
        {
            // The driver for configuration version 2.5 writes the template file from the part
            // number. The assertion stops the test at once if template generation fails, rather
            // than later when the configuration is loaded.
            IDriver driver = Drivers.DriverConstructor.Create(2.5m);
            Assert.True(driver.GenerateTemplate(Constants.DEFAULT_ICD_FILE, PartNumber, Statistics.CreateTGSNStatisticsLogicalNodes));
            Parameters.ActiveDriver = driver;
            // The default and active configurations are two separate loads of the same template.
            // Edits to the active one therefore leave the default untouched, and the daylight test
            // checks that the default still holds what the active one lost.
            Parameters.DefaultConfiguration = new Configuration(Constants.DEFAULT_ICD_FILE);
            Parameters.ActiveConfiguration = new Configuration(Constants.DEFAULT_ICD_FILE);
            // Both companion paths come from Temp, which has just deleted them, so the logic and
            // the DNP3 settings start empty.
            Parameters.ActiveStructuredTextConfiguration = new StructuredTextConfiguration(Temp("new.st"));
            Parameters.ActiveDNP3Config = new DNP3Configuration(Temp("new.xml"));
            // Cleared so that a test can assert that an edit sets it again.
            Parameters.MustSave = false;
            return Parameters.ActiveConfiguration;
        }

        /// <summary>
        /// Saves the active configuration and its logic as SaveFileAs does, and opens both again
        /// </summary>
        private static Configuration SaveAndReopen(string name)
        {
            string file = Temp(name);
            // The second argument is true in every shown call. After SaveFile, the configuration's
            // FileName is the new path, as the first test asserts.
            Parameters.ActiveConfiguration.SaveFile(file, true);
            string stFile = Utility.GetSTFileName(file);
            // The logic file is placed next to the CID through GetSTFileName and stamped with the
            // literal hash "hash". No test here reads that hash back.
            Parameters.ActiveStructuredTextConfiguration.Save(stFile, "hash", true);
            // Both objects are rebuilt from disk, so later model calls read only what was actually
            // saved.
            Parameters.ActiveConfiguration = new Configuration(file);
            Parameters.ActiveStructuredTextConfiguration = new StructuredTextConfiguration(stFile);
            return Parameters.ActiveConfiguration;
        }

        /// <summary>
        /// A complete three-phase circuit MMXU1 on the first three current and voltage inputs and a
        /// single-phase voltage circuit MMXN2 on the fourth voltage input as phase B, with the
        /// measures a new circuit gets, saved as AnalogCircuitsViewModel.OkClick does
        /// </summary>
        private static void SaveCircuits()
        {
            tLDevice met = Parameters.ActiveConfiguration.GetLDevice("MET");
            // Finds the one MET node with this class and instance. Single throws when there is
            // none or more than one, so a changed template fails the test here.
            Func<string, string, tLN> input = (lnClass, inst) => met.LN.Single(o => o.lnClass == lnClass && o.inst == inst);
            // Builds one enabled measure per logical node class, all carrying the circuit's
            // instance as a string.
            Func<List<string>, int, List<MeasureObject>> measures = (classes, inst) => classes.Select(o => new MeasureObject { Enabled = true, Instance = inst.ToString(), LnClass = o, Prefix = "" }).ToList();
            var threePhase = new AnalogCircuitObject
            {
                Name = "Feeder 1", Prefix = "", Instance = 1, LnClass = "MMXU", Type = "complete",
                Measures = measures(Components.IEC61850.Util.Constants.ThreePhaseLogicalNodes, 1),
                CurrentInputs = new InputsObject { Enabled = true, WiringType = "Y", NominalValue = 2000, PhaseA = input("TCTR", "1"), PhaseB = input("TCTR", "2"), PhaseC = input("TCTR", "3") },
                VoltageInputs = new InputsObject { Enabled = true, WiringType = "Y", NominalValue = 138000, PhaseA = input("TVTR", "1"), PhaseB = input("TVTR", "2"), PhaseC = input("TVTR", "3") }
            };
            // The current inputs are left disabled but still carry a nominal value of 1000, which
            // the analog test reads back. The only voltage input is TVTR4, wired as phase B, so
            // phase A stays null after reload.
            var singlePhase = new AnalogCircuitObject
            {
                Name = "Aux", Prefix = "", Instance = 2, LnClass = "MMXN", Type = "voltage",
                Measures = measures(Components.IEC61850.Util.Constants.SinglePhaseLogicalNodes, 2),
                CurrentInputs = new InputsObject { WiringType = "S", NominalValue = 1000 },
                VoltageInputs = new InputsObject { Enabled = true, WiringType = "S", NominalValue = 13800, PhaseB = input("TVTR", "4") }
            };
            var circuits = new AnalogCircuits();
            // The circuits are loaded before the new list is saved in their place.
            circuits.LoadCircuits();
            circuits.SaveCircuits(new ObservableCollection<AnalogCircuitObject> { threePhase, singlePhase });
        }

        /// <summary>
        /// A new threshold on a measure of MMXU1, as the thresholds view makes it
        /// </summary>
        private static ThresholdObject NewThreshold(string name, int levMod, decimal value)
        {
            // With the circuits that SaveCircuits stores, exactly one MET source comes back,
            // MMXU1; Single throws otherwise. The thresholds test asserts that every reference
            // points at MMXU1.
            CircuitThresholdObject source = new Thresholds().GetCircuits("MET", false).Single();
            var threshold = new ThresholdObject { Name = name, LevMod = levMod, ValueUI = value, LnAssociated = source.LNAssociated, DeviceAssociated = source.DeviceAssociated };
            // Builds the source reference from the associated node and the threshold name, for
            // example "@MET/MMXU1.PhV.phsA.cVal.mag.f".
            threshold.SrcRefValue = new Thresholds().GetSetSrcRef(threshold);
            return threshold;
        }

        /// <summary>
        /// A rising phase voltage threshold of 1.2 pu on MMXU1 for the three phases (RADR1..3)
        /// </summary>
        private static void SaveVoltageThreshold()
        {
            // The one phase-A threshold is stored as three, one per phase. These become LIMIT0 to
            // LIMIT2 in the logic tests.
            Assert.True(new Thresholds().SaveThresholds(new List<ThresholdObject> { NewThreshold("PhV.phsA.cVal.mag.f", 1, 1.2m) }));
        }

        /// <summary>
        /// Turns an element into a string that ignores namespace declarations, prefixes and
        /// attribute order, but keeps child order. Text is kept only on leaves, because a parent's
        /// children go through Elements, so whitespace between them does not count. For example,
        /// &lt;a y="2" x="1"&gt;&lt;b&gt;t&lt;/b&gt;&lt;/a&gt; becomes a{x=1,y=2}(b{}[t]).
        /// </summary>
        private static string Canonical(XElement element)
        {
            IEnumerable<string> attributes = element.Attributes().Where(o => !o.IsNamespaceDeclaration).Select(o => o.Name.LocalName + "=" + o.Value).OrderBy(o => o);
            return element.Name.LocalName + "{" + string.Join(",", attributes) + "}" +
                (element.HasElements ? "(" + string.Join(",", element.Elements().Select(Canonical)) + ")" : "[" + element.Value + "]");
        }

        [Fact]
        public void OpenedConfigurationIsSavedBackUnchangedInMeaning()
        {
            Configuration config = NewConfiguration();
            // A configuration loaded from the template counts as new. The same file saved and
            // reopened does not, as checked below.
            Assert.True(config.NewConfig);

            string file = Temp("copy.cid");
            config.SaveFile(file, true);
            Assert.Equal(file, config.FileName);
            // The saved file must match the template once both are reduced by Canonical.
            // Formatting, attribute order and namespace declarations may change, but names, values
            // and structure must not.
            Assert.Equal(Canonical(XDocument.Load(Constants.DEFAULT_ICD_FILE).Root), Canonical(XDocument.Load(file).Root));

            var reopened = new Configuration(file);
            Assert.False(reopened.NewConfig);
            // Version, model, address and the dataset limits of 16 datasets and 64 attributes are
            // all read back from the saved file.
            Assert.Equal((2.5m, PartNumber, "192.168.0.10", 16, 64), (reopened.ConfigVersion, reopened.Model, reopened.IPAddress, reopened.AllowedDatasetMaxNumber, reopened.AllowedDatasetMaxAttributes));
            Assert.Equal(config.Serialize(), reopened.Serialize());
        }

        [Fact]
        public void NewConfigurationLosesTheManualDaylightAndTimezoneSettings()
        {
            Configuration config = NewConfiguration();
            string[] removed = { "TmChgDayTm", "TmChgStdTm", "TmOfsTmm" };
            tLN ltim = config.GetLDevice("BSE").LN.Single(o => o.lnClass == "LTIM");
            // The template starts with all three manual time settings on the LTIM node.
            Assert.Equal(3, ltim.DOI.Count(o => removed.Contains(o.name)));

            config.RemoveDaylightTimeDates();
            config.RemoveTimezoneManual();

            Assert.Empty(ltim.DOI.Select(o => o.name).Intersect(removed));
            // Removal also takes the data objects out of the LTIM node type, not only the
            // instances on the node.
            Assert.Empty(config.SCLObject.Configuration.DataTypeTemplates.LNodeType.Single(o => o.id == ltim.lnType).DO.Select(o => o.name).Intersect(removed));
            // the default configuration, from which Synchronization restores them, keeps them
            Assert.Equal(3, Parameters.DefaultConfiguration.GetLDevice("BSE").LN.Single(o => o.lnClass == "LTIM").DOI.Count(o => removed.Contains(o.name)));
        }

        [Fact]
        public void IdentificationIsSavedIntoThePhysicalDeviceAndTheIedName()
        {
            NewConfiguration();
            var identification = new Identification();
            // Model is filled from the active configuration as soon as the object is built.
            Assert.Equal(PartNumber, identification.Model);

            identification.Identifier = "FEEDER7";
            identification.Location = "Substation A";
            identification.Owner = "Grid Ops";
            identification.Latitude = "23.5";
            identification.Longitude = "46.6";
            identification.Altitude = "760";
            // Validate runs before Save, as in the identification view model; it throws on a bad
            // field.
            identification.Validate();
            identification.Save();
            Assert.True(Parameters.MustSave);

            Configuration back = SaveAndReopen("identification.cid");
            var loaded = new Identification();
            Assert.Equal(new[] { "FEEDER7", "Substation A", "Grid Ops", "23.5", "46.6", "760" },
                new[] { loaded.Identifier, loaded.Location, loaded.Owner, loaded.Latitude, loaded.Longitude, loaded.Altitude });
            // The identifier becomes the IED name, both on the device and on every connected
            // access point of every subnetwork.
            Assert.Equal("FEEDER7", back.SCLObject.Devices[0].name);
            Assert.All(back.SCLObject.Configuration.Communication.SubNetwork.SelectMany(o => o.ConnectedAP), o => Assert.Equal("FEEDER7", o.iedName));
        }

        [Fact]
        public void IdentificationValidationNamesTheFirstInvalidField()
        {
            // Each case breaks exactly one field of an otherwise valid identification and names
            // the field the error must report. Text, an out-of-range number and a value just over
            // a limit are all covered.
            var cases = new List<(Action<Identification>, string)>
            {
                (o => o.Identifier = "", "Identifier"),
                (o => o.Location = null, "Location"),
                (o => o.Owner = "", "Owner"),
                (o => o.Latitude = "-90.1", "Latitude"),
                (o => o.Longitude = "180.1", "Longitude"),
                (o => o.Altitude = "high", "Altitude"),
                (o => o.Altitude = "10000.5", "Altitude")
            };
            foreach ((Action<Identification> breakIt, string field) in cases)
            {
                // Built fresh for each case so that only one field is wrong at a time. Latitude
                // 90, longitude 0 and altitude 10000 sit on the accepted side of the limits that
                // -90.1, 180.1 and 10000.5 cross.
                var identification = new Identification { Identifier = "FEEDER7", Location = "A", Owner = "B", Latitude = "90", Longitude = "0", Altitude = "10000" };
                // Proves that the baseline passes, so the exception below comes only from the
                // broken field.
                identification.Validate();
                breakIt(identification);
                // The thrown exception carries the field name in Data under "ParameterName".
                Assert.Equal(field, Assert.ThrowsAny<Exception>(() => identification.Validate()).Data["ParameterName"]);
            }
        }

        [Fact]
        public void AnalogCircuitsAndChannelsAreSavedIntoTheMeteringDevice()
        {
            NewConfiguration();
            SaveCircuits();
            var channels = new AnalogChannels();
            channels.Load(new AnalogCircuits().LoadCircuits());
            // Channels are listed currents first, then voltages, one for each input that a saved
            // circuit uses.
            Assert.Equal(new[] { "TCTR1", "TCTR2", "TCTR3", "TVTR1", "TVTR2", "TVTR3", "TVTR4" }, channels.Channels.Select(o => o.Input + o.Inst));
            foreach (AnalogChannelObject channel in channels.Channels)
            {
                // The name is built from the second letter of the input class and the instance.
                // TCTR with instance 1 gives "ChC1", and TVTR with instance 4 gives "ChV4".
                channel.Name = "Ch" + channel.Input[1] + channel.Inst;
            }
            AnalogChannelObject ia = channels.Channels[0];
            ia.SecondaryValue.ParameterValue = 1;
            ia.Compensation.ParameterValue = 0.5m;
            channels.Validate();
            channels.Save();

            Configuration back = SaveAndReopen("analog.cid");
            // After the save, MET holds the two circuit nodes MMXU1 and MMXN2, the seven input
            // nodes and the template's other metering nodes.
            Assert.Equal(new[] { "MHAI1", "MHAN2", "MMXN2", "MMXU1", "MSQI1", "TCTR1", "TCTR2", "TCTR3", "TVTR1", "TVTR2", "TVTR3", "TVTR4" },
                back.GetLDevice("MET").LN.Select(o => o.lnClass + o.inst).OrderBy(o => o));
            ObservableCollection<AnalogCircuitObject> circuits = new AnalogCircuits().LoadCircuits();
            Assert.Equal(new[] { "MMXU1 Feeder 1 complete 2000 138000", "MMXN2 Aux voltage 1000 13800" },
                circuits.Select(o => $"{o.LnClass}{o.Instance} {o.Name} {o.Type} {o.CurrentInputs.NominalValue} {o.VoltageInputs.NominalValue}"));
            InputsObject current = circuits[0].CurrentInputs, voltage = circuits[0].VoltageInputs;
            Assert.Equal(new[] { "TCTR1", "TCTR2", "TCTR3", "TVTR1", "TVTR2", "TVTR3", "TVTR4" },
                new[] { current.PhaseA, current.PhaseB, current.PhaseC, voltage.PhaseA, voltage.PhaseB, voltage.PhaseC, circuits[1].VoltageInputs.PhaseB }.Select(o => o.lnClass + o.inst));
            // The single-phase circuit only wired phase B, so phase A reloads empty.
            Assert.Null(circuits[1].VoltageInputs.PhaseA);

            channels = new AnalogChannels();
            channels.Load(circuits);
            ia = channels.Channels[0];
            // The channel's nominal value 2000 comes from its circuit's nominal current. The
            // secondary value 1 and compensation 0.5 come from the edits made before saving.
            Assert.Equal(("ChC1", 2000m, 1m, 0.5m), (ia.Name, ia.NominalValue.ParameterValue.Value, ia.SecondaryValue.ParameterValue.Value, ia.Compensation.ParameterValue.Value));
            // The same nominal value is stored on the node's "Rat" setting.
            Assert.Equal(2000m, new SDIParameter(ia.LogicalNode, "", "Rat").ParameterValue);
            // The second channel was not edited and keeps a secondary value of 5.
            Assert.Equal(5m, channels.Channels[1].SecondaryValue.ParameterValue);

            // under a comma-decimal culture the correction is still stored and read with a decimal point
            CultureInfo culture = CultureInfo.CurrentCulture;
            try
            {
                CultureInfo.CurrentCulture = new CultureInfo("pt-BR");
                new SDIParameter(ia.LogicalNode, "", "Cor") { ParameterValue = 2m }.Save();
                decimal read = new SDIParameter(ia.LogicalNode, "", "Cor").ParameterValue.Value;
                // The value is read once under pt-BR and once under the invariant culture. Both
                // reads must give 2, which shows that the stored text parses the same in both
                // cultures.
                CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
                Assert.Equal((2m, 2m), (read, new SDIParameter(ia.LogicalNode, "", "Cor").ParameterValue.Value));
            }
            finally
            {
                // Restores the thread's culture so that later tests do not parse under pt-BR.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ThresholdsAreSavedPerPhaseAndLoadedInUserUnits()
        {
            NewConfiguration();
            SaveCircuits();
            // A voltage threshold at level mode 1 and a current threshold at level mode 2, each
            // given on phase A, are saved.
            Assert.True(new Thresholds().SaveThresholds(new List<ThresholdObject> { NewThreshold("PhV.phsA.cVal.mag.f", 1, 1.2m), NewThreshold("A.phsA.cVal.mag.f", 2, 0.5m) }));

            SaveAndReopen("thresholds.cid");
            List<ThresholdObject> thresholds = Thresholds.LoadThresholds();
            // Each threshold is expanded to phases A, B and C with consecutive instances. The
            // voltage threshold takes 1 to 3 and the current threshold 4 to 6.
            Assert.Equal(new[] { "1 PhV.phsA", "2 PhV.phsB", "3 PhV.phsC", "4 A.phsA", "5 A.phsB", "6 A.phsC" }, thresholds.Select(o => o.Instance + " " + o.Name.Replace(".cVal.mag.f", "")));
            Assert.All(thresholds, o => Assert.Equal("@MET/MMXU1." + o.Name, o.SrcRefValue));
            Assert.Equal(new[] { "1 1.2", "1 1.2", "1 1.2", "2 0.5", "2 0.5", "2 0.5" }, thresholds.Select(o => o.LevMod + " " + o.ValueUI.Value.ToString("0.0###", CultureInfo.InvariantCulture)));
            // stored in volts on the phase (1.2 pu of 138 kV line to line) and in mA
            Assert.Equal(Math.Round(1.2m * 138000 / Constants.LINE_VOLTAGE_FACTOR, 2), thresholds[0].ValueCfg);
            // The current threshold of 0.5 is stored as 500.
            Assert.Equal(500m, thresholds[3].ValueCfg);
        }

        [Fact]
        public void LogicMatrixLinksAreSavedIntoTheLogicAndLoadedBack()
        {
            NewConfiguration();
            SaveCircuits();
            SaveVoltageThreshold();
            MatrixDataGrid matrix = LogicMatrix.Load();
            // Looks up a row by the name in its header.
            Func<MatrixDataGrid, string, MatrixDataRow> row = (grid, name) => grid.Rows.Single(o => o.RowHeader.ItemName == name);
            // Looks up a column by header name. FindIndex returns -1 when the name is missing.
            Func<MatrixDataGrid, string, int> column = (grid, name) => grid.ColumnHeaders.FindIndex(o => o.ItemName == name);
            // The matrix shows the three stored voltage thresholds as a single row, LIMIT0.
            Assert.Equal(new[] { "LIMIT0" }, matrix.Rows.Select(o => o.RowHeader.ItemName).Where(o => o.StartsWith("LIMIT")));
            // A new configuration has no links, so every cell starts OFF.
            Assert.All(matrix.Rows, o => Assert.All(o.Row, cell => Assert.Equal(MatrixStatus.OFF, cell)));

            row(matrix, "LIMIT0").Row[column(matrix, "OUT1")] = MatrixStatus.ON;
            row(matrix, "LIMIT0").Row[column(matrix, "DIGOUT2")] = MatrixStatus.ON;
            row(matrix, "DIGIN1").Row[column(matrix, "DIGOUT1")] = MatrixStatus.ON;
            // Setting the row type to BOTH makes its links react to both edges, which produces the
            // RISE and FALL terms asserted below.
            row(matrix, "DIGIN1").RowHeader.Type = "BOTH";
            Assert.True(LogicMatrix.Save(matrix));

            Dictionary<string, List<string>> content = Parameters.ActiveStructuredTextConfiguration.Content;
            // A link from the LIMIT0 row is written once for each phase threshold, LIMIT0 to
            // LIMIT2. The OUT1 column wraps each one in RISE, while the DIGOUT2 column takes them
            // bare.
            Assert.Equal(new[] { "RISE ( LIMIT0 )", "RISE ( LIMIT1 )", "RISE ( LIMIT2 )" }, content["OUT1"]);
            Assert.Equal(new[] { "LIMIT0", "LIMIT1", "LIMIT2" }, content["DIGOUT2"]);
            Assert.Equal(new[] { "RISE ( DIGIN1 )", "FALL ( DIGIN1 )" }, content["DIGOUT1"]);

            SaveAndReopen("matrix.cid");
            matrix = LogicMatrix.Load();
            Assert.Equal(MatrixStatus.ON, row(matrix, "LIMIT0").Row[column(matrix, "OUT1")]);
            Assert.Equal(MatrixStatus.ON, row(matrix, "DIGIN1").Row[column(matrix, "DIGOUT1")]);
            Assert.Equal("BOTH", row(matrix, "DIGIN1").RowHeader.Type);

            // a threshold whose value is edited (ThresholdsViewModel.OkClick) keeps its links
            List<ThresholdObject> thresholds = Thresholds.LoadThresholds().Where(o => o.Name.Contains("phsA")).ToList();
            thresholds[0].ValueUI = 1.3m;
            var model = new Thresholds();
            // The logic is updated with the complete list before the thresholds are saved, which
            // is the order the link check below relies on.
            Parameters.ActiveStructuredTextConfiguration.UpdateValueThresholds(model.GetCompleteThresholdList(thresholds));
            Assert.True(model.SaveThresholds(model.GetCompleteThresholdList(thresholds)));
            matrix = LogicMatrix.Load();
            Assert.Equal(MatrixStatus.ON, row(matrix, "LIMIT0").Row[column(matrix, "DIGOUT2")]);
            // The links survive the edit: there are still exactly the three ON cells set above,
            // with none lost or added.
            Assert.Equal(3, matrix.Rows.Sum(o => o.Row.Count(cell => cell == MatrixStatus.ON)));

            // a link stored under an old threshold name lands on the row its description matches
            StructuredTextConfiguration logic = Parameters.ActiveStructuredTextConfiguration;
            // Renames LIMIT0 to LIMIT7 in the DIGOUT2 links and gives LIMIT7 the same description
            // comment. Load then places the link on the row whose description matches, LIMIT0.
            logic.Content["DIGOUT2"] = logic.Content["DIGOUT2"].Select(o => o == "LIMIT0" ? "LIMIT7" : o).ToList();
            logic.Comments["LIMIT7"] = logic.Comments["LIMIT0"];
            Assert.Equal(MatrixStatus.ON, row(LogicMatrix.Load(), "LIMIT0").Row[column(matrix, "DIGOUT2")]);
            // Undoes the rename so that the stored logic is as before.
            logic.Content["DIGOUT2"] = logic.Content["DIGOUT2"].Select(o => o == "LIMIT7" ? "LIMIT0" : o).ToList();
            logic.Comments.Remove("LIMIT7");

            // a recorder without Mod stVal fails the load, and its empty grid does not erase the stored links
            tDOI mod = Parameters.ActiveConfiguration.GetLDevice("REC").LN.First(o => o.lnType == "RDRE_WAVEFORM_TYPE" && o.inst == "1").DOI.First(o => o.name == "Mod");
            tDAI[] modAttributes = mod.DAI;
            mod.DAI = new tDAI[0];
            // Save returns false, so the empty grid from the failed load is not written over the
            // logic.
            Assert.False(LogicMatrix.Save(LogicMatrix.Load()));
            Assert.Equal(new[] { "LIMIT0", "LIMIT1", "LIMIT2" }, logic.Content["DIGOUT2"]);
            // Restores the attributes for the steps that follow.
            mod.DAI = modAttributes;

            // "Remove all" ends the thresholds edit: a later Cancel keeps thresholds and logic removed
            var box = TestMessageBox.Register();
            var thresholdsView = new DR60Configurator.ViewModel.ThresholdsViewModel();
            // Registers a test message box first, so that any error raised by the view model is
            // collected and checked below.
            Assert.True(thresholdsView.RemoveAllThresholds());
            thresholdsView.CancelCommand.Execute(null);
            Assert.Empty(Thresholds.LoadThresholds());
            Assert.DoesNotContain(Parameters.ActiveStructuredTextConfiguration.Comments.Keys, o => o.StartsWith("LIMIT"));
            // No error was shown along the way.
            Assert.Empty(box.Errors);
        }

        /// <summary>
        /// Holds a program header with a hash, comment lines describing EQ1 and two limits, a
        /// variable block and equations. LIMIT5 is described but no equation uses it.
        /// </summary>
        private const string Logic =
            "PROGRAM 0123abcd\n" +
            "\t//DESC EQ1 := Trip;\n" +
            "\t//LIMIT0 := RISE | NOT_DERIVATIVE | 1.2 | @MET/MMXU1.PhV.phsA.cVal.mag.f;\n" +
            "\t//LIMIT5 := RISE | NOT_DERIVATIVE | 2 | @MET/MMXU1.A.phsA.cVal.mag.f;\n" +
            "\tVAR\n" +
            "\t\tEQ1 : BOOL;\n" +
            "\tEND_VAR\n" +
            "\tEQ1 := DIGIN1 AND LIMIT0;\n" +
            "\tOUT1 := TON_100 ( RISE ( LIMIT0 ) OR RISE ( EQ1 ) );\n" +
            "\tDIGOUT2 := TONOFF_20_30 ( DIGIN3 OR GOOSE1 );\n" +
            "\tDIGOUT1 := DIGIN2;\n" +
            "END_PROGRAM";

        [Fact]
        public void StructuredTextIsReadSavedAndCompared()
        {
            string file = SclTests.Write("model/logic.st", Logic);
            // The hash, equations, descriptions, links and timers are all parsed from this text.
            var logic = new StructuredTextConfiguration(file);
            Assert.Equal("0123abcd", logic.Hash);
            Assert.Equal("DIGIN1 AND LIMIT0", logic.Equations["EQ1"]);
            Assert.Equal("Trip", logic.GetEquationDesc("EQ1"));
            Assert.Equal(new[] { "RISE ( LIMIT0 )", "RISE ( EQ1 )" }, logic.Content["OUT1"]);
            Assert.Equal(new[] { "DIGIN3", "GOOSE1" }, logic.Content["DIGOUT2"]);
            // TON_100 is read as an on-delay timer with an on value of 100.
            Assert.Equal((TimerType.TON, 100), (logic.Timers["OUT1"].Type, logic.Timers["OUT1"].OnValue));
            // TONOFF_20_30 is read as an on/off timer with an on value of 20 and an off value of
            // 30.
            Assert.Equal((TimerType.TONOFF, 20, 30), (logic.Timers["DIGOUT2"].Type, logic.Timers["DIGOUT2"].OnValue, logic.Timers["DIGOUT2"].OffValue));
            // A freshly loaded program matches its stored state.
            Assert.False(logic.HasDifference());

            // a limit comment that nothing uses any more is dropped on save
            string saved = Temp("saved.st");
            logic.Save(saved, "feed");
            // The saved text must match exactly, tabs and "\n" line endings included. It differs
            // from the input only in the new hash and the dropped LIMIT5 line.
            Assert.Equal(Logic.Replace("0123abcd", "feed").Replace("\t//LIMIT5 := RISE | NOT_DERIVATIVE | 2 | @MET/MMXU1.A.phsA.cVal.mag.f;\n", ""), File.ReadAllText(saved));
            // Save makes the new path and hash the object's own.
            Assert.Equal((saved, "feed"), (logic.FileName, logic.Hash));

            logic.Content["DIGOUT3"] = new List<string> { "GOOSE2" };
            // Adding links counts as a difference from the last saved state.
            Assert.True(logic.HasDifference());
            // Restore brings back that saved state, so the added key disappears.
            logic.Restore();
            Assert.False(logic.HasDifference());
            Assert.False(logic.Content.ContainsKey("DIGOUT3"));

            // removing EQ1 keeps the links of an equation whose name contains it
            logic.Content["DIGOUT3"] = new List<string> { "EQ10", "EQ1" };
            // EQ1 is matched as a whole name, so "EQ10" is not touched by its removal.
            Assert.True(logic.RemoveEquation(new EquationObject { Name = "EQ1", Description = string.Empty }));
            Assert.Equal(new[] { "EQ10" }, logic.Content["DIGOUT3"]);
        }

        [Fact]
        public void EquationOperandsTranslateBetweenReferencesAndVariables()
        {
            NewConfiguration();
            SaveCircuits();
            SaveVoltageThreshold();
            // Maps each data reference that can appear in an equation to its variable name in the
            // logic.
            Dictionary<string, string> operands = Equation.LoadOperands();
            Assert.Equal("DIGIN1", operands["DIG/DIGITALGGIO1.Ind1.stVal"]);
            // The recorder node RADR3 is the variable LIMIT2: RADR1 to RADR3 are the three phase
            // thresholds LIMIT0 to LIMIT2.
            Assert.Equal("LIMIT2", operands["REC/RADR3.ChTrg.stVal"]);
            // 22 DIGIN variables match the six plus sixteen binary inputs of the boards in the
            // part number.
            Assert.Equal(22, operands.Values.Count(o => o.StartsWith("DIGIN")));

            string expression = Equation.GetExpressionValue("NOT ( DIG/DIGITALGGIO1.Ind1.stVal ) AND REC/RADR1.ChTrg.stVal");
            // References become variables, and operators and parentheses are kept.
            Assert.Equal("NOT ( DIGIN1 ) AND LIMIT0", expression);
            // The translation back to references restores the text the user entered.
            Assert.Equal("NOT ( DIG/DIGITALGGIO1.Ind1.stVal ) AND REC/RADR1.ChTrg.stVal", Equation.GetExpressionUI(expression));

            Assert.True(Equation.Save(new List<EquationObject> { new EquationObject { Name = "EQ1", Description = "Trip", ExpressionValue = expression } }));
            // A saved equation becomes an operand itself, so later equations can use EQ1.
            Assert.Equal("EQ1", Equation.LoadOperands()["EQ1"]);
            SortedDictionary<string, string> comments = Parameters.ActiveStructuredTextConfiguration.Comments;
            Assert.Equal("Trip", comments["DESC EQ1"]);
            // The limit comment stores the threshold value with four decimals, 1.2000.
            Assert.Equal("RISE | NOT_DERIVATIVE | 1.2000 | @MET/MMXU1.PhV.phsA.cVal.mag.f", comments["LIMIT0"]);

            SaveAndReopen("equation.cid");
            EquationObject equation = Equation.Load().Single();
            // The equation, its description and its expression are all read back from the saved
            // logic file.
            Assert.Equal(("EQ1", "Trip", expression), (equation.Name, equation.Description, equation.ExpressionValue));
        }

        [Fact]
        public void LicenceKitInfoIsReadFromTheFirstWordOfItsFirstTwoLines()
        {
            // The first word of the first line is the serial, and the first word of the second
            // line is the part number.
            string file = SclTests.Write("model/kit.txt", "SN123456 serial\n" + PartNumber + " code\nmore\n");
            Assert.Equal(DR60Result.Success, LicenseManagement.LoadInfo(file));
            Assert.Equal(("SN123456", PartNumber), (LicenseManagement.Serial, LicenseManagement.Cortec));

            File.WriteAllText(file, "SN999\n");
            // A file with only one line is rejected with FileError.
            Assert.Equal(DR60Result.FileError, LicenseManagement.LoadInfo(file));
            // The failed load leaves the part number read by the previous call.
            Assert.Equal(PartNumber, LicenseManagement.Cortec);
            // Temp has just deleted this path, so the file is missing and the load fails.
            Assert.Equal(DR60Result.FileError, LicenseManagement.LoadInfo(Temp("missing.txt")));
        }

        [Fact]
        public void SavedConnectionsAreStoredInTheConfigFile()
        {
            var connections = new List<ConnectionElement>
            {
                new ConnectionElement { Name = "Bay 1", IPAddress = "127.0.0.1" },
                new ConnectionElement { Name = "Bay 2", IPAddress = "127.0.0.2" }
            };
            Settings.SaveConnections(connections);
            // Saving the list without its first entry replaces the stored connections rather than
            // adding to them.
            Settings.SaveConnections(Settings.GetSavedConnections().Skip(1).ToList());
            Assert.Equal(new[] { "Bay 2 127.0.0.2" }, Settings.GetSavedConnections().Select(o => o.Name + " " + o.IPAddress));

            // as the program reads them on its next start
            var stored = (SavedConnection)ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).GetSection("SavedConnections");
            Assert.Equal(new[] { "Bay 2 127.0.0.2" }, stored.Connections.Cast<ConnectionElement>().Select(o => o.Name + " " + o.IPAddress));
        }
    }
}
