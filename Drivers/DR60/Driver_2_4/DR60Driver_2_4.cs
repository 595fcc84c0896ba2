/*
 * Registers the DR60 driver for version 2.4 by extending the 2.3 driver. Only the basic and
 * data-type template texts change, and they come from the 2.4 resources.
 */
using System;
using Components.Base.Objects;
using DR60DriverBase;
using DR60Configurator.Util;
using OpenSCL;
using NLog;
using Drivers.DR60.Driver_2_3;

namespace Drivers.DR60.Driver_2_4
{
    [DriverInfo(Device.Type.DR60, 2.4)]
    public class DR60Driver_2_4 : DR60Driver_2_3
    {
        protected override string BasicTemplateText => Properties.Templates.DR60_2_4_basic;
        protected override string DataTypeTemplateText => Properties.Templates.DR60_2_4_datatype;
    }
}
