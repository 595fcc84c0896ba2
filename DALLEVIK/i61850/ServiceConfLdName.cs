/*
 * Adds nothing to Node; the internal constructor keeps creation inside this assembly.
 */
namespace DALLEVIK.i61850
{
	public class ServiceConfLdName : Node
	{
		#region Constructors
		internal ServiceConfLdName() : base()
		{
		}
		#endregion
	}
}
