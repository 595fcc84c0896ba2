/*
 * Exposes one unsigned Max value that each get or set reads or writes directly on the native node
 * through Module1.
 */
namespace DALLEVIK.i61850
{
	public class RptEnabled : Node
	{

		#region Public properties
		public virtual uint Max
		{
			get
			{
				unsafe
				{
					return Module1.cme((dallevik.RptEnabled*)m_pNode);
				}
			}

			set
			{
				unsafe
				{
					Module1.cmd((dallevik.RptEnabled*)m_pNode, value);
				}
			}

		}
		#endregion

		#region Constructors
		internal RptEnabled() : base()
		{
		}
		#endregion

    }
}
