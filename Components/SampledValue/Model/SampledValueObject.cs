/*
 * Editable record for one sampled value control block, filled and read by SampledValue when
 * mapping to and from the device. Name is the key that saves match on, Enabled decides whether a
 * save keeps the block, and the five option flags mirror SmvOpts.
 */
using IEC61850.SCL;

namespace Components.SampledValue.Model
{
    public class SampledValueObject
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string SampleValueID { get; set; }
        public string Dataset { get; set; }
        public string NetworkInterface { get; set; }
        public uint ConfRev { get; set; }
        public uint SmpRate { get; set; }
        public uint NumberOfASDU { get; set; }
        public bool Multicast { get; set; }
        public bool DatasetSmvOpts { get; set; }
        public bool RefreshTime { get; set; }
        public bool SampleRate { get; set; }
        public bool SampleSynchronized { get; set; }
        public bool Security { get; set; }
        public bool Enabled { get; set; }
        public SampleValueProtocol Protocol { get; set; }
        public tSmpMod SmpMod { get; set; }

    }
}
