/*
 * Adds nothing to Node; construction is limited to this assembly.
 */
namespace DALLEVIK.i61850
{
	public class ServiceGetDataObjectDefinition : Node
    {
		#region Constructors
		internal ServiceGetDataObjectDefinition() : base()
		{
		}
		#endregion

    }
}
