/*
 * Adds nothing to Node; construction is limited to this assembly.
 */
namespace DALLEVIK.i61850
{
	public class Tase2RootNode : Node
	{
		#region Constructors
		internal Tase2RootNode() : base()
		{
		}
		#endregion
	}
}
