/*
 * Adds nothing to Node; construction is limited to this assembly.
 */
namespace DALLEVIK.i61850
{
	public class Tase2LogicalDevice : Node
	{
		#region Constructors
		internal Tase2LogicalDevice() : base()
		{
		}
		#endregion
    }
}
