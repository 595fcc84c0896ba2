namespace DR60Configurator.Model
{
    // Codes of the short addresses (sAddr "service|node|data object|attribute") that the model
    // writes for the device.

    /// <summary>
    /// Function of a logical node in a short address
    /// </summary>
    public enum FunctionType
    {
        Protection = 1
    }

    /// <summary>
    /// Service of a setting data attribute in a short address
    /// </summary>
    public enum DataAttributeServiceType
    {
        SET_MAG = 1
    }

    /// <summary>
    /// Measurement logical nodes in a short address
    /// </summary>
    public enum MeasureLNMapDataIndex
    {
        IFL = 1
    }

    /// <summary>
    /// Data objects of the fault locator node in a short address (FltZ is 0)
    /// </summary>
    public enum MeasureDOMapDataIndex
    {
        FltDiskm = 1,
        InRef,
        LinLenkm,
        R0,
        X0,
        R1,
        X1
    }

    /// <summary>
    /// Logical node classes named by the model
    /// </summary>
    public enum LogicalNodes
    {
        TVTR
    }
}
