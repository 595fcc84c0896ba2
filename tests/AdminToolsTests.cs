using System;
using System.Collections.Generic;
using System.Formats.Tar;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Components.Base.ViewModel;
using Components.Radius.ViewModel;
using Connections.Base;
using Connections.SSHNet;
using DR60Configurator.Extra;
using DR60Configurator.Model;
using DR60Configurator.Util;
using DR60Configurator.ViewModel;
using DR60Configurator.ViewModel.Radius;
using Xunit;
using Texts = DR60Configurator.Util.Properties.Resources;

namespace Tests
{
    /// <summary>
    /// The admin tools (device passwords, RADIUS, firmware update) from the view models of AdminToolsWindow against the stand-in device
    /// </summary>
    [Collection("ui services")]
    public class AdminToolsTests
    {
        /// <summary>
        /// xUnit builds a new instance for each Fact, so this runs before every test and drops any
        /// connection, login or configuration a previous test left in the static state.
        /// </summary>
        public AdminToolsTests()
        {
            Settings.Protocol = CommunicationProtocol.Ethernet;
            Settings.IpAddress = "127.0.0.1";
            Parameters.ActiveConfiguration = null;
            Parameters.CommunicationConnection = null;
            Parameters.IsConnected = false;
            Parameters.User = null;
            Parameters.Password = null;
        }

        /// <summary>
        /// No dialog is shown: the handler records the request's parameters and sets
        /// Parameters.User and Parameters.Password as a completed login would. It stays attached
        /// for the view model's whole life, so every later request is recorded too, which lets
        /// tests assert how many logins were asked for.
        /// </summary>
        private static void LogIn(ControlViewModelBase tool, string user, string password, List<object[]> asked)
        {
            tool.OpenDialogRequested += (s, e) =>
            {
                asked.Add(e.Parameters);
                Parameters.User = user;
                Parameters.Password = password;
            };
        }

        [Fact]
        public void ChangedPasswordLogsInOnTheDeviceAndItsWebLogin()
        {
            var box = TestMessageBox.Register();
            var asked = new List<object[]>();
            var access = new AccessControlViewModel { MonitoringPassword = "mon-new-pass", ConfirmMonitoringPassword = "mon-new-pass" };
            // with no connection the configuration user logs in to change the monitoring password
            LogIn(access, "CFG", "cfg-pass1", asked);
            access.ApplyMonPasswordCommand.Execute(null);
            try
            {
                // The command completes in the background, so this polls until some message
                // appears and the process flag has cleared.
                ViewModelDeviceTests.WaitFor(() => box.Infos.Count + box.Errors.Count > 0 && !Parameters.ProcessRunning);
                Assert.Equal(new[] { Texts.Password_changed_successfully }, box.Infos.Concat(box.Errors));
                Assert.Equal(new object[] { WindowType.Mini_Open_Connection, "CFG" }, Assert.Single(asked));
                // A separate login as mon with the new password shows that the device account
                // changed, not just the view model's fields.
                var mon = new SSHNetConnection("127.0.0.1", "mon", "mon-new-pass");
                Assert.Equal(Result.Success, mon.Connect());
                string users = string.Empty;
                Assert.Equal(Result.Success, mon.RunCommand("/bin/cat /etc/lighttpd/lighttpd.user", ref users));
                mon.Disconnect();
                // Expected line in lighttpd's htdigest form, user:realm:hex MD5 of
                // "user:realm:password" in lowercase; here the hash input is "mon:Password
                // protected area:mon-new-pass".
                string digest = Convert.ToHexString(MD5.HashData(Encoding.ASCII.GetBytes("mon:Password protected area:mon-new-pass"))).ToLower();
                Assert.Contains("mon:Password protected area:" + digest, users.Split('\n'));
            }
            finally
            {
                // Runs even when an assertion fails: it resets mon to "mon-pass1" both in the
                // system account (a crypt hash given to usermod -p) and in the web login file, so
                // reruns and other tests start from the same passwords.
                string data = string.Empty;
                RunCommand.Execute(Parameters.CommunicationConnection, string.Format("sudo /usr/sbin/usermod -p '{0}' mon", Utility.Crypt("mon-pass1")), ref data);
                RunCommand.Execute(Parameters.CommunicationConnection, string.Format("sudo /bin/updatelighttpd '{0}' mon", Utility.WebHash("mon", "Password protected area", "mon-pass1")), ref data);
            }
        }

        [Fact]
        public void ShortOrUnconfirmedPasswordIsRefusedBeforeAnyLogin()
        {
            var box = TestMessageBox.Register();
            var asked = new List<object[]>();
            var focused = new List<object>();
            // "cfg-1" has 5 characters, one below the 6-character minimum in the expected error;
            // the administration password has no confirmation, so it cannot match.
            var access = new AccessControlViewModel { ConfigurationPassword = "cfg-1", ConfirmConfigurationPassword = "cfg-1", AdministrationPassword = "adm-pass2" };
            LogIn(access, "ADM", "adm-pass1", asked);
            access.FocusRequested += (s, e) => focused.Add(e.Parameters[0]);

            access.ApplyCfgPasswordCommand.Execute(null);
            access.ApplyAdmPasswordCommand.Execute(null);

            // The errors come in the order the commands ran, and focus moves to the field to
            // correct in each case: the short password itself and the missing confirmation.
            Assert.Equal(new[] { string.Format(Texts.The_password_must_be_at_least_X_characters_long, 6), Texts.Passwords_do_not_match }, box.Errors);
            Assert.Equal(new object[] { "ConfigurationPassword", "ConfirmAdministrationPassword" }, focused);
            // No login request at all shows that both checks run before any connection is
            // attempted.
            Assert.Empty(asked);
            Assert.False(Parameters.ProcessRunning);
        }

        [Fact]
        public void RadiusServerChangedIsSavedAndReadBack()
        {
            var box = TestMessageBox.Register();
            var asked = new List<object[]>();
            // as AdminToolsWindow and RadiusConfigUserControl make it
            var radius = new RadiusConfigViewModel(new RadiusConnectionService());
            LogIn(radius, "ADM", "adm-pass1", asked);
            // The mediator is a shared singleton, so only RadiusLoaded messages sent by this view
            // model are counted; the handler is unregistered in finally so later tests do not keep
            // counting.
            int loaded = 0;
            Action<object> count = o => { if (o == radius) loaded++; };
            Mediator<ViewModelMessages>.Instance.Register(ViewModelMessages.RadiusLoaded, count, false);
            string original = null;
            try
            {
                radius.Reload();
                ViewModelDeviceTests.WaitFor(() => loaded == 1 && radius.Enable);
                Assert.Equal(new object[] { 3, "ADM" }, Assert.Single(asked));
                original = string.Join(" ", radius.Rows.Select(r => string.Format("{0} '{1}' {2}", r.Server, r.Secret, r.Timeout)));
                RadiusConfigRowViewModel first = radius.Rows[0];
                Assert.Equal("127.0.0.1", first.Server);
                first.Secret = "changed1";
                first.Timeout = 2;

                radius.Save();
                // the save notifies once, then reads the servers back
                ViewModelDeviceTests.WaitFor(() => loaded == 3 && radius.Enable);
                Assert.Empty(box.Errors);
                Assert.Single(asked);
                // The row rebuilt from the device prints without quotes, and NotSame shows the
                // list was replaced by what the device returned rather than kept from the edited
                // row.
                Assert.Equal("127.0.0.1 changed1 2", Assert.Single(radius.Rows).ToString());
                Assert.NotSame(first, radius.Rows[0]);
            }
            finally
            {
                Mediator<ViewModelMessages>.Instance.Unregister(ViewModelMessages.RadiusLoaded, count);
                string data = string.Empty;
                // original stays null when the first load never completed, and then there is
                // nothing to restore.
                if (original != null)
                {
                    RunCommand.Execute(Parameters.CommunicationConnection, "sudo radiusupdate " + original, ref data);
                }
            }
        }

        /// <summary>
        /// A signed firmware package: a gzipped tar holding firmware.fw, a tar of version, model and cfgver
        /// </summary>
        private static string FirmwarePackage(string name, string version, string model)
        {
            // The inner tar holds three ASCII entries, each its value plus a newline, so version
            // "02A05.1" is stored as "02A05.1\n"; cfgver is always "2.5".
            string fw = SclTests.Write("firmware.fw", "");
            // With leaveOpen false, disposing the writer closes the file, so firmware.fw is
            // complete before the outer archive reads it.
            using (var tar = new TarWriter(File.Create(fw), TarEntryFormat.Ustar, false))
            {
                foreach (var part in new[] { new[] { "version", version }, new[] { "model", model }, new[] { "cfgver", "2.5" } })
                {
                    tar.WriteEntry(new UstarTarEntry(TarEntryType.RegularFile, part[0]) { DataStream = new MemoryStream(Encoding.ASCII.GetBytes(part[1] + "\n")) });
                }
            }
            string sfw = SclTests.Write(name, "");
            // The tar writer is disposed before the gzip stream, so the archive's end is written
            // before the compressed data is flushed and the file closed.
            using (var gzip = new GZipStream(File.Create(sfw), CompressionLevel.Optimal))
            using (var tar = new TarWriter(gzip, TarEntryFormat.Ustar, false))
            {
                tar.WriteEntry(fw, "firmware.fw");
            }
            return sfw;
        }

        /// <summary>
        /// Attaches the ADM login answer, sets the file the test box hands back when a file is to
        /// be opened, and runs the select command, so the returned view model already holds the
        /// package.
        /// </summary>
        private static FirmwareUpdateViewModel SelectFirmware(TestMessageBox box, string package, List<object[]> asked)
        {
            var update = new FirmwareUpdateViewModel();
            LogIn(update, "ADM", "adm-pass1", asked);
            box.FileToOpen = package;
            update.SelectFileCommand.Execute(null);
            return update;
        }

        [Fact]
        public void FirmwareIsUpdatedAndTheDeviceReportsItsVersion()
        {
            var box = TestMessageBox.Register();
            // the device holds a configuration, which the update backs up and sends back (the stand-in starts with a placeholder)
            ViewModelDeviceTests.DeviceConfiguration(box);
            // A configuration is sent first so the update has something of the device's to back
            // up, which the backup folder checks below rely on.
            Assert.Equal(DR60Result.Success, ConfigurationTransfer.OpenConnection(true));
            Assert.Equal(DR60Result.Success, ConfigurationTransfer.SendConfiguration(Parameters.CommunicationConnection, Parameters.ActiveDriver, "before the update"));
            var asked = new List<object[]>();
            var update = SelectFirmware(box, FirmwarePackage("update.sfw", "02A05.1", "DR60"), asked);
            // One second back, so that backups written in the same second as the start still count
            // as new when compared with File.GetLastWriteTime.
            DateTime start = DateTime.Now.AddSeconds(-1);
            update.OkCommand.Execute(null);
            try
            {
                // the update reboots the device and logs in again
                ViewModelDeviceTests.WaitFor(() => box.Errors.Count > 0 || box.Infos.Contains(Texts.Connection_Successfull) && !Parameters.ProcessRunning);
                Assert.Empty(box.Errors);
                Assert.StartsWith(Texts.Updated_firmware_successfully, box.Infos[0]);
                Assert.Contains(Directory.GetFiles(Constants.LOG_BACKUP_PATH), f => File.GetLastWriteTime(f) >= start);
                Assert.Contains(Directory.GetFiles(Constants.CID_BACKUP_PATH, "*.cid"), f => File.GetLastWriteTime(f) >= start);
                Assert.Equal(new object[] { WindowType.LOGIN, "ADM" }, Assert.Single(asked));
                Assert.Equal("02A05.1", EquipmentInfo.FwRev);
                Assert.Equal("DR601OB1B1P1P1P1P11F1020A", EquipmentInfo.Cortec);
            }
            finally
            {
                // Sends a package with version 02A05.0 back, the version the refusal test expects
                // the device to report.
                RunCommand.SendFirmware(Parameters.CommunicationConnection, FirmwarePackage("restore.sfw", "02A05.0", "DR60"), true, true);
            }
        }

        [Fact]
        public void FirmwareForAnotherModelIsRefusedWithNoDeviceChange()
        {
            var box = TestMessageBox.Register();
            var asked = new List<object[]>();
            // The package names model MU32 while the device is a DR60, which the update must
            // refuse.
            var update = SelectFirmware(box, FirmwarePackage("other.sfw", "02A05.1", "MU32"), asked);
            update.OkCommand.Execute(null);

            ViewModelDeviceTests.WaitFor(() => box.Errors.Count > 0 && !Parameters.ProcessRunning);
            Assert.Equal(string.Format("{0}\n{1}", Texts.Unable_to_update_firmware, Texts.The_equipment_model_is_different_than_the_one_currently_installed), Assert.Single(box.Errors));
            // Reading the equipment info again confirms the device still reports 02A05.0, so the
            // refusal left it unchanged.
            Assert.Equal(DR60Result.Ok, EquipmentInfo.ReadInfo(Parameters.CommunicationConnection));
            Assert.Equal("02A05.0", EquipmentInfo.FwRev);
        }
    }
}
