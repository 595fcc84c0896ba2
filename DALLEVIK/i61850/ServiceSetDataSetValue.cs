/*
 * Adds nothing to Node; construction is limited to this assembly.
 */
namespace DALLEVIK.i61850
{
	public class ServiceSetDataSetValue : Node
    {
		#region Constructors
		internal ServiceSetDataSetValue() : base()
		{
		}
		#endregion
    }
}
