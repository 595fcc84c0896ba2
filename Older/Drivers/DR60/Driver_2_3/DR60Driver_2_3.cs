/*
 * DR60 driver for version 2.3: it inherits the 2.2 behavior, including subnetwork name support,
 * and replaces only the template texts.
 */
using Drivers.DR60.Driver_2_2;
using Drivers.Properties;

namespace Drivers.DR60.Driver_2_3
{
	[DriverInfo(Device.Type.DR60, 2.3)]
	public class DR60Driver_2_3 : DR60Driver_2_2
	{
		#region protected
		protected override string BasicTemplateText => Templates.DR60_2_3_basic;
		protected override string DataTypeTemplateText => Templates.DR60_2_3_datatype;
		#endregion
	}
}
