/*
 * Adds nothing to Node; construction is limited to this assembly.
 */
namespace DALLEVIK.i61850
{
    public class ServiceReadWrite : Node
    {
        #region Constructors
        internal ServiceReadWrite() : base()
		{
		}
		#endregion

    }
}
