/*
 * Registers the DR60 driver for version 2.5 by extending the 2.4 driver. Only the basic and
 * data-type template texts change, and they come from the 2.5 resources.
 */
using System;
using Components.Base.Objects;
using DR60DriverBase;
using DR60Configurator.Util;
using OpenSCL;
using NLog;
using Drivers.DR60.Driver_2_4;

namespace Drivers.DR60.Driver_2_5
{
    [DriverInfo(Device.Type.DR60, 2.5)]
    public class DR60Driver_2_5 : DR60Driver_2_4
    {
        protected override string BasicTemplateText => Properties.Templates.DR60_2_5_basic;
        protected override string DataTypeTemplateText => Properties.Templates.DR60_2_5_datatype;
    }
}
