/*
 * Adds nothing to Node; construction is limited to this assembly.
 */
namespace DALLEVIK.i61850
{
	public class SubNetwork : Node
	{
		#region Constructors
		internal SubNetwork() : base()
		{
		}
		#endregion
	}
}
