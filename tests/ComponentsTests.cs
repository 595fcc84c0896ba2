/*
 * Exercises two components over real local I/O. The first is the IP recovery scanner's UDP
 * listener, fed by a UdpClient that plays the answering devices. The second is the RADIUS
 * configuration view model, backed by a recording fake of the connection service. Answer builds a
 * fixed 60-byte reply, and Rows polls ProcessMessages repeatedly because the answers arrive
 * asynchronously. Each scanner test uses its own port and disconnects in finally, so a failed
 * assertion still releases the port. For the RADIUS model, the tests treat Enable turning true as
 * the sign that a load or save has finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Components.IPRecoveryTool.Model;
using Components.IPRecoveryTool.Objects;
using Components.Radius.Service;
using Components.Radius.Util;
using Components.Radius.ViewModel;
using Xunit;

namespace Tests
{
    [Collection("ui services")]
    public class ComponentsTests
    {
        /// <summary>
        /// A device's 60-byte answer to the scan, with the device at 10.1.2.<paramref name="host"/>
        /// </summary>
        private static byte[] Answer(byte host)
        {
            byte[] answer = new byte[60];
            new byte[] { 10, 1, 2, host }.CopyTo(answer, 6);
            new byte[] { 255, 255, 255, 0 }.CopyTo(answer, 10);
            new byte[] { 10, 1, 2, 255 }.CopyTo(answer, 14);
            new byte[] { 10, 1, 2, 254 }.CopyTo(answer, 18);
            new byte[] { 0x00, 0x1A, 0x2B, 0x3C, 0x4D, 0x5E }.CopyTo(answer, 22);
            System.Text.Encoding.ASCII.GetBytes("DR60").CopyTo(answer, 44);
            return answer;
        }

        /// <summary>
        /// The rows the scan lists, read until <paramref name="count"/> have come or 5 s have passed
        /// </summary>
        private static List<NetworkObject> Rows(Communication communication, int count)
        {
            var rows = new List<NetworkObject>();
            // Runs at most 50 rounds of 100 ms and returns early once count rows have arrived. If
            // time runs out it returns fewer rows, and the caller's assertion reports the
            // shortfall.
            for (int i = 0; i < 50 && rows.Count < count; i++)
            {
                Thread.Sleep(100);
                rows.AddRange(communication.ProcessMessages());
            }
            return rows;
        }

        [Fact]
        public void IpRecoveryTurnsA60ByteAnswerIntoARowAndDropsOtherSizes()
        {
            // Port 47221 differs from the second test's 47222, so the two listeners never collide.
            var communication = new Communication(47221);
            Assert.True(communication.Connect());
            try
            {
                byte[] answer = Answer(3);
                using (var device = new UdpClient())
                {
                    var to = new IPEndPoint(IPAddress.Loopback, 47221);
                    // The 59-byte prefix must be dropped. The pause keeps it apart from the full
                    // answer, so the single row can only come from the 60-byte packet.
                    device.Send(answer.Take(59).ToArray(), 59, to);
                    Thread.Sleep(200);
                    device.Send(answer, 60, to);
                }

                var row = Assert.Single(Rows(communication, 1));
                Assert.Equal("10.1.2.3", row.IpAddress);
                Assert.Equal("255.255.255.0", row.NetworkMask);
                Assert.Equal("10.1.2.254", row.Gateway);
                Assert.Equal("00:1A:2B:3C:4D:5E", row.MacAddress);
            }
            finally
            {
                communication.Disconnect();
            }
        }

        [Fact]
        public void IpRecoveryListsAnswersThatArriveTogether()
        {
            var communication = new Communication(47222);
            Assert.True(communication.Connect());
            try
            {
                // two devices answer at once: the second answer waits while the first is handled
                using (var device = new UdpClient())
                {
                    var to = new IPEndPoint(IPAddress.Loopback, 47222);
                    device.Send(Answer(3), 60, to);
                    device.Send(Answer(4), 60, to);
                }

                // Arrival order is not fixed, so the addresses are sorted before comparing.
                Assert.Equal(new[] { "10.1.2.3", "10.1.2.4" }, Rows(communication, 2).Select(r => r.IpAddress).OrderBy(ip => ip));
            }
            finally
            {
                communication.Disconnect();
            }
        }

        /// <summary>
        /// In this fake, every call succeeds. The info command returns Info, and any other command
        /// is stored in Command for the test to inspect.
        /// </summary>
        private class RecordingRadiusService : IRadiusConnectionService
        {
            public string Command;
            /// <summary>
            /// One server per line, given as address, secret and timeout separated by spaces.
            /// </summary>
            public string Info = "10.0.0.5 abc 5\n127.0.0.1 secret 1\n";
            public void SetProcessRunning(bool running) { }
            public string GetConnectionUser() { return "adm"; }
            public string GetConnectionPassword() { return "pwd"; }
            public string GetAdminUser() { return "adm"; }
            public bool IsConnected() { return true; }
            public RadiusResult OpenConnection(bool withInfo = true) { return RadiusResult.RESULT_OK; }
            public int GetAuthenticationWindowType() { return 3; }

            public RadiusResult RunCommand(string command, ref string stdout)
            {
                // Only the info command returns text; any other command, such as the update, is
                // recorded instead. So Command holds the last non-info command.
                if (command.Contains("getRadiusInfo"))
                    stdout = Info;
                else
                    Command = command;
                return RadiusResult.RESULT_OK;
            }
        }

        private static void WaitUntilEnabled(RadiusConfigViewModel model)
        {
            // Waits up to 100 rounds of 50 ms for Enable, then sleeps 50 ms once more.
            for (int i = 0; i < 100 && !model.Enable; i++)
                Thread.Sleep(50);
            Thread.Sleep(50);
        }

        [Fact]
        public void RadiusRowsAreReadValidatedAndSentAsTheUpdateCommand()
        {
            var box = TestMessageBox.Register();
            var service = new RecordingRadiusService();
            var model = new RadiusConfigViewModel(service);

            model.Load();
            WaitUntilEnabled(model);
            Assert.Equal(new[] { "10.0.0.5", "127.0.0.1" }, model.Rows.Select(r => r.Server));

            // The secret contains a quote. The expected command wraps each secret in single quotes
            // and writes the embedded quote as '\'' , the shell idiom that closes the quoted
            // string, adds an escaped quote and reopens it.
            model.Rows[0].Secret = "it's";
            model.Save();
            WaitUntilEnabled(model);
            Assert.Equal("sudo radiusupdate 10.0.0.5 'it'\\''s' 5 127.0.0.1 'secret' 1", service.Command);
            Assert.Empty(box.Errors);

            service.Command = null;
            // A two-character secret must fail validation: Save shows one error and sends nothing.
            model.Rows[1].Secret = "ab";
            model.Save();
            Assert.Null(service.Command);
            Assert.Single(box.Errors);

            model.Rows[1].Secret = "secret";
            foreach (var row in model.Rows)
                row.Timeout = 60;
            // The two loaded rows plus three added ones make five, and IsValid must be false for
            // this set.
            model.Add(new RadiusConfigRowViewModel("10.0.0.6", "abc", 60));
            model.Add(new RadiusConfigRowViewModel("10.0.0.7", "abc", 60));
            model.Add(new RadiusConfigRowViewModel("10.0.0.8", "abc", 60));
            Assert.False(model.IsValid());

            // a secret the device stores with a quote is read back on its own row
            service.Info = "10.0.0.5 it's 5\n127.0.0.1 secret 1\n";
            // Reload reads the service again. The quoted secret must stay inside its own row, and
            // ToString rebuilds the address, secret and timeout line.
            model.Reload();
            WaitUntilEnabled(model);
            Assert.Equal(new[] { "10.0.0.5 it's 5", "127.0.0.1 secret 1" }, model.Rows.Select(r => r.ToString()));
        }
    }
}
