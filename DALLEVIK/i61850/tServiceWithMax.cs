/*
 * Base of ServiceConfReportControl; adds nothing to Node, and only this assembly constructs it.
 */
namespace DALLEVIK.i61850
{
	public class tServiceWithMax : Node
	{
		#region Constructors
		internal tServiceWithMax() : base()
		{
		}
		#endregion
	}
}
