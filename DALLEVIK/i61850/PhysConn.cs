/*
 * Adds no members to Node; only this assembly can construct it.
 */
namespace DALLEVIK.i61850
{
	public class PhysConn : Node
	{
		#region Constructors
		internal PhysConn() : base()
		{
		}
		#endregion
	}
}
