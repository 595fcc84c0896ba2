/*
 * Adds nothing to Node; construction is limited to this assembly.
 */
namespace DALLEVIK.i61850
{
	public class ServiceFileHandling : Node
	{
		#region Constructors
		internal ServiceFileHandling() : base()
		{
		}
		#endregion
	}
}
