using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using Components.ConfigurationHistory.Model;
using Components.DNP3.Model;
using Components.GOOSE.Model;
using Connections.Base;
using Connections.Kermit;
using Connections.SSHNet;
using DR60Configurator.Connections;
using DR60Configurator.Extra;
using DR60Configurator.Model;
using DR60Configurator.Objects;
using DR60Configurator.Util;
using DR60DriverBase;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Jobs that talk to the stand-in device (stubs/device/setup.sh, started by .ci/run) on
    /// 127.0.0.1 through the program's own setting
    /// </summary>
    [Collection("ui services")]
    public class DeviceTests
    {
        // stubs/device/setup.sh and stubs/device/accounts
        private const string Cortec = "DR601OB1B1P1P1P1P11F1020A";
        /// <summary>
        /// The serial number the licence file must carry, checked against EquipmentInfo.Serial.
        /// </summary>
        private const string Serial = "SN0001";

        public DeviceTests()
        {
            try
            {
                // The probe only connects, and the socket closes at once. A SocketException means
                // nothing is listening on the SSH port.
                using (var probe = new TcpClient())
                {
                    probe.Connect("127.0.0.1", 22);
                }
            }
            catch (SocketException)
            {
                throw new InvalidOperationException("The stand-in device is not running: start it as root with 'bash stubs/device/setup.sh'.");
            }

            // xUnit builds a new instance for each test, so this resets the static settings that
            // the serial test changes.
            Settings.IpAddress = "127.0.0.1";
            Settings.Protocol = CommunicationProtocol.SSH;
            // GetIpAddress probes the active configuration's own addresses when 127.0.0.1 is not one of them
            Parameters.ActiveConfiguration = null;
        }

        private static DR60Result Connect(string user, string password)
        {
            // OpenConnection takes its credentials from Parameters, so they must be set before the
            // call.
            Parameters.User = user;
            Parameters.Password = password;
            return ConfigurationTransfer.OpenConnection(true);
        }

        [Fact]
        public void LoginReadsTheDeviceInfoAndAWrongPasswordIsRefused()
        {
            // A refused login must leave IsConnected false. The user is passed in upper case and
            // the connection reports it in lower case.
            Assert.Equal(DR60Result.AuthenticationFail, Connect("CFG", "wrong-password"));
            Assert.False(Parameters.IsConnected);

            Assert.Equal(DR60Result.Success, Connect("CFG", "cfg-pass1"));
            Assert.Equal("cfg", Parameters.CommunicationConnection.User);
            // These values are the ones the device is set up with.
            Assert.Equal(Cortec, EquipmentInfo.Cortec);
            Assert.Equal("2.5", EquipmentInfo.CfgVer);
            Assert.Equal("02A05.0", EquipmentInfo.FwRev);
            Assert.Equal("A", EquipmentInfo.HwRev);
            Assert.Equal("DEVICE1", EquipmentInfo.IedName);
            Assert.Equal(Serial, EquipmentInfo.Serial);
        }

        [Fact]
        public void SentConfigurationMatchesOnTheDeviceAndIsReceivedBack()
        {
            Assert.Equal(DR60Result.Success, Connect("CFG", "cfg-pass1"));

            // a new configuration, as MainWindowViewModel.OpenDefaultConfiguration and Open make it
            IDriver driver = Drivers.DriverConstructor.Create(2.5m);
            Assert.True(driver.GenerateTemplate(Constants.DEFAULT_ICD_FILE, Cortec, Statistics.CreateTGSNStatisticsLogicalNodes));
            Parameters.ActiveDriver = driver;
            Parameters.SelectedPartNumber = Cortec;
            Parameters.ActiveConfiguration = new Configuration(Constants.DEFAULT_ICD_FILE);
            Parameters.ActiveStructuredTextConfiguration = new StructuredTextConfiguration(Utility.GetSTFileName(Constants.DEFAULT_ICD_FILE));
            Parameters.ActiveExternalReferences = new ExternalReference(Utility.GetExtRefFileName(Constants.DEFAULT_ICD_FILE));
            Parameters.ActiveDNP3Config = new DNP3Configuration(Components.DNP3.Util.Utilities.GetDNP3FileName(Constants.DEFAULT_ICD_FILE));
            var identification = new Identification();
            identification.Load();
            // Ticks make the location differ on every run, so reading it back later proves this
            // send reached the device.
            string location = "Bay " + DateTime.Now.Ticks;
            identification.Location = location;
            identification.Save();

            // the device refuses the update to the monitoring account: the history entry is taken back
            var mon = new SSHNetConnection("127.0.0.1", "mon", "mon-pass1");
            Assert.Equal(Result.Success, mon.Connect());
            int entries = ConfigurationHistoryManager.GetItems(Parameters.ActiveConfiguration.Header()).Count();
            Assert.NotEqual(DR60Result.Success, ConfigurationTransfer.SendConfiguration(mon, Parameters.ActiveDriver, "refused"));
            mon.Disconnect();
            Assert.Equal(entries, ConfigurationHistoryManager.GetItems(Parameters.ActiveConfiguration.Header()).Count());
            // After the refused send, the device still differs from the local configuration. After
            // the accepted send below, MatchCfg reports Success and the status check passes.
            Assert.Equal(DR60Result.ConfigurationDifferent, ConfigurationTransfer.MatchCfg(Parameters.CommunicationConnection));

            Assert.Equal(DR60Result.Success, ConfigurationTransfer.SendConfiguration(Parameters.CommunicationConnection, Parameters.ActiveDriver, "sent by test"));
            Assert.Equal(DR60Result.Success, ConfigurationTransfer.MatchCfg(Parameters.CommunicationConnection));
            Assert.Equal(DR60Result.Success, ConfigurationStatus.Execute(Parameters.CommunicationConnection));

            Assert.Equal(DR60Result.Success, ConfigurationTransfer.ReceiveConfiguration(Parameters.CommunicationConnection));
            // ReceiveConfiguration writes configuration.cid under TEMP_PATH. Loading that file as
            // the active configuration lets Identification read the location back, and the last
            // history entry must hold the text given to SendConfiguration.
            Parameters.ActiveConfiguration = new Configuration(Path.Combine(Constants.TEMP_PATH, "configuration.cid"));
            var received = new Identification();
            received.Load();
            Assert.Equal(location, received.Location);
            Assert.Equal(Cortec, Parameters.ActiveConfiguration.Model);
            Assert.Equal("sent by test", Parameters.ActiveConfiguration.Header().History.Last().what);
            // Cleared so later tests start with no active configuration.
            Parameters.ActiveConfiguration = null;
        }

        [Fact]
        public void EventLogIsReadNewestFirstAndSaved()
        {
            Assert.Equal(DR60Result.Success, Connect("CFG", "cfg-pass1"));
            var records = new List<LogObject>();

            // ReadLogRecords fills the list passed by ref, and the expected codes are in
            // newest-first order.
            Assert.Equal(DR60Result.Success, Log.ReadLogRecords(Parameters.CommunicationConnection, ref records));

            Assert.Equal(new[] { "LA01", "LS01", "LC01", "LS01" }, records.Select(r => r.Code));
            Assert.Equal("adm", records[0].Parameters.Single());
            Assert.Equal(new DateTime(2024, 1, 2, 8, 0, 5, 250), records[2].TimeStamp);
            // The folder is created first, and SaveLogFile writes into it.
            string file = Path.Combine(Path.GetTempPath(), "dr60tests", "log.txt");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            Assert.True(Log.SaveLogFile(file, records));
            string[] lines = File.ReadAllLines(file);
            Assert.Equal("DEVICE1", lines[0]);
            // The expected layout is the IED name on the first line and nine lines in all for the
            // four records. Line index 7 starts with record number 3 and shows its time to the
            // millisecond.
            Assert.Equal(9, lines.Length);
            Assert.StartsWith("3    ", lines[7]);
            Assert.Contains("08:00:05.250", lines[7]);
        }

        [Fact]
        public void LicenceIsSentAndApplied()
        {
            Assert.Equal(DR60Result.Success, Connect("ADM", "adm-pass1"));
            // The licence holds the serial and the part number with its last two characters
            // replaced by 0B, so the change shows in the Cortec read back afterwards.
            string licence = SclTests.Write("license.dat", Serial + "\n" + Cortec.Substring(0, 23) + "0B\n");

            // the checks of LicenseUpdateViewModel.ValidateLicense, then its send
            Assert.Equal(DR60Result.Ok, LicenseManagement.LoadInfo(licence));
            Assert.Equal(EquipmentInfo.Serial, LicenseManagement.Serial);
            string backup = Path.Combine(Path.GetTempPath(), "dr60tests", "backup");
            // Backs up the four configuration files before the licence is sent, and the cid copy
            // must exist.
            Assert.Equal(DR60Result.Ok, ConfigurationTransfer.MakeConfigurationBackup(backup + ".cid", backup + ".st", backup + ".extref", backup + ".xml"));
            Assert.True(File.Exists(backup + ".cid"));
            Assert.Equal(DR60Result.Ok, RunCommand.SendLicense(Parameters.CommunicationConnection, licence));
            // Info is read again so that EquipmentInfo.Cortec reflects the applied licence.
            Assert.Equal(DR60Result.Ok, EquipmentInfo.ReadInfo(Parameters.CommunicationConnection));
            Assert.Equal(Cortec.Substring(0, 23) + "0B", EquipmentInfo.Cortec);

            Assert.Equal(DR60Result.Ok, RunCommand.RebootEquipment(Parameters.CommunicationConnection));

            // Sends the full part number again, so the device ends with the part number the login
            // test expects.
            File.WriteAllText(licence, Serial + "\n" + Cortec + "\n");
            Assert.Equal(DR60Result.Ok, RunCommand.SendLicense(Parameters.CommunicationConnection, licence));
        }

        [Fact]
        public void SerialLoginReadsTheDeviceInfoAndReceivesTheConfigurationOverTheLine()
        {
            // the cable: COM1 where the program opens it, linked to the stand-in device's serial line (README)
            Settings.Protocol = CommunicationProtocol.Serial;
            // Port 1 is opened as COM1 in the working directory, and the symbolic link joins that
            // name to the device's serial line. Any earlier link is deleted first, because
            // CreateSymbolicLink throws if the name already exists.
            Settings.Port = "1";
            File.Delete("COM1");
            File.CreateSymbolicLink("COM1", "/dev/standin-device-serial");

            // A direct serial login with a wrong password returns LOGIN_INCORRECT. Through
            // Connect, the only requirement is that the result is not Success.
            Assert.Equal(DR60Result.LOGIN_INCORRECT, KermitConnections.ConnectSerial("cfg", "wrong-password"));
            Assert.NotEqual(DR60Result.Success, Connect("CFG", "wrong-password"));
            Assert.False(Parameters.IsConnected);
            Assert.Equal(DR60Result.Success, Connect("CFG", "cfg-pass1"));
            IConnection kermit = Parameters.CommunicationConnection;
            Assert.IsType<KermitConnection>(kermit);
            Assert.Equal(Serial, EquipmentInfo.Serial);
            Assert.Equal(DR60Result.Success, ConfigurationTransfer.ReceiveConfiguration(kermit));
            // The received file must match the device's stored configuration byte for byte.
            Assert.Equal(File.ReadAllBytes("/config/cfg.cid"), File.ReadAllBytes(Path.Combine(Constants.TEMP_PATH, "configuration.cid")));
            string output = string.Empty;
            // A failing command returns Failed, and its error text still comes back in output.
            Assert.Equal(Result.Failed, kermit.RunCommand("/bin/ls /config/missing", ref output));
            Assert.Contains("missing", output);

            // a closed link is reported, not waited on
            kermit.Disconnect();
            Assert.Equal(Result.ConnectionClosed, kermit.RunCommand("/bin/true", ref output));
            // Sending a file over the closed link gives the same ConnectionClosed as running a
            // command.
            Assert.Equal(Result.ConnectionClosed, kermit.SendFile("x", "y"));
        }
    }
}
