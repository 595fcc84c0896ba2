/*
 * Registers the DR60 driver for version 2.1, which reports support for subnetwork names and
 * supplies the 2.1 templates. It also holds a routine that adds a subnetwork segment to each
 * ExtRef internal address of a logical device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Components.Base.Objects;
using DR60Configurator.Model;
using DR60Configurator.Util;
using DR60DriverBase;
using IEC61850.SCL;
using OpenSCL;
using OpenSCL.TypeMapping;
using NLog;
using Components.Base.Util;
using Components.IEC61850;

namespace Drivers.DR60
{
    [DriverInfo(Device.Type.DR60, 2.1)]
    public class DR60Driver_2_1 : AbstractDR60Driver
    {
        public override bool SupportSubNetworkName => true;

        private bool UpdateExtRef(OpenSCL.Object oldConfig, tLDevice device)
        {
            try
            {
                var inputs = device.LN0.Inputs;
                // A device with no Inputs gives an empty list, so the loop does nothing and the
                // method returns true.
                var pExtRefList = inputs == null ? new List<tExtRef>() : inputs.ExtRef.ToList();

                foreach (var extRef in pExtRefList)
                {
                    var aArray = extRef.intAddr.Split(':');
                    // Keeps the first colon-separated part, adds ";W01:" and rejoins the rest, so
                    // "a:b:c" becomes "a;W01:b:c" and "a" becomes "a;W01:".
                    extRef.intAddr = $"{aArray[0]};W01:{string.Join(":", aArray.ToList().GetRange(1, aArray.Count() - 1))}";
                }
            }
            catch (Exception err)
            {
                Logger.ErrorException(string.Format("Error updating new configuration, adding subNetwork name in the intAddr attribute on ExtRef node [{0}].", err.Message), err);
                return false;
            }
            return true;
        }

        protected override string BasicTemplateText => Properties.Templates.DR60_2_1_basic;
        protected override string DataTypeTemplateText => Properties.Templates.DR60_2_1_datatype;
    }
}
