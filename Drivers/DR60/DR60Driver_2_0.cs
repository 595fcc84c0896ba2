/*
 * Registers the DR60 driver for device version 2.0, giving the shared abstract DR60 driver its 2.0
 * basic and data-type template texts.
 */
using System;
using Components.Base.Objects;
using DR60Configurator.Util;
using OpenSCL;
using DR60DriverBase;
using NLog;

namespace Drivers.DR60
{
    [DriverInfo(Device.Type.DR60, 2.0)]
    public class DR60Driver_2_0 : AbstractDR60Driver
    {
        protected override string BasicTemplateText => Properties.Templates.DR60_2_0_basic;
        protected override string DataTypeTemplateText => Properties.Templates.DR60_2_0_datatype;
    }
}
