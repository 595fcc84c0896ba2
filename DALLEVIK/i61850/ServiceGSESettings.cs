/*
 * Adds two read-only settings to tServiceSettings. On each read, the Module1 result is cast to
 * tServiceSettings.ServiceSetting, and nothing is cached.
 */
namespace DALLEVIK.i61850
{
	public class ServiceGSESettings : tServiceSettings
	{
		public virtual tServiceSettings.ServiceSetting AppID
		{
			get
			{
				unsafe
				{
					return (tServiceSettings.ServiceSetting)Module1.cnq((dallevik.ServiceGSESettings*)m_pNode);
				}
			}
		}

		public virtual tServiceSettings.ServiceSetting DataLabel
		{
			get
			{
				unsafe
				{
					return (tServiceSettings.ServiceSetting)Module1.cno((dallevik.ServiceGSESettings*)m_pNode);
				}
			}
		}
	}
}
