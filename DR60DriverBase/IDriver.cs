using Components.Base.Objects;
using IEC61850.SCL;
using OpenSCL;
using System.Collections.Generic;
using System;
using Components.GOOSE.Model;
using Components.Communication.Util;
using DR60Configurator.Objects;
using Object = OpenSCL.Object;

namespace DR60DriverBase
{
    /// <summary>
    /// Responsável por fornecer mecanismo de comunicação com o dispositivo.
    /// </summary>
    public interface IDriver
    {
        /// <summary>
        /// Modelo do equipamento
        /// </summary>
        string Model { get; }

        /// <summary>
        /// Versão do Arquivo de configuração especificado no ATTRIBUTE do .template
        /// </summary>
        decimal ConfigVersion { get; }

        /// <summary>
        /// Versão do hardware
        /// </summary>
        string HardwareVersion { get; }

        /// <summary>
        /// AbstractDriver returns a new instance on every read, so changes to it are not kept.
        /// </summary>
        HardwareInfo Hardware { get; }

        List<TXTRInputObject> CurrentInputs { get; }

        List<TXTRInputObject> VoltageInputs { get; }

        DR60DriverBase.Device.Type DeviceType { get; }

        tDataTypeTemplates MeasurementDataTypeTemplates { get; }

        tDataTypeTemplates BasicDataTypeTemplates { get;}

            /// <summary>
        /// Importa a configuração atual com base no modelo do equipamento.
        /// </summary>
        /// <param name="fileName">Caminho do arquivo .icd</param>
        /// <param name="cortec">Número cortec do equipamento</param>
        /// <returns>Verdadeiro se a operação ocorrer com sucesso</returns>
        bool GenerateTemplate(string fileName, string cortec);

        /// <summary>
        /// The delegate is given the configuration and its data type templates and returns success.
        /// </summary>
        bool GenerateTemplate(string fileName, string cortec, Func<Object, tDataTypeTemplates, bool> createTGSNStatistics);

        /// <summary>
        /// Verifica se o arquivo .icd é válido
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="partNumber">Number Cortec</param>
        /// <returns>true - possempartnumber correspondente</returns>
        bool ValidateFile(string fileName, string partNumber);

        /// <summary>
        /// Same as the overload above, with the delegate passed on to template generation.
        /// </summary>
        bool ValidateFile(string fileName, string partNumber, Func<Object, tDataTypeTemplates, bool> createTGSNStatistics);

        /// <summary>
        /// Returns false instead of throwing when the identity data cannot be updated.
        /// </summary>
        bool SaveNewConfiguration(Object oldConfig, Object newConfig, string HwRev, string fwVersion = null, ExternalReference oldExternalReference = null);

        bool SaveBinaryInputs(Object configuration, List<BinaryInputObject> binaryInputs);

        /// <summary>
        /// Specifies if driver supports SubNetwork name configuration to use each SubNetwork devices in single configuration file (.icd/.cid) 
        /// </summary>
        bool SupportSubNetworkName { get; }

        /// <summary>
        /// Returns false on any failure; an unknown redundancy mode is not a failure.
        /// </summary>
        bool SaveLCCHSettings(Object config, Object defaultConfig, NetworkRedundancyType networkRedundancy);

        /// <summary>
        /// Cria um arquivo pdf com as informações de configuração configuração
        /// </summary>
        bool ExportConfigurationAsPDF(string fileName);
    }
}
