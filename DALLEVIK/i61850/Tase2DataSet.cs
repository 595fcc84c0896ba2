/*
 * Wraps a native data-set node whose boolean options are read and written directly through
 * Module1. Each setter writes its option and then calls RefreshChildren. The refresh happens after
 * every assignment, even when the new value equals the current one, because no comparison is made.
 * IsDeletable is read-only.
 */
namespace DALLEVIK.i61850
{
	public class Tase2DataSet : Node
	{

		#region Public properties
		public virtual bool IsDeletable
		{
			get
			{
				unsafe
				{
					return
					Module1.clv((dallevik.Tase2DataSet*)m_pNode);
				}
			}
		}

		public virtual bool IncludeTransferSetName
		{
			get
			{
				unsafe
				{
					return
					Module1.clu((dallevik.Tase2DataSet*)m_pNode);
				}
			}

			set
			{
				unsafe
				{
					// The native write comes first, so RefreshChildren already sees the new
					// option.
					Module1.clt((dallevik.Tase2DataSet*)m_pNode, value);
                    this.RefreshChildren();
				}
			}
		}

		public virtual bool IncludeDSConditionsDetected
		{
			get
			{
				unsafe
				{
					return
					Module1.cls((dallevik.Tase2DataSet*)m_pNode);
				}
			}

			set
			{
				unsafe
				{
					Module1.clr((dallevik.Tase2DataSet*)m_pNode, value);
					this.RefreshChildren();
				}
			}
		}

		public virtual bool IncludeTSConditionsDetected
		{
			get
			{
				unsafe
				{
					return
					Module1.clq((dallevik.Tase2DataSet*)m_pNode);
				}
			}

			set
			{
				unsafe
				{
					Module1.clp((dallevik.Tase2DataSet*)m_pNode, value);
					this.RefreshChildren();
				}
			}
		}

		public virtual bool IncludeEventCodeDetected
		{
			get
			{
				unsafe
				{
					return
					Module1.clo((dallevik.Tase2DataSet*)m_pNode);
				}
			}

			set
			{
				unsafe
				{
					Module1.cln((dallevik.Tase2DataSet*)m_pNode, value);
					this.RefreshChildren();
				}
			}
		}


		public virtual bool IncludeTransferTimeStamp
		{
			get
			{
				unsafe
				{
					return
					Module1.clm((dallevik.Tase2DataSet*)m_pNode);
				}
			}

			set
			{
				unsafe
				{
					Module1.cll((dallevik.Tase2DataSet*)m_pNode, value);
					this.RefreshChildren();
				}
			}
		}
		#endregion

		#region Constructors
		internal Tase2DataSet() : base()
		{
		}
		#endregion
	}
}
