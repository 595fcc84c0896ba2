/*
 * Adds nothing to Node; instances are created only inside this assembly.
 */
namespace DALLEVIK.i61850
{
	public class SMV : Node
	{
		#region Constructors
		internal SMV() : base()
		{
		}
		#endregion
    }
}
