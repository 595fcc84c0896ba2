namespace Connections.Base
{
    /// <summary>
    /// Names are written into log messages by RunCommandInfo.LogMessage.
    /// </summary>
    public enum ProtocolType
    {
        FTP,
        Kermit,
        PSCP,
        SSH,
        SSHNet,
        Telnet,
        // the serial Kermit shell (Connections.Kermit)
        CLI
    }
}
