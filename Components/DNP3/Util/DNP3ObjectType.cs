namespace Components.DNP3.Util
{
    /// <summary>
    /// DNP3 objects of the outstation; each value is the object's DNP3 group number, which the
    /// DNP3 file keeps as the object id.
    /// </summary>
    public enum DNP3ObjectType
    {
        PdDevice = 0,
        BinaryInput = 1,
        BinaryInputEvent = 2,
        BinaryOutput = 10,
        AnalogInput = 30,
        AnalogInputEvent = 32
    }
}
