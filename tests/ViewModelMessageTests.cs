/*
 * Checks that view models react to each other's mediator messages: a language change from the
 * start window, ticking a measure group past its limit, and toggling an advanced circuit row. Each
 * test registers a fresh test message box first, and the collection attribute keeps these tests
 * from running in parallel with other tests in the same collection.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using DR60Configurator.Model;
using DR60Configurator.Objects;
using DR60Configurator.ViewModel;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Messages one view model sends through the mediator reach the view models that listen for them
    /// </summary>
    [Collection("ui services")]
    public class ViewModelMessageTests
    {
        [Fact]
        public void ChangingTheLanguageRelabelsOpenViewModels()
        {
            var box = TestMessageBox.Register();
            // The UI culture is saved here and restored in the finally block, so a language change
            // cannot leak into later tests.
            CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
            var start = new StartWindowViewModel("en-US");
            try
            {
                var identification = new IdentificationViewModel();
                var changed = new List<string>();
                identification.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

                start.ChangeLanguageCommand.Execute("pt-BR");
                // An empty property name is the standard notification that all properties changed,
                // which is how the identification view model relabels itself.
                Assert.Contains(string.Empty, changed);
                Assert.True(start.PtBRLanguageChecked);
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = culture;
                // The null-conditional calls skip broadcast connections that were never opened.
                Parameters.BroadcastCommunication?.Disconnect();
                Parameters.BroadcastCommunication2?.Disconnect();
            }
        }

        [Fact]
        public void TickedMeasuresAreCountedAndOneOverTheLimitIsRefusedOnce()
        {
            var box = TestMessageBox.Register();
            ViewModelTests.NewConfiguration(box);
            var setting = new MeasuresSettingViewModel("Recorder", new List<string>(), DR60Configurator.Util.RecorderType.Disturbance);
            MeasuresHierarchicalObjectViewModel inputs = setting.TreeItems[0].Children[0];
            inputs.IsChecked = true;
            // With an empty initial selection, ticking the first child of the first tree item
            // leaves "127" reported as available.
            Assert.Equal("127", setting.AvailableMeasures);

            // Starting with 128 copies of one measure puts the selection over the limit, so the
            // same tick must be refused with exactly one error, the box must stay unticked, and
            // the item must remain changeable.
            setting = new MeasuresSettingViewModel("Recorder", Enumerable.Repeat("@DIG/GGIO1.Ind1", 128).ToList(), DR60Configurator.Util.RecorderType.Disturbance);
            inputs = setting.TreeItems[0].Children[0];
            inputs.IsChecked = true;
            Assert.Single(box.Errors);
            Assert.False(inputs.IsChecked);
            Assert.True(inputs.Data.CanChanged);
        }
    
        [Fact]
        public void TogglingAnAdvancedCircuitRowRecountsTheEnabledPmus()
        {
            var box = TestMessageBox.Register();
            ViewModelTests.NewConfiguration(box);
            var circuits = new AnalogCircuitsViewModel();
            circuits.Load();
            circuits.NewCircuitCommand.Execute(null);
            var advanced = new AdvancedCircuitsViewModel(circuits.Circuits[0], circuits.AvailableRFLOInstances, circuits.NominalFrequencyValue);
            var changed = new List<string>();
            advanced.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            // Flipping the current value guarantees a change, whatever the row's default is.
            advanced.Rows[0].Enabled = !advanced.Rows[0].Enabled;
            Assert.Contains("EnabledPMUsNumber", changed);

            // a circuit removed earlier is not freed again when another one is removed, so the
            // next new circuits do not share an instance
            circuits.NewCircuitCommand.Execute(null);
            circuits.RemoveCircuits(new List<AnalogCircuitObject> { circuits.Circuits[0] });
            circuits.NewCircuitCommand.Execute(null);
            circuits.RemoveCircuits(new List<AnalogCircuitObject> { circuits.Circuits[0] });
            circuits.NewCircuitCommand.Execute(null);
            circuits.NewCircuitCommand.Execute(null);
            // The list starts with one circuit. Each add-then-remove pair leaves one, and the last
            // two adds make three, so three distinct class-plus-instance keys are expected.
            Assert.Equal(3, circuits.Circuits.Select(o => o.LnClass + o.Instance).Distinct().Count());
        }
    }
}
