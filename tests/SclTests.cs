/*
 * Holds the temporary file helper the other test classes call, and two model tests on plain SCL
 * objects: configuration history kept in a header, and a sampled value control block saved to and
 * loaded from an LN0.
 */
using System.IO;
using System.Linq;
using Components.ConfigurationHistory.Model;
using Components.SampledValue.Model;
using IEC61850.SCL;
using Xunit;

namespace Tests
{
    public class SclTests
    {
        /// <summary>
        /// Writes the text under dr60tests in the temp folder, first creating any subfolders named
        /// in the path such as goose/, and returns the full path; an existing file is overwritten.
        /// </summary>
        internal static string Write(string name, string text)
        {
            string path = Path.Combine(Path.GetTempPath(), "dr60tests", name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void HistoryItemsAreAddedRemovedAndCleared()
        {
            var header = new tHeader();
            // With no history entries, removal reports false.
            Assert.False(ConfigurationHistoryManager.RemoveLastItem(header));

            Assert.True(ConfigurationHistoryManager.AddItem(header, "first"));
            // A blank description is stored as "Configuration changed.", and each entry takes the
            // next version number, which is also copied to header.version.
            Assert.True(ConfigurationHistoryManager.AddItem(header, " "));
            Assert.Equal(new[] { "1", "2" }, header.History.Select(h => h.version));
            Assert.Equal("Configuration changed.", header.History[1].what);
            Assert.Equal("2", header.version);

            Assert.True(ConfigurationHistoryManager.RemoveLastItem(header));
            Assert.Equal("first", ConfigurationHistoryManager.GetItems(header).Single().What);
            Assert.True(ConfigurationHistoryManager.RemoveItem(header, header.History[0]));
            // After the removals header.version reads 1, the value it had when only the first
            // entry was left.
            Assert.Equal("1", header.version);

            ConfigurationHistoryManager.AddItem(header, "again");
            // Clearing leaves an empty History collection, not null, since Assert.Empty needs a
            // collection.
            Assert.True(ConfigurationHistoryManager.ClearHistory(header));
            Assert.Empty(header.History);
        }

        [Fact]
        public void SampledValueControlIsBuiltSavedAndItsIdValidated()
        {
            var device = new tLDevice { inst = "PMU", LN0 = new tLN0() };
            var data = new SampledValueObject
            {
                Name = "PMU1", SampleValueID = "PMU1_ID", Dataset = "DS1", ConfRev = 1, SmpRate = 60,
                NumberOfASDU = 1, Multicast = true, Enabled = true, SampleSynchronized = true,
                Protocol = new SampleValueProtocol { Value = "C37.118", MustUnderstand = true }
            };

            // Saving an enabled object writes a SampledValueControl into the device's LN0.
            SampledValue.SaveSampledValue(device, data);
            var loaded = SampledValue.LoadSampledValues(device).Single();
            Assert.Equal("C37.118", loaded.Protocol.Value);
            Assert.True(loaded.SampleSynchronized);
            // "pmu1_id" is refused against the existing "PMU1_ID", while "PMU1_ID" is accepted
            // when the same ID is also passed as the third argument.
            Assert.False(SampledValue.ValidateID(device, "pmu1_id"));
            Assert.True(SampledValue.ValidateID(device, "PMU1_ID", "PMU1_ID"));

            data.Enabled = false;
            SampledValue.SaveSampledValue(device, data);
            // Saving the object disabled removes its control block, leaving an empty array.
            Assert.Empty(device.LN0.SampledValueControl);
        }
    }
}
