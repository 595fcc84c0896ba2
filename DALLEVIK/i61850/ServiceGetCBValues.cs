/*
 * Adds nothing to Node; construction is limited to this assembly.
 */
namespace DALLEVIK.i61850
{
	public class ServiceGetCBValues : Node
	{
		#region Constructors
		internal ServiceGetCBValues() : base()
		{
		}
		#endregion
   }
}
