/*
 * Adds three read-only settings, LogEna, TrgOps and IntgPd, to tServiceSettings. Each getter calls
 * its own Module1 function on the node pointer and casts the result to
 * tServiceSettings.ServiceSetting on every read.
 */
namespace DALLEVIK.i61850
{
	public class ServiceLogSettings : tServiceSettings
	{
		public virtual tServiceSettings.ServiceSetting LogEna
		{
			get
			{
				unsafe
				{
					return (tServiceSettings.ServiceSetting)Module1.cnm((dallevik.ServiceLogSettings*)m_pNode);
				}
			}
		}

		public virtual tServiceSettings.ServiceSetting TrgOps
		{
			get
			{
				unsafe
				{
					return (tServiceSettings.ServiceSetting)Module1.cnk((dallevik.ServiceLogSettings*)m_pNode);
				}
			}
		}

		public virtual tServiceSettings.ServiceSetting IntgPd
		{
			get
			{
				unsafe
				{
					return (tServiceSettings.ServiceSetting)Module1.cni((dallevik.ServiceLogSettings*)m_pNode);
				}
			}
		}
	}
}
