/*
 * Opens a serial port configured from Settings, drives the remote device back to its login prompt,
 * logs in with the given credentials and maps the reply to a DR60Result. ConnectSerial opens the
 * port and clears pending output with RefreshSerialPortInput. It then sends "exit" until "dr60
 * login:" appears, writes user and password, and looks for the ready banner or "Login incorrect".
 * The port is closed on every exit path. The constructor only forwards its arguments to the base
 * KermitConnection, with null as the last one.
 */
namespace DR60Configurator.Connections
{
    using DR60Configurator.Extra;
    using DR60Configurator.Util;
    using System;
    using System.IO.Ports;
    using System.Text.RegularExpressions;
    using System.Threading;

    #region Publics

    /// <summary>
    /// Clase que se encarga de realizar las conexiones vía dispositivos kermit
    /// (kermit es un módem via serie pensado para conectar con los móviles)
    /// </summary>
    public class KermitConnections : global::Connections.Kermit.KermitConnection
    {
        /// <summary>
        /// Forwards every parameter unchanged to the base class; ConnectSerial below is static and
        /// does not use an instance.
        /// </summary>
        public KermitConnections(int port, string user, string password,
                                  uint baud, int dataBits, int parity, int stopBits)
            :
            base(port, user, password, baud, dataBits, parity, stopBits, null)
        {

        }

        public static DR60Result ConnectSerial(string user, string password)
        {
            SerialPort mySerialPort = new SerialPort();
            // Serial config
            mySerialPort.PortName = string.Format("COM{0}", Settings.Port);
            // int.Parse runs outside the try block, so a non-numeric setting throws
            // FormatException to the caller before the port is opened.
            mySerialPort.BaudRate = int.Parse(Settings.Speed);
            mySerialPort.DataBits = int.Parse(Settings.DataBits);
            // Any value other than "1" gives two stop bits.
            mySerialPort.StopBits = (StopBits)(Settings.StopBits == "1" ? 1 : 2);
            // Only "E" and "O" select a parity; any other value, including null, falls to None.
            switch (Settings.Parity)
            {
                case "E":
                    mySerialPort.Parity = System.IO.Ports.Parity.Even;
                    break;
                case "O":
                    mySerialPort.Parity = System.IO.Ports.Parity.Odd;
                    break;
                default:
                    mySerialPort.Parity = System.IO.Ports.Parity.None;
                    break;
            }
            // Only writes get a timeout, here 5 × 1000 = 5000 ms; ReadExisting returns whatever is
            // buffered without waiting.
            mySerialPort.WriteTimeout = CONNECT_TIMEOUT * 1000;

            try
            {
                // Open serial port
                mySerialPort.Open();
                Thread.Sleep(SLEEP_LEVEL_1);
                // flush serial port
                RefreshSerialPortInput(mySerialPort);
                // This first reply is checked before any "exit" is sent, so a device already at
                // the prompt gets no extra input.
                string response = mySerialPort.ReadExisting();

                // attempts
                for (int i = 0; i < CONNECT_TIMEOUT; i++)
                {
                    if (response.Contains("dr60 login:"))
                    {
                        break;
                    }

                    // Up to CONNECT_TIMEOUT (5) rounds, each about 2000 ms plus the 3000 ms of
                    // RefreshSerialPortInput, so roughly 25 s before giving up.
                    mySerialPort.WriteLine("exit");
                    Thread.Sleep(SLEEP_LEVEL_2);
                    // flush serial port
                    RefreshSerialPortInput(mySerialPort);
                    response = mySerialPort.ReadExisting();
                }

                // logging
                if (response.Contains("dr60 login:"))
                {
                    // The password follows the user after 500 ms, and the reply is read 2000 ms
                    // later, when the banner is expected.
                    mySerialPort.WriteLine(user);
                    Thread.Sleep(SLEEP_LEVEL_1);
                    mySerialPort.WriteLine(password);
                    Thread.Sleep(SLEEP_LEVEL_2);
                    response = mySerialPort.ReadExisting();
                    if (response.Contains("KERMIT READY TO SERVE"))
                    {
                        Regex regex = new Regex("KERMIT READY TO SERVE");

                        
                        return regex.Matches(response).Count > 0 ? DR60Result.OK : DR60Result.ERROR;
                    }
                    else
                    {
                        // Polls up to 6 times at 500 ms, about 3 s in total, keeping only the
                        // latest read; if that text is never seen the result is ERROR rather than
                        // LOGIN_INCORRECT.
                        int attempt = 0;
                        int maxAttempt = 6;
                        bool found = false;
                        while (!found && attempt < maxAttempt)
                        {
                            Thread.Sleep(SLEEP_LEVEL_1);
                            attempt++;
                            response = mySerialPort.ReadExisting();
                            found = response.Contains("Login incorrect");
                        }
                        if (found)
                        {
                            return DR60Result.LOGIN_INCORRECT;
                        }
                        else
                        {
                            return DR60Result.ERROR;
                        }
                    }
                }
                else
                {
                    return DR60Result.ERROR;
                }
            }
            catch (UnauthorizedAccessException exception)
            {
                // Only UnauthorizedAccessException is caught and logged with the port name; any
                // other exception propagates after the finally block runs.
                logger.ErrorException(
                    string.Format(
                    "Unable to connect to serial port {0}.",
                    mySerialPort.PortName),
                    exception);
                return DR60Result.ERROR;
            }
            finally
            {
                // Runs after every return above as well as after exceptions, so the port is never
                // left open.
                mySerialPort.Close();
            }
        }

        #endregion publics

        #region Privates

        /// <summary>
        /// flush serial port
        /// </summary>
        private static void RefreshSerialPortInput(SerialPort serialPort)
        {
            // flush serial port
            serialPort.Write(new byte[] { 0x03 }, 0, 1);
            // Writes the same single byte three times with 500, 500 and 2000 ms pauses, about 3 s
            // per call.
            Thread.Sleep(SLEEP_LEVEL_1);
            serialPort.Write(new byte[] { 0x03 }, 0, 1);
            Thread.Sleep(SLEEP_LEVEL_1);
            serialPort.Write(new byte[] { 0x03 }, 0, 1);
            Thread.Sleep(SLEEP_LEVEL_2);
        }        
		
        #endregion Privates

        #region attributes

        // Sleep constants
        private const int SLEEP_LEVEL_1 = 500;
        /// <summary>
        /// Both sleep values are milliseconds passed to Thread.Sleep.
        /// </summary>
        private const int SLEEP_LEVEL_2 = 2000;
        // Tiempo de espera de la conexión (s)
        private const int CONNECT_TIMEOUT = 5;
        // reference to the logger
        private static readonly NLog.Logger logger = NLog.LogManager.GetLogger("KermitConnections");
       
       
        #endregion attributes
    }
}
