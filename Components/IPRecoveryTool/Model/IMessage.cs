/*
 * A decoded reply as raw address bytes, which ProcessMessages formats for display.
 */
namespace Components.IPRecoveryTool.Model
{
    public interface IMessage
    {
        byte[] IpAddress { get; }
        byte[] NetworkMask { get; }
        byte[] Broadcast { get; }
        byte[] Gateway { get; }
        byte[] Mac { get; }
    }
}
