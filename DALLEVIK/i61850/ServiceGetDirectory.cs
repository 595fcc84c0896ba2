/*
 * Adds nothing to Node; construction is limited to this assembly.
 */
namespace DALLEVIK.i61850
{
	public class ServiceGetDirectory : Node
    {
		#region Constructors
		internal ServiceGetDirectory() : base()
		{
		}
		#endregion
    }
}
