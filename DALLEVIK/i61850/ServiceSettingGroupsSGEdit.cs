/*
 * Adds nothing to Node; construction is limited to this assembly.
 */
namespace DALLEVIK.i61850
{
	public class ServiceSettingGroupsSGEdit : Node
	{
		#region Constructors
		internal ServiceSettingGroupsSGEdit() : base()
		{
		}
		#endregion
	}
}
