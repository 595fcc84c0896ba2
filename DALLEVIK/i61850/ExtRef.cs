/*
 * Adds no members to Node; its internal constructor limits creation to this assembly.
 */
namespace DALLEVIK.i61850
{
	public class ExtRef : Node
	{
		#region Constructors
		internal ExtRef() : base()
		{
		}
		#endregion
	}
}
