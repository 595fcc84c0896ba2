/*
 * Adds nothing to Node; construction is limited to this assembly.
 */
namespace DALLEVIK.i61850
{
	public class ServiceSettingGroupsConfSG : Node
	{
		#region Constructors
		internal ServiceSettingGroupsConfSG() : base()
		{
		}
		#endregion
	}
}
