/*
 * Checks DNP3 point configuration end to end against a small SCL file with one binary and one
 * analog data attribute. The loaded points are chosen through the selection view models and given
 * class masks, a scale and a deadband. The configuration is saved together with the SCL file's MD5
 * hash, and a second configuration read from the same XML path must hold all of it. Renaming the
 * IED and resetting to defaults are then applied to the reloaded copy. The selection view models
 * take the configuration by ref, so the points their OK commands commit are in the object that is
 * later saved.
 */
using System.IO;
using System.Linq;
using Components.DNP3.Model;
using Components.DNP3.Util;
using Components.DNP3.ViewModel;
using Xunit;

namespace Tests
{
    public class Dnp3Tests
    {
        /// <summary>
        /// LLN0 has no data objects, GGIO1 offers a BOOLEAN stVal under fc ST, and FMMXU1 a FLOAT32
        /// mag.f under fc MX. The Single() calls below require each loader to return exactly one
        /// point, so the Quality attributes q are not among them.
        /// </summary>
        private const string Cid =
@"<?xml version=""1.0"" encoding=""utf-8""?>
<SCL xmlns=""http://www.iec.ch/61850/2003/SCL"" version=""2007"" revision=""B"">
  <IED name=""DR60"" configVersion=""2.5"">
    <AccessPoint name=""S1""><Server>
      <LDevice inst=""MET"">
        <LN0 lnClass=""LLN0"" inst="""" lnType=""LLN0_T"" />
        <LN lnClass=""GGIO"" inst=""1"" lnType=""GGIO_T"" />
        <LN prefix=""F"" lnClass=""MMXU"" inst=""1"" lnType=""MMXU_T"" />
      </LDevice>
    </Server></AccessPoint>
  </IED>
  <DataTypeTemplates>
    <LNodeType id=""LLN0_T"" lnClass=""LLN0"" />
    <LNodeType id=""GGIO_T"" lnClass=""GGIO""><DO name=""Ind"" type=""SPS_T"" /></LNodeType>
    <LNodeType id=""MMXU_T"" lnClass=""MMXU""><DO name=""TotW"" type=""MV_T"" /></LNodeType>
    <DOType id=""SPS_T"" cdc=""SPS""><DA name=""stVal"" bType=""BOOLEAN"" fc=""ST"" /><DA name=""q"" bType=""Quality"" fc=""ST"" /></DOType>
    <DOType id=""MV_T"" cdc=""MV""><DA name=""mag"" bType=""Struct"" type=""AV_T"" fc=""MX"" /><DA name=""q"" bType=""Quality"" fc=""MX"" /></DOType>
    <DAType id=""AV_T""><BDA name=""f"" bType=""FLOAT32"" /></DAType>
  </DataTypeTemplates>
</SCL>";

        [Fact]
        public void PointsAndClassMasksSurviveSaveAndLoadAndResetClearsThem()
        {
            string cid = SclTests.Write("dnp3.cid", Cid);
            string xml = Utilities.GetDNP3FileName(cid);
            // Deleting the XML left by an earlier run makes the first DNP3Configuration start from
            // defaults instead of reading old points.
            File.Delete(xml);
            var scl = new OpenSCL.Object(cid, "Ed2");
            var binary = DataPoint.LoadDigitalDataPoints(scl);
            var analog = DataPoint.LoadAnalogicDataPoints(scl);
            // DAText joins IED name and LD inst, then prefix, lnClass and inst, then the DO and DA
            // path, with the functional constraint after a bar: DR60 + MET + /GGIO1 + .Ind.stVal +
            // |ST.
            Assert.Equal("DR60MET/GGIO1.Ind.stVal|ST", binary.Single().DAText);
            Assert.Equal("DR60MET/FMMXU1.TotW.mag.f|MX", analog.Single().DAText);

            // No file yet: defaults. Points are chosen the way the selection window does it.
            var config = new DNP3Configuration(xml);
            var binarySelection = new DNP3PointsSelectionViewModel(ref config, DNP3ObjectType.BinaryInput);
            binarySelection.Load(binary);
            // Marking every not-selected point as selected is what gives Selected the entry at
            // index 0 used next.
            binarySelection.SetState(true, binarySelection.NotSelected);
            binarySelection.Selected[0].IsClassMask2Enabled = true;
            binarySelection.OkCommand.Execute(null);
            var analogSelection = new AnalogInputSelectionViewModel(ref config, DNP3ObjectType.AnalogInput);
            analogSelection.Load(analog);
            analogSelection.SetState(true, analogSelection.NotSelected);
            analogSelection.Selected[0].IsClassMask3Enabled = true;
            analogSelection.Selected[0].Scale = 0.5;
            analogSelection.Selected[0].Deadband = 10;
            analogSelection.OkCommand.Execute(null);
            config.MaxDelay[0] = 50;
            config.Objects[DNP3ObjectType.AnalogInput].Variation = 3;
            config.SetUnsolicitedMsgEnabled(2, false);
            // A null result is taken as success before the file is written with the hash.
            Assert.Null(config.SaveConfiguration());
            string hash = Components.Base.Util.Utility.GetMd5Hash(cid, true);
            config.Save(xml, hash, true);

            var loaded = new DNP3Configuration(xml);
            Assert.Equal(hash, loaded.DNP3Config.hash);
            var point = loaded.Points[DNP3ObjectType.BinaryInput].Single();
            Assert.Equal("DR60MET/GGIO1.Ind.stVal|ST", point.DA);
            // Masks are numbered 1 to 3 and only mask 2 was enabled on the binary point, so
            // mapping 1, 2, 3 through IsClassMaskEnabled gives false, true, false.
            Assert.Equal(new[] { false, true, false }, new[] { 1, 2, 3 }.Select(point.IsClassMaskEnabled));
            var analogPoint = (DNP3Configuration.AnalogInputPoint)loaded.Points[DNP3ObjectType.AnalogInput].Single();
            Assert.True(analogPoint.IsClassMaskEnabled(3));
            Assert.Equal(0.5, analogPoint.Scale);
            Assert.Equal(10, analogPoint.Deadband);
            Assert.Equal(50, loaded.MaxDelay[0]);
            Assert.Equal(3, loaded.Objects[DNP3ObjectType.AnalogInput].Variation);
            // The test never sets Id 30; it comes with the analog input object type, while
            // Variation 3 is the value stored above.
            Assert.Equal(30, loaded.Objects[DNP3ObjectType.AnalogInput].Id);
            Assert.False(loaded.IsUnsolicitedMsgEnabled(2));
            // Only class 2 had unsolicited messages turned off, so class 3 keeps enabled.
            Assert.True(loaded.IsUnsolicitedMsgEnabled(3));

            loaded.UpdateIEDName("DR60", "BAY1");
            // Only the leading IED name of the point's DA changes, DR60 becoming BAY1; the rest of
            // the reference is kept.
            Assert.Equal("BAY1MET/GGIO1.Ind.stVal|ST", loaded.Points[DNP3ObjectType.BinaryInput].Single().DA);

            // What Open does when the file's hash is not the configuration's.
            loaded.ResetToDefault();
            Assert.Null(loaded.DNP3Config.hash);
            Assert.Empty(loaded.Points[DNP3ObjectType.BinaryInput]);
            Assert.True(loaded.IsUnsolicitedMsgEnabled(2));
            // The analog variation goes back to 2 instead of the 3 that was saved.
            Assert.Equal(2, loaded.Objects[DNP3ObjectType.AnalogInput].Variation);
        }
    }
}
