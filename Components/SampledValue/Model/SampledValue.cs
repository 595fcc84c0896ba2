/*
 * Converts between editable sampled-value records and the SCL sampled value control blocks stored
 * on a logical device's LN0. LoadSampledValues maps each stored block to a record,
 * SaveSampledValue writes one record back by name, and ValidateID checks that an smvID is free
 * before a save. CreateSampledValueControl and CreateSampledValueObject are the two directions of
 * this mapping, and a protocol with a null Value is skipped on save, so a missing protocol stays
 * missing across a load and save. Every method logs its failures through one shared static logger.
 */
using IEC61850.SCL;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Components.SampledValue.Model
{
    public class SampledValue
    {
        private static NLog.Logger logger = NLog.LogManager.GetLogger("Components.SampledValue.Model.SampleValue");

        /// <summary>
        /// Builds a block from a record. An exception is logged and passed on, so a save that
        /// calls this leaves the device unchanged.
        /// </summary>
        public static tSampledValueControl CreateSampledValueControl(SampledValueObject data)
        {
            tSampledValueControl sampleValue = new tSampledValueControl();
            try
            {
                sampleValue.confRev = data.ConfRev;
                sampleValue.smvID = data.SampleValueID;
                sampleValue.name = data.Name;
                sampleValue.desc = data.Description;
                sampleValue.datSet = data.Dataset;
                sampleValue.smpMod = data.SmpMod;
                sampleValue.multicast = data.Multicast;
                sampleValue.smpRate = data.SmpRate;
                sampleValue.nofASDU = data.NumberOfASDU;
                // A null interface leaves the field on the new block unset rather than writing
                // null into it.
                if (data.NetworkInterface != null)
                {
                    sampleValue.networkInterface = data.NetworkInterface;
                }
                // Protocol is copied only when present.
                if (data.Protocol != null && data.Protocol.Value != null)
                {
                    sampleValue.Protocol = new tProtocol { mustUnderstand = data.Protocol.MustUnderstand, Value = data.Protocol.Value };
                }

                // SmvOpts is built for every block, so each saved block carries all five option
                // flags even when they are all false.
                tSampledValueControlSmvOpts smvOld = new tSampledValueControlSmvOpts();
                smvOld.dataSet = data.DatasetSmvOpts;
                smvOld.refreshTime = data.RefreshTime;
                smvOld.sampleRate = data.SampleRate;
                smvOld.sampleSynchronized = data.SampleSynchronized;
                smvOld.security = data.Security;
                sampleValue.SmvOpts = smvOld;
            }
            catch (Exception ex)
            {
                logger.ErrorException("Error creating SampledValueControl node.", ex);
                throw;
            }
            return sampleValue;
        }

        /// <summary>
        /// Gives an empty list when the device has no blocks, or when anything in the mapping
        /// throws, including a null LN0.
        /// </summary>
        public static List<SampledValueObject> LoadSampledValues(tLDevice device)
        {
            List<SampledValueObject> sampledValueList = new List<SampledValueObject>();
            try
            {
                if (device.LN0.SampledValueControl != null)
                {
                    // Passing true makes every record loaded from the device start with Enabled
                    // set.
                    sampledValueList = device.LN0.SampledValueControl.Select(o => CreateSampledValueObject(device, o, true)).ToList();
                }
            }
            catch (Exception ex)
            {
                logger.ErrorException("Error loading SampledValueControl.", ex);
                // Any failure gives an empty list rather than a partial one.
                sampledValueList = new List<SampledValueObject>();
            }
            return sampledValueList;
        }
        /// <summary>
        /// Matches the record to a block by name, so the record's Name is its key. For example,
        /// with blocks [A, B], saving B enabled gives [A, B'] with the rebuilt block moved to the
        /// end, and saving A disabled gives [B].
        /// </summary>
        public static void SaveSampledValue(tLDevice device, SampledValueObject data)
        {
            try
            {
                // A null array counts as empty, so the first save on a device with no blocks still
                // works.
                List<tSampledValueControl> scList = (device.LN0.SampledValueControl ?? new tSampledValueControl[0]).ToList();
                // Only the first block with an exactly equal, case-sensitive name is removed.
                tSampledValueControl remove = scList.FirstOrDefault(o => o.name == data.Name);
                if (remove != null)
                {
                    scList.Remove(remove);
                }

                if (data.Enabled)
                {
                    scList.Add(CreateSampledValueControl(data));
                }

                // The array is only assigned after every step succeeds; if one fails, the catch
                // logs it, the device keeps its old array and the caller gets no exception.
                device.LN0.SampledValueControl = scList.ToArray();

            }
            catch (Exception ex)
            {
                logger.ErrorException(String.Format("Error saving Sampled Value {0}", data.Name), ex);
            }

        }

        /// <summary>
        /// Returns true when id is not in use. The check ignores case, and editId excludes the
        /// block being edited. With an existing "MSV01", id "msv01" and no editId gives false; the
        /// same id with editId "MSV01" gives true.
        /// </summary>
        public static bool ValidateID(tLDevice device, string id, string editId = "")
        {
            if (device.LN0.SampledValueControl == null)
            {
                return true;
            }

            return device.LN0.SampledValueControl.Any(t => t.smvID.ToUpper() == id.ToUpper() && t.smvID.ToUpper() != editId.ToUpper()) ? false : true;
        }




        private static SampledValueObject CreateSampledValueObject(tLDevice device, tSampledValueControl smvControl, bool enabled)
        {
            SampledValueObject smvO = new SampledValueObject();
            try
            {
                smvO.Enabled = enabled;
                smvO.SampleValueID = smvControl.smvID;
                smvO.Name = smvControl.name;
                smvO.Dataset = smvControl.datSet;
                smvO.Description = smvControl.desc;
                smvO.Multicast = smvControl.multicast;
                smvO.SmpRate = smvControl.smpRate;
                smvO.ConfRev = smvControl.confRev;
                smvO.NumberOfASDU = smvControl.nofASDU;
                // A block without SmvOpts throws and yields an empty record with
                // Enabled false.
                smvO.DatasetSmvOpts = smvControl.SmvOpts.dataSet;
                smvO.RefreshTime = smvControl.SmvOpts.refreshTime;
                smvO.SampleRate = smvControl.SmvOpts.sampleRate;
                smvO.SampleSynchronized = smvControl.SmvOpts.sampleSynchronized;
                smvO.Security = smvControl.SmvOpts.security;
                smvO.Enabled = enabled;
                smvO.NetworkInterface = smvControl.networkInterface;
                // A block without a protocol gets an empty protocol whose Value is null, which the
                // save path skips.
                smvO.Protocol = smvControl.Protocol != null ? new SampleValueProtocol { MustUnderstand = smvControl.Protocol.mustUnderstand, Value = smvControl.Protocol.Value } : new SampleValueProtocol();
            }
            catch (Exception ex)
            {
                logger.ErrorException(String.Format("Error creating SampledValueObject for {0}", smvControl.name), ex);
                // Replaces the half-filled record so that no partial fields reach the list.
                smvO = new SampledValueObject();
            }
            return smvO;
        }
    }
}
