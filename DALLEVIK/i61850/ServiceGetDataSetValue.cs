/*
 * Adds nothing to Node; construction is limited to this assembly.
 */
namespace DALLEVIK.i61850
{
	public class ServiceGetDataSetValue : Node
    {
		#region Constructors
		internal ServiceGetDataSetValue() : base()
		{
		}
		#endregion
    }
}
