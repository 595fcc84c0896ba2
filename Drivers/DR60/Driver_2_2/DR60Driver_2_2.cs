using Components.Base.Objects;
using DR60DriverBase;
using DR60Configurator.Util;
using NLog;
using OpenSCL;
using OpenSCL.TypeMapping;
using System.Collections.Generic;

namespace Drivers.DR60.Driver_2_2
{
    /// <summary>
    /// First version in the chain that saves binary input levels as private data. Versions 2.3 to
    /// 2.5 derive from it.
    /// </summary>
    [DriverInfo(Device.Type.DR60, 2.2)]
    public class DR60Driver_2_2 : AbstractDR60Driver
    {
        public override bool SupportSubNetworkName => true;

        /// <summary>
        /// Runs the base save first, then also stores the level as private data. Returns
        /// false if the base call failed, otherwise true.
        /// </summary>
        public override bool SaveBinaryInputs(OpenSCL.Object configuration, List<BinaryInputObject> binaryInputs)
        {
            if (!base.SaveBinaryInputs(configuration, binaryInputs))
                return false;
            // Only the first input's level is saved, so the list must hold at least one element or
            // indexing throws.
            SaveBinaryInputsPrivateData(configuration, binaryInputs[0].Level);
            return true;
        }

        protected override string BasicTemplateText => Properties.Templates.DR60_2_2_basic;
        protected override string DataTypeTemplateText => Properties.Templates.DR60_2_2_datatype;
    }
}
