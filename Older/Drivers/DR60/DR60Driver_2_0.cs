/*
 * Registers a DR60 driver for version 2.0 that keeps all base behavior and supplies only the
 * version 2.0 template texts.
 */
using Drivers.DR60;
using IEC61850.SCL;
using OpenSCL;
using Components.Base.Objects;
using DR60Configurator.Objects;
using Drivers.Properties;

namespace Drivers.DR60
{
	[DriverInfo(Device.Type.DR60, 2.0)]
	public class DR60Driver_2_0 : AbstractDR60Driver
	{
		protected override string BasicTemplateText => Templates.DR60_2_0_basic;
		protected override string DataTypeTemplateText => Templates.DR60_2_0_datatype;
	}
}
