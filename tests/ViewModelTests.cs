/*
 * Drives the application through its view models as the windows do. NewConfiguration passes the
 * part number and version view models to MainWindowViewModel.OpenDefaultConfiguration. SaveAs sets
 * FileToSave on the registered TestMessageBox, and SaveFileAs then writes to that path. Each test
 * edits one or more tabs, saves with SaveFile, reopens with Open and loads fresh view models to
 * check what came back. Errors and infos go to the TestMessageBox and are asserted empty or
 * counted, and all data passes through the static Parameters shared with ModelTests.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Components.DNP3.Model;
using Components.GOOSE.Model;
using DR60Configurator.Model;
using DR60Configurator.Objects;
using DR60Configurator.Util.Properties;
using DR60Configurator.ViewModel;
using IEC61850.SCL;
using PdfSharpCore.Pdf;
using PdfSharpCore.Pdf.IO;
using Xunit;
using Md5 = Components.Base.Util.Utility;
using Names = DR60Configurator.Extra.Utility;

namespace Tests
{
    /// <summary>
    /// The jobs from their view models down: new, open, save as, and one editor per tab
    /// </summary>
    [Collection("ui services")]
    public class ViewModelTests
    {
        /// <summary>
        /// A new configuration as the Start window makes it: part number, version, default template
        /// </summary>
        internal static MainWindowViewModel NewConfiguration(TestMessageBox box, CortecViewModel cortec = null)
        {
            // A default CortecViewModel yields the part number asserted in the first test. A test
            // can pass one with a changed board selection instead.
            cortec = cortec ?? new CortecViewModel();
            // Validates the board selections; on failure one error reaches the box.
            Assert.True(cortec.CheckCortecInputs());
            var version = new ConfigVersionViewModel(new Dictionary<decimal, string> { { 2.4m, "2.4" }, { 2.5m, "2.5" } });
            // The version list offers 2.4 and 2.5, and the key it selects leads to version 2.5 in
            // the new configuration.
            cortec.SetSelectedConfigVersion(version.ConfigVersion.Key);
            var main = new MainWindowViewModel();
            main.OpenDefaultConfiguration();
            // Opening the default configuration must raise no error.
            Assert.Empty(box.Errors);
            return main;
        }

        internal static string SaveAs(MainWindowViewModel main, TestMessageBox box, string name)
        {
            box.FileToSave = Path.Combine(Path.GetTempPath(), "dr60tests", "vm", name);
            Directory.CreateDirectory(Path.GetDirectoryName(box.FileToSave));
            // SaveFileAs writes to FileToSave and returns true on success.
            Assert.True(main.SaveFileAs());
            return box.FileToSave;
        }

        /// <summary>
        /// A new circuit named "Feeder 1" on the first current and voltage inputs
        /// </summary>
        internal static AnalogCircuitObject NewCircuit(AnalogCircuitsViewModel circuits)
        {
            // The new circuit is the first in the list, since the configuration has no circuits
            // before this.
            circuits.NewCircuitCommand.Execute(null);
            var circuit = circuits.Circuits[0];
            circuit.Name = "Feeder 1";
            var inputs = new AnalogCircuitsRowViewModel().GetAllInputs();
            // Takes the first current and first voltage input that the row view model offers.
            circuit.CurrentInputs.PhaseA = inputs.First(l => l.lnClass == "TCTR");
            // The selection-changed and nominal-changed calls are the handlers the view calls
            // after an input is picked. They run in the same order here so that the circuit is
            // completed as in the window.
            circuits.CurrentInputsSelectionChanged(circuit);
            circuits.CurrentNominalValueSelectionChanged(circuit, true);
            circuit.VoltageInputs.PhaseA = inputs.First(l => l.lnClass == "TVTR");
            circuits.VoltageInputsSelectionChanged(circuit);
            circuits.VoltageNominalValueSelectionChanged(circuit, true);
            return circuit;
        }

        [Fact]
        public void NewConfigurationComesFromThePartNumberAndVersion()
        {
            var box = TestMessageBox.Register();
            var main = NewConfiguration(box);
            Assert.Equal("DR601OB1B1P1P1P1P10F102", Parameters.ActiveConfiguration.Model);
            Assert.Equal(2.5m, Parameters.ActiveConfiguration.ConfigVersion);
            Assert.False(main.IsSaved);
            Assert.Equal("DR60 Configurator", main.WindowTitle);

            // B3 in the second binary board slot fails the check and shows exactly one error.
            var cortec = new CortecViewModel { SelectedBinaryInputsOutputs_2 = "B3" };
            Assert.False(cortec.CheckCortecInputs());
            Assert.Single(box.Errors);
        }

        [Fact]
        public void SaveAsWritesTheCidAndItsCompanionsWithItsHash()
        {
            var box = TestMessageBox.Register();
            var main = NewConfiguration(box);
            string cid = SaveAs(main, box, "saveas.cid");

            // The MD5 of the saved CID is written into each companion file: the logic, the
            // external references and DNP3.
            string hash = Md5.GetMd5Hash(cid, true);
            Assert.Equal(hash, new StructuredTextConfiguration(Names.GetSTFileName(cid)).Hash);
            Assert.Equal(hash, new ExternalReference(Names.GetExtRefFileName(cid)).References.hash);
            Assert.Equal(hash, new DNP3Configuration(Components.DNP3.Util.Utilities.GetDNP3FileName(cid)).DNP3Config.hash);
            Assert.True(main.IsSaved);
            Assert.False(Parameters.MustSave);
            // After a save the title ends with the file name; before it, the title has no file
            // part.
            Assert.EndsWith("saveas.cid", main.WindowTitle);
        }

        [Fact]
        public void OpenLoadsTheCompanionsAndRefusesOneWhoseHashDoesNotMatch()
        {
            var box = TestMessageBox.Register();
            var main = NewConfiguration(box);
            string cid = SaveAs(main, box, "open.cid");
            string hash = Md5.GetMd5Hash(cid, true);
            bool opened = false;
            // Records that Open raised its OnOpenFile event.
            main.OnOpenFile += (s, e) => opened = true;

            Assert.Equal(DR60Configurator.Util.DR60Result.Success, main.Open(cid));
            Assert.True(opened);
            Assert.Empty(box.Infos);
            Assert.False(Parameters.MustSave);

            string extRef = Names.GetExtRefFileName(cid);
            // The hash in the external reference file is replaced by a different string of the
            // same length, so it no longer matches the CID.
            File.WriteAllText(extRef, File.ReadAllText(extRef).Replace(hash, new string('0', hash.Length)));
            // The open still succeeds but shows one info message and marks the configuration as
            // needing a save. The logic file's hash still matches.
            Assert.Equal(DR60Configurator.Util.DR60Result.Success, main.Open(cid));
            Assert.Single(box.Infos);
            Assert.True(Parameters.MustSave);
            Assert.Equal(hash, Parameters.ActiveStructuredTextConfiguration.Hash);
        }

        [Fact]
        public void EachTabSavesAnEditThroughItsViewModelIntoTheSavedFiles()
        {
            var box = TestMessageBox.Register();
            var main = NewConfiguration(box);
            string cid = SaveAs(main, box, "edit.cid");

            // Each tab is loaded, edited and confirmed with OK in turn, and all of them are
            // checked after one save and reopen.
            var identification = new IdentificationViewModel();
            identification.Load();
            identification.Identifier = "IED1";
            identification.Location = "Substation 7";
            identification.Owner = "Utility";
            identification.Latitude = "23";
            identification.Longitude = "46";
            identification.Altitude = "700";
            identification.OkCommand.Execute(null);

            var circuits = new AnalogCircuitsViewModel();
            circuits.Load();
            NewCircuit(circuits);
            circuits.NominalFrequencyValue = 50;
            circuits.OkCommand.Execute(null);

            var binary = new BinaryInputsViewModel();
            binary.Load();
            binary.Inputs[0].Name = "Breaker";
            binary.Inputs[0].DebouncingTime = 20;
            binary.OkCommand.Execute(null);

            var tab = new TabCommunicationViewModel();
            // Built from the tab's active and default SCL objects and its PRP and failover flags.
            var communication = new Components.Communication.ViewModel.CommunicationViewModel(tab.GetSCLObject(), tab.GetDefaultSCLObject(), tab.HasPRP, tab.HasFailover, false, "SUB02");
            // When the communication view model reports new data, the tab saves its LCCH settings.
            communication.DataUpdated += (s, e) => tab.SaveLCCHSettings();
            communication.IpEthernet1 = "10.1.2.3";
            communication.IpGateway1 = "10.1.2.1";
            communication.OkCommand.Execute(null);

            var synchronization = new SynchronizationViewModel();
            synchronization.Load();
            synchronization.HoldoverTime = "10";
            // Manual time zone on and automatic off, so the -5 hours and 30 minutes offset below
            // is kept.
            synchronization.ManualTimeZone = true;
            synchronization.AutoTimeZone = false;
            synchronization.ManualTimeZoneValue = -5;
            synchronization.ManualTimeZoneMinutesValue = 30;
            synchronization.OkCommand.Execute(null);

            var recorder = new GenericRecorderViewModel();
            recorder.Load(DR60Configurator.Util.RecorderType.Disturbance);
            // Flips the current value so that the reload check cannot pass on the default.
            recorder.Retrigger = !recorder.Retrigger;
            Assert.True(recorder.Save());

            // No tab raised an error before the save.
            Assert.Empty(box.Errors);
            Assert.True(main.SaveFile());
            Assert.Equal(DR60Configurator.Util.DR60Result.Success, main.Open(cid));
            Assert.Empty(box.Infos);

            identification = new IdentificationViewModel();
            identification.Load();
            Assert.Equal("Substation 7", identification.Location);
            circuits = new AnalogCircuitsViewModel();
            circuits.Load();
            Assert.Equal("Feeder 1", circuits.Circuits.Single().Name);
            Assert.Equal(50, circuits.NominalFrequencyValue);
            binary = new BinaryInputsViewModel();
            binary.Load();
            Assert.Equal("Breaker", binary.Inputs[0].Name);
            Assert.Equal(20, binary.Inputs[0].DebouncingTime);
            Assert.Equal("10.1.2.3", Parameters.ActiveConfiguration.IPAddress);
            synchronization = new SynchronizationViewModel();
            synchronization.Load();
            Assert.Equal(-5, synchronization.ManualTimeZoneValue);
            Assert.Equal(30, synchronization.ManualTimeZoneMinutesValue);
            var reloaded = new GenericRecorderViewModel();
            reloaded.Load(DR60Configurator.Util.RecorderType.Disturbance);
            Assert.Equal(recorder.Retrigger, reloaded.Retrigger);
            // the continuous recorder is its own node
            var continuous = new GenericRecorderViewModel();
            continuous.Load(DR60Configurator.Util.RecorderType.ContinuousDisturbance);
            // The continuous recorder still holds the other value, so the change reached only the
            // disturbance recorder's node.
            Assert.NotEqual(recorder.Retrigger, continuous.Retrigger);
        }

        [Fact]
        public void AnEquationIsCompiledOnOkAndSavedAndAnIncompleteOneIsRefused()
        {
            var box = TestMessageBox.Register();
            var main = NewConfiguration(box);
            string cid = SaveAs(main, box, "equation.cid");

            var equations = new EquationViewModel();
            // Builds the expression one token at a time, as the editor's buttons do, with the
            // references of the first two binary inputs.
            equations.NewEquationCommand.Execute(null);
            equations.EditExpressionText("DIG/DIGITALGGIO1.Ind1.stVal");
            equations.EditExpressionText("AND");
            equations.EditExpressionText("DIG/DIGITALGGIO1.Ind2.stVal");
            equations.OkCommand.Execute(null);
            Assert.Empty(box.Errors);

            // an expression ending with an operator: the compiler refuses it, nothing is saved
            equations.NewEquationCommand.Execute(null);
            equations.EditExpressionText("DIG/DIGITALGGIO1.Ind1.stVal");
            equations.EditExpressionText("OR");
            equations.OkCommand.Execute(null);
            Assert.Equal(new[] { Resources.Unable_to_compile_the_equation_Please_check_the_log }, box.Errors);

            Assert.True(main.SaveFile());
            Assert.Equal(DR60Configurator.Util.DR60Result.Success, main.Open(cid));
            EquationObject equation = Equation.Load().Single();
            // Only the first equation was saved. It is named EQ0, and its references are stored as
            // DIGIN1 and DIGIN2.
            Assert.Equal(("EQ0", "DIGIN1 AND DIGIN2"), (equation.Name, equation.ExpressionValue));
        }

        [Fact]
        public void AnEnabledStatisticsRowOfTheAdvancedCircuitsIsSavedAndReopened()
        {
            var box = TestMessageBox.Register();
            var main = NewConfiguration(box);
            string cid = SaveAs(main, box, "statistics.cid");
            var circuits = new AnalogCircuitsViewModel();
            circuits.Load();
            var circuit = NewCircuit(circuits);
            // Run before the advanced view model is built from the circuit.
            circuits.VerifyCircuitType(circuit);
            var advanced = new AdvancedCircuitsViewModel(circuit, circuits.AvailableRFLOInstances, circuits.NominalFrequencyValue);
            // Enabling the Min row asks for a minimum statistic on the circuit.
            advanced.Rows.Single(r => r.Type == DR60Configurator.Util.MeasurementsType.Min).Enabled = true;
            // The advanced dialog is confirmed before the circuits page, whose OK then saves both.
            advanced.OkCommand.Execute(null);
            circuits.OkCommand.Execute(null);
            Assert.True(main.SaveFile());

            Assert.Equal(DR60Configurator.Util.DR60Result.Success, main.Open(cid));
            // The enabled row shows up as a TRE node with the prefix MIN.
            Assert.Contains(Parameters.ActiveConfiguration.GetLDevice("TRE").LN, l => l.prefix == "MIN");
            circuits = new AnalogCircuitsViewModel();
            circuits.Load();
            // Rebuilt from the reloaded circuit, so the enabled row must come from the saved file.
            advanced = new AdvancedCircuitsViewModel(circuits.Circuits[0], circuits.AvailableRFLOInstances, circuits.NominalFrequencyValue);
            Assert.True(advanced.Rows.Single(r => r.Type == DR60Configurator.Util.MeasurementsType.Min).Enabled);
        }

        [Fact]
        public void RecorderPeriodsAndTransducerScaleAndOffsetComeBackWithinTheTemplatesLimits()
        {
            var box = TestMessageBox.Register();
            // the default part number has the trend recorder; a DC board brings the transducers
            var main = NewConfiguration(box, new CortecViewModel { SelectedFlexibleInputsOutputs_2 = "DC" });
            string cid = SaveAs(main, box, "trend.cid");

            var trend = new TrendRecorderViewModel();
            trend.Load();
            trend.CalculationPeriod = 15;
            trend.AggregationPeriod = 12;
            // The first TGSN statistics node in TRE supplies a measure reference of the form
            // @TRE/{prefix}{class}{inst}.GenMv.mag.f.
            tLN statistic = Parameters.ActiveConfiguration.GetLDevice("TRE").LN.First(l => l.lnType == "TGSN_STATISTICS_TYPE");
            string measure = $"@TRE/{statistic.prefix}{statistic.lnClass}{statistic.inst}.GenMv.mag.f";
            trend.MeasuresList.Add(measure);
            trend.Save();
            // the circuits page saved afterwards keeps the trend's measures
            var circuits = new AnalogCircuitsViewModel();
            circuits.Load();
            circuits.OkCommand.Execute(null);
            var transducers = new TransducerChannelsViewModel();
            transducers.Load();
            transducers.Rows[0].ScaleFactor.ParameterValue = 2.5m;
            transducers.Rows[0].Offset.ParameterValue = -0.75m;
            // The first transducer row gets a scale of 2.5 and an offset of -0.75, both checked
            // after the reload.
            transducers.OkCommand.Execute(null);
            // the SOE page's model (its view model holds the window): aggregation period in minutes
            var soe = new Recorder(DR60Configurator.Util.RecorderType.Soe);
            soe.LoadSOE();
            soe.AggregationPeriod.ParameterValue = 720;
            // Validated before it is saved, as the SOE page does.
            soe.ValidateSOE();
            soe.SaveSOE();

            Assert.Empty(box.Errors);
            Assert.True(main.SaveFile());
            Assert.Equal(DR60Configurator.Util.DR60Result.Success, main.Open(cid));
            soe = new Recorder(DR60Configurator.Util.RecorderType.Soe);
            soe.LoadSOE();
            Assert.Equal(720m, soe.AggregationPeriod.ParameterValue);
            soe.AggregationPeriod.ParameterValue = soe.AggregationPeriod.ParameterMax + 1;
            // One step above the template's maximum fails validation.
            Assert.ThrowsAny<System.Exception>(() => soe.ValidateSOE());
            trend = new TrendRecorderViewModel();
            trend.Load();
            Assert.Equal(new[] { 15, 12 }, new[] { trend.CalculationPeriod, trend.AggregationPeriod });
            Assert.Contains(measure, trend.MeasuresList);
            // an empty <Val/> on a number loads as 0 instead of stopping the load
            var trendNode = Parameters.ActiveConfiguration.GetLDevice("TRE").LN.First(l => l.prefix == "TREND");
            // Clears the value of the trend node's MaxTmms step size; loading the trend page must
            // still succeed.
            trendNode.DOI.First(d => d.name == "MaxTmms").DAI.First(a => a.name == "stepSize").Val[0].Value = null;
            new TrendRecorderViewModel().Load();
            transducers = new TransducerChannelsViewModel();
            transducers.Load();
            Assert.Equal(new decimal?[] { 2.5m, -0.75m }, new[] { transducers.Rows[0].ScaleFactor.ParameterValue, transducers.Rows[0].Offset.ParameterValue });
            // a channel whose name plate has no "d" still loads, and so do the channels after it
            tDOI namePlate = Parameters.ActiveConfiguration.GetLDevice("MET").LN.First(l => l.lnClass == "TGSN").DOI.First(d => d.name == "NamPlt");
            // Removes the "d" attribute from the name plate of the first TGSN node in MET.
            namePlate.DAI = namePlate.DAI.Where(a => a.name != "d").ToArray();
            var channels = new TransducerChannels();
            channels.Load();
            // The model still loads one channel for each transducer row.
            Assert.Equal(transducers.Rows.Count, channels.Channels.Count);

            trend.AggregationPeriod = trend.AggregationPeriodMax + 1;
            // An aggregation period over its maximum makes Save throw.
            Assert.Throws<System.Exception>(() => trend.Save());
        }

        [Fact]
        public void ReportIsWrittenAsPdfWhereTheUserSavesIt()
        {
            var box = TestMessageBox.Register();
            var main = NewConfiguration(box);
            box.FileToSave = Path.Combine(Path.GetTempPath(), "dr60tests", "vm", "report.pdf");
            Directory.CreateDirectory(Path.GetDirectoryName(box.FileToSave));
            // Deletes any old report, so the file checked below can only come from this export.
            File.Delete(box.FileToSave);

            Assert.True(main.ExportConfigurationAsPDF());
            Assert.Empty(box.Errors);

            PdfDocument report = PdfReader.Open(box.FileToSave, PdfDocumentOpenMode.Import);
            // The first outline holds one child, the configuration version.
            Assert.Equal($"{Resources.Configuration_Version} 2.5", report.Outlines[0].Outlines.Single().Title);
            // After the first two outlines come the report's main sections, in this order.
            Assert.Equal(new[] { Resources.General, Resources.Analog, Resources.Binary, Resources.Communication, Resources.Synchronization, Resources.Recording, Resources.Triggering },
                report.Outlines.Skip(2).Select(o => o.Title));
            // Outline 4 is the Binary section, the third after the two skipped.
            Assert.Contains(report.Outlines[4].Outlines, o => o.Title == Resources.Binary_Inputs);

            // a landscape page after a landscape page opens no empty portrait section (a blank page)
            var landscape = new[] { "A", "B" }.Select(t => new DR60Configurator.Util.PDFPage { TitlePage = t, SectionPage = new List<DR60Configurator.Util.PDFSection> { new DR60Configurator.Util.PDFSection { Subtitle = t + "1", IsHorizontal = true } } }).ToList();
            Assert.DoesNotContain(DR60Configurator.Util.PDFManager.CreateDocument(landscape).Sections.Cast<MigraDocCore.DocumentObjectModel.Section>(), s => s.Elements.Count == 0);
        }
    }
}
