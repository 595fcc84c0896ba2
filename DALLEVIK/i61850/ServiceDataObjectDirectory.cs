/*
 * Adds nothing to Node; construction is limited to this assembly.
 */
namespace DALLEVIK.i61850
{
	public class ServiceDataObjectDirectory : Node
	{
		#region Constructors
		internal ServiceDataObjectDirectory() : base()
		{
		}
		#endregion
   }
}
