/*
 * Holds a protocol value and its mustUnderstand flag for a record.
 */
namespace Components.SampledValue.Model
{
    public class SampleValueProtocol
    {
        public string Value { get; set; }
        public bool MustUnderstand { get; set; }
    }
}
