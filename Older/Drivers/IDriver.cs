/*
 * Declares the contract a device driver implements: identity and hardware details, input lists and
 * data type templates, plus operations that generate or validate a configuration file and save
 * configuration changes.
 */
using Components.Base.Objects;
using Components.Communication.Util;
using Components.GOOSE.Model;
using DR60Configurator.Objects;
using IEC61850.SCL;
using OpenSCL;
using System;
using System.Collections.Generic;
using Object = OpenSCL.Object;

namespace Drivers
{
	public interface IDriver
	{
		string Model { get; }
		decimal ConfigVersion { get; }
		string HardwareVersion { get; }
		HardwareInfo Hardware { get; }
		List<TXTRInputObject> CurrentInputs { get; }
		List<TXTRInputObject> VoltageInputs { get; }
		Device.Type DeviceType { get; }
		tDataTypeTemplates MeasurementDataTypeTemplates { get; }
		tDataTypeTemplates BasicDataTypeTemplates { get; }
		bool GenerateTemplate(String fileName, String cortec);
		/// <summary>
		/// This overload also takes a callback that receives the configuration object and data type
		/// templates and returns a success flag.
		/// </summary>
		bool GenerateTemplate(String fileName, String cortec, Func<Object, tDataTypeTemplates, bool> createTGSNStatistics);
		bool ValidateFile(String fileName, String partNumber);
		bool ValidateFile(String fileName, String partNumber, Func<Object, tDataTypeTemplates, bool> createTGSNStatistics);
		/// <summary>
		/// The firmware version and old external reference are optional and default to null.
		/// </summary>
		bool SaveNewConfiguration(Object oldConfig, Object newConfig, string HwRev, string fwVersion = null, ExternalReference oldExternalReference = null);
		bool SaveBinaryInputs(Object configuration, List<BinaryInputObject> binaryInputs);
		bool SupportSubNetworkName { get; }
		bool SaveLCCHSettings(Object config, Object defaultConfig, NetworkRedundancyType networkRedundancy);
	}
}
