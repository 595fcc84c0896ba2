/*
 * Adds nothing to Node; construction is limited to this assembly.
 */
namespace DALLEVIK.i61850
{
	public class ServiceDataSetDirectory : Node
	{
		#region Constructors
		internal ServiceDataSetDirectory() : base()
		{
		}
		#endregion

    }
}
