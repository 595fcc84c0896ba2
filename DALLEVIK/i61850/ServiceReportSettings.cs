/*
 * Gives a read-only view of five report settings on a native node, built on tServiceSettings. Each
 * property calls its own Module1 function on m_pNode and casts the result to
 * tServiceSettings.ServiceSetting. The cast happens on every read, so the values reflect the
 * native state at that moment and none are stored here.
 */
namespace DALLEVIK.i61850
{
	public class ServiceReportSettings : tServiceSettings
	{
		public virtual tServiceSettings.ServiceSetting RptID
		{
			get
			{
				unsafe
				{
					// No property in this class has a setter, so this class offers no way to
					// change these settings.
					return (tServiceSettings.ServiceSetting)Module1.cng((dallevik.ServiceReportSettings*)m_pNode);
				}
			}
		}

		public virtual tServiceSettings.ServiceSetting Opts
		{
			get
			{
				unsafe
				{
					return (tServiceSettings.ServiceSetting)Module1.cne((dallevik.ServiceReportSettings*)m_pNode);
				}
			}
		}

		public virtual tServiceSettings.ServiceSetting BufTime
		{
			get
			{
				unsafe
				{
					return (tServiceSettings.ServiceSetting)Module1.cnc((dallevik.ServiceReportSettings*)m_pNode);
				}
			}
		}

		public virtual tServiceSettings.ServiceSetting TrgOps
		{
			get
			{
				unsafe
				{
					return (tServiceSettings.ServiceSetting)Module1.cna((dallevik.ServiceReportSettings*)m_pNode);
				}
			}
		}

		public virtual tServiceSettings.ServiceSetting IntgPd
		{
			get
			{
				unsafe
				{
					return (tServiceSettings.ServiceSetting)Module1.cmy((dallevik.ServiceReportSettings*)m_pNode);
				}
			}
		}
	}
}
