/*
 * Registers the DR60 driver for version 2.3. It keeps all 2.2 behaviour, including subnetwork-name
 * support and the binary-input save, and swaps in the 2.3 templates.
 */
using Components.Base.Objects;
using Drivers.DR60.Driver_2_2;
using DR60DriverBase;
using DR60Configurator.Util;
using NLog;
using OpenSCL;
using OpenSCL.TypeMapping;

namespace Drivers.DR60.Driver_2_3
{
    [DriverInfo(Device.Type.DR60, 2.3)]
    public class DR60Driver_2_3 : DR60Driver_2_2
    {
        protected override string BasicTemplateText => Properties.Templates.DR60_2_3_basic;
        protected override string DataTypeTemplateText => Properties.Templates.DR60_2_3_datatype;
    }
}
