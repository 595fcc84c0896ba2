using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Components.ConfigurationHistory.ViewModel;
using DR60Configurator.Extra;
using DR60Configurator.Model;
using DR60Configurator.ViewModel;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The device jobs from their view models against the stand-in device (stubs/device)
    /// </summary>
    [Collection("ui services")]
    public class ViewModelDeviceTests
    {
        /// <summary>
        /// Polls every 200 ms for up to 90 seconds, then asserts the condition once more so that a
        /// timeout fails the test.
        /// </summary>
        internal static void WaitFor(Func<bool> done)
        {
            var watch = Stopwatch.StartNew();
            while (!done() && watch.Elapsed < TimeSpan.FromSeconds(90))
            {
                Thread.Sleep(200);
            }
            Assert.True(done());
        }

        /// <summary>
        /// A saved configuration of the stand-in device's part number whose ETH0 is the address the
        /// program connects to, with a configuration user logged in
        /// </summary>
        internal static MainWindowViewModel DeviceConfiguration(TestMessageBox box)
        {
            var cortec = new CortecViewModel();
            // The first primary function is selected and the list updated before CheckCortecInputs
            // is asked to accept the selection.
            cortec.PrimaryFunctionsItemSource[0].IsSelected = true;
            cortec.UpdatePrimaryList();
            Assert.True(cortec.CheckCortecInputs());
            cortec.SetSelectedConfigVersion(2.5m);
            var main = new MainWindowViewModel();
            // The default configuration becomes Parameters.ActiveConfiguration, which the next
            // lines edit directly.
            main.OpenDefaultConfiguration();

            // the stand-in device answers on loopback, which the Ethernet editor refuses as reserved
            Parameters.ActiveConfiguration.SCLObject.Configuration.Communication.SubNetwork.Where(n => n.ConnectedAP != null).SelectMany(n => n.ConnectedAP)
                .First(ap => ap.apName == "ETH0").Address.P.First(p => p.type == "IP").Value = "127.0.0.1";
            // Network settings are taken again from the edited configuration; an empty error list
            // shows nothing was refused.
            Parameters.SetActiveNetworkConfiguration();
            Assert.Empty(box.Errors);
            // The configuration is saved as device.cid before any send.
            ViewModelTests.SaveAs(main, box, "device.cid");

            Settings.Protocol = DR60Configurator.Util.CommunicationProtocol.Ethernet;
            Settings.IpAddress = "127.0.0.1";
            // Credentials of the configuration user the send logs in with.
            Parameters.User = "CFG";
            Parameters.Password = "cfg-pass1";
            return main;
        }

        [Fact]
        public void SendTakesTheDevicesIdentityAndAddsAHistoryEntry()
        {
            var box = TestMessageBox.Register();
            var main = DeviceConfiguration(box);
            var history = new ConfigurationHistoryViewerViewModel();
            // History is read from the configuration header and is empty before the first send.
            history.Load(Parameters.ActiveConfiguration.Header());
            Assert.Empty(history.Rows);

            main.StartSendConfiguration("sent by the test");
            // Waits for at least one message and for the process flag to clear, since the send
            // runs in the background.
            WaitFor(() => box.Infos.Count + box.Errors.Count > 0 && !Parameters.ProcessRunning);
            Assert.Empty(box.Errors);
            // The one new entry carries the text given to the send; the rows loaded before the
            // send show it.
            Assert.Equal("sent by the test", Assert.Single(history.Rows).What);
            var identification = new IdentificationViewModel();
            identification.Load();
            // SN0001 is the serial read from the device.
            Assert.Equal("SN0001", identification.SerialNumber);

        }
    
        [Fact]
        public void LicenceForAnotherSerialIsRefusedAfterTheAdministratorLogsIn()
        {
            var box = TestMessageBox.Register();
            // No open configuration and no connection, so the licence job starts on its own.
            Parameters.ActiveConfiguration = null;
            Parameters.CommunicationConnection = null;
            Settings.Protocol = DR60Configurator.Util.CommunicationProtocol.Ethernet;
            Settings.IpAddress = "127.0.0.1";
            // The licence names serial SN9999, not the device's SN0001.
            box.FileToOpen = SclTests.Write("licence.dat", "SN9999\nDR601OB1B1P1P1P1P11F1020A\n");
            var licence = new LicenseUpdateViewModel();
            // Login goes through this event; the handler supplies administrator credentials
            // instead of a dialog.
            licence.OpenDialogRequested += (s, e) =>
            {
                Parameters.User = "ADM";
                Parameters.Password = "adm-pass1";
            };
            licence.SelectFileCommand.Execute(null);

            licence.OkCommand.Execute(null);
            // The job ends with an error, and waiting stops only once the process flag has also
            // cleared.
            WaitFor(() => box.Errors.Count > 0 && !Parameters.ProcessRunning);
            // The device's own serial is read as SN0001 during the job.
            Assert.Equal("SN0001", EquipmentInfo.Serial);
            // The single error ends with the invalid serial number text from the resources.
            Assert.EndsWith(DR60Configurator.Util.Properties.Resources.Invalid_Serial_Number, Assert.Single(box.Errors));
        }
    }
}
