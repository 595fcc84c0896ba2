/*
 * Adds nothing to Node; construction is limited to this assembly.
 */
namespace DALLEVIK.i61850
{
	public class ServiceGSEDir : Node
	{
		#region Constructors
		internal ServiceGSEDir() : base()
		{
		}
		#endregion
    }
}
