/*
 * Adds nothing to Node; construction is limited to this assembly.
 */
namespace DALLEVIK.i61850
{
	public class ServiceSettingGroups : Node
	{
		#region Constructors
		internal ServiceSettingGroups() : base()
		{
		}
		#endregion
	}
}
