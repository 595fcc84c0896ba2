/*
 * Adapts the application's shared static Parameters state and the model's transfer and command
 * helpers to IRadiusConnectionService. Credentials, connection state and the process-running flag
 * are read or written in Parameters. Opening a connection and running commands go to
 * ConfigurationTransfer and RunCommand, whose results are cast to RadiusResult.
 */
using Components.Radius.Service;
using Components.Radius.Util;
using DR60Configurator.Model;

namespace DR60Configurator.ViewModel.Radius
{
    public class RadiusConnectionService : IRadiusConnectionService
    {
        public string GetAdminUser()
        {
            return "ADM";
        }

        public int GetAuthenticationWindowType()
        {
            return 3;
        }

        public string GetConnectionPassword()
        {
            return Parameters.Password;
        }

        public string GetConnectionUser()
        {
            return Parameters.User;
        }

        public bool IsConnected()
        {
            // Connected only when the flag is set, a communication connection exists and that
            // connection reports itself connected; the null test comes before the member access so
            // a missing connection yields false instead of throwing.
            return Parameters.IsConnected && Parameters.CommunicationConnection != null && Parameters.CommunicationConnection.IsConnected;
        }

        public RadiusResult OpenConnection(bool withInfo = true)
        {
            return (RadiusResult)ConfigurationTransfer.OpenConnection(withInfo);
        }

        public RadiusResult RunCommand(string command, ref string stdout)
        {
            // Runs on the connection held in Parameters, so a connection should be opened first;
            // stdout is passed by reference to the model's Execute.
            return (RadiusResult)DR60Configurator.Model.RunCommand.Execute(Parameters.CommunicationConnection, command, ref stdout);
        }

        public void SetProcessRunning(bool running)
        {
            Parameters.ProcessRunning = running;
        }
    }
}
