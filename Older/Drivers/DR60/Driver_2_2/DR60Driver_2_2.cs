/*
 * DR60 driver for version 2.2: it reports subnetwork name support, supplies its own templates and
 * adds a private data step to binary input saving.
 */
using System.Collections.Generic;

using OpenSCL;

using Components.Base.Objects;
using Drivers.Properties;
using IEC61850.SCL;

namespace Drivers.DR60.Driver_2_2
{
	[DriverInfo(Device.Type.DR60, 2.2)]
	public class DR60Driver_2_2 : AbstractDR60Driver
	{
		#region IDriver implementation
		public override bool SupportSubNetworkName{ get { return true; } }

		public override bool SaveBinaryInputs(Object configuration, List<BinaryInputObject> binaryInputs)
		{
			if (!base.SaveBinaryInputs(configuration, binaryInputs))
				return false;
			// Reached only when the base save succeeded, and only the first input's level is
			// passed on.
			SaveBinaryInputsPrivateData(configuration, binaryInputs[0].Level);
			return true;
		}

		#endregion

		#region protected
		protected override string BasicTemplateText => Templates.DR60_2_2_basic;
		protected override string DataTypeTemplateText => Templates.DR60_2_2_datatype;
		#endregion
	}
}
