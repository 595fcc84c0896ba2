/*
 * Enumerates file-download states, including the Success and Failed outcomes.
 */
namespace Connections.Base
{
    public enum FileDownloadStatus
    {
        Unknown,
        Opening,
        InitiateDownload,
        Downloading,
        Success,
        Failed
    }
}
