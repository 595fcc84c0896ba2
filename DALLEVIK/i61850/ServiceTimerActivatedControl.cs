/*
 * Adds nothing to Node; construction is limited to this assembly.
 */
namespace DALLEVIK.i61850
{
	public class ServiceTimerActivatedControl : Node
	{
		#region Constructors
		internal ServiceTimerActivatedControl() : base()
		{
		}
		#endregion
    }
}
