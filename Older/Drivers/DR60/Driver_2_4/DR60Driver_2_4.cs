/*
 * DR60 driver for version 2.4: it inherits the 2.3 and 2.2 behavior and swaps in only its own
 * template texts.
 */
using Drivers.DR60.Driver_2_3;
using Drivers.Properties;

namespace Drivers.DR60.Driver_2_4
{
	[DriverInfo(Device.Type.DR60, 2.4)]
	public class DR60Driver_2_4 : DR60Driver_2_3
	{
		#region protected
		protected override string BasicTemplateText => Templates.DR60_2_4_basic;
		protected override string DataTypeTemplateText => Templates.DR60_2_4_datatype;
		#endregion
	}
}
