/*
 * Runs the dataset and report control block view models against a small SCL document written to a
 * file. It checks what they change in LN0 of logical device LD0 and which errors they report. The
 * Cid text holds one GGIO node whose Ind1 has two attributes, plus two datasets used by control
 * blocks: DS_Report by a report control and DS_Goose by a GOOSE control. Each test writes and
 * opens its own copy, so one test's edits never reach the other.
 */
using System.Collections.Generic;
using System.Linq;
using Components.Dataset.ViewModel;
using Components.IEC61850.Util;
using Components.ReportControlBlock.ViewModel;
using IEC61850.SCL;
using Services;
using Xunit;
using DatasetResources = Components.Dataset.Properties.Resources;
using ReportResources = Components.ReportControlBlock.Properties.Resources;

namespace Tests
{
    [Collection("ui services")]
    public class DatasetTests
    {
        /// <summary>
        /// GC0 names no dataset, so DS_Goose is referenced only through GC1.
        /// </summary>
        private const string Cid =
@"<?xml version=""1.0"" encoding=""utf-8""?>
<SCL xmlns=""http://www.iec.ch/61850/2003/SCL"" version=""2007"" revision=""B"">
  <Header id=""DR60"" version=""1"" />
  <IED name=""DR60"" manufacturer=""Contoso"" configVersion=""2.5"">
    <AccessPoint name=""S1""><Server><Authentication />
      <LDevice inst=""LD0"">
        <LN0 lnClass=""LLN0"" inst="""" lnType=""LLN0_TYPE"">
          <DataSet name=""DS_Report""><FCDA ldInst=""LD0"" lnClass=""GGIO"" lnInst=""1"" doName=""Ind1"" daName=""stVal"" fc=""ST"" /></DataSet>
          <DataSet name=""DS_Goose""><FCDA ldInst=""LD0"" lnClass=""GGIO"" lnInst=""1"" doName=""Ind1"" daName=""q"" fc=""ST"" /></DataSet>
          <ReportControl name=""RCB1"" datSet=""DS_Report"" indexed=""false"" />
          <GSEControl name=""GC0"" appID=""G0"" />
          <GSEControl name=""GC1"" datSet=""DS_Goose"" appID=""G1"" />
        </LN0>
        <LN lnClass=""GGIO"" inst=""1"" lnType=""GGIO_TYPE"" />
      </LDevice>
    </Server></AccessPoint>
  </IED>
  <DataTypeTemplates>
    <LNodeType id=""GGIO_TYPE"" lnClass=""GGIO""><DO name=""Ind1"" type=""SPS"" /></LNodeType>
    <DOType id=""SPS"" cdc=""SPS"">
      <DA name=""stVal"" bType=""BOOLEAN"" fc=""ST"" />
      <DA name=""q"" bType=""Quality"" fc=""ST"" />
    </DOType>
  </DataTypeTemplates>
</SCL>";

        [Fact]
        public void DatasetsAreCreatedEditedAndDeletedUnlessAControlBlockUsesThem()
        {
            TestMessageBox messages = TestMessageBox.Register();
            var scl = new OpenSCL.Object(SclTests.Write("dataset.cid", Cid), "Ed2");
            tLDevice device = SCLObjectManagerBase.GetLDevice("LD0", scl);
            var vm = new DatasetViewModel(scl, device, "DS_Default", 100, 10, 32, false, false);

            vm.NewDatasetCommand.Execute(null);
            // The FCDA choices list the data object and then each of its attributes, taken from
            // the GGIO_TYPE and SPS templates.
            Assert.Equal(new[] { "LD0/GGIO1.Ind1", "LD0/GGIO1.Ind1.stVal", "LD0/GGIO1.Ind1.q" }, vm.FCDAItemSource.Select(f => f.Text));
            vm.DatasetName = "DS_New";
            // Matching by Text picks only the stVal attribute.
            vm.AddFCDAClick(vm.FCDAItemSource.Where(f => f.Text == "LD0/GGIO1.Ind1.stVal").ToList());
            vm.OkCommand.Execute(null);
            // The dataset list is expected in name order, with the new dataset placed among the
            // two existing ones.
            Assert.Equal(new[] { "DS_Goose", "DS_New", "DS_Report" }, vm.DatasetItemSource.Select(d => d.DatasetName));

            vm.SelectedDataset = vm.DatasetItemSource.First(d => d.DatasetName == "DS_New");
            vm.EditDatasetCommand.Execute(null);
            vm.DatasetName = "DS_Renamed";
            // Editing adds q after stVal. The rename must change the dataset in place, because the
            // Single lookup below fails if a second copy exists.
            vm.AddFCDAClick(vm.FCDAItemSource.Where(f => f.Text == "LD0/GGIO1.Ind1.q").ToList());
            vm.OkCommand.Execute(null);
            tDataSet renamed = device.LN0.DataSet.Single(d => d.name == "DS_Renamed");
            Assert.Equal(new[] { "stVal", "q" }, renamed.FCDA.Select(f => f.daName));
            Assert.Empty(messages.Errors);

            vm.SelectedDataset = vm.DatasetItemSource.First(d => d.DatasetName == "DS_Report");
            // Both deletions must be refused, each with its own message, report first and GOOSE
            // second, in the order executed.
            vm.DeleteDatasetCommand.Execute(null);
            vm.SelectedDataset = vm.DatasetItemSource.First(d => d.DatasetName == "DS_Goose");
            vm.DeleteDatasetCommand.Execute(null);
            Assert.Equal(new[] { DatasetResources.This_data_set_is_being_used_in_some_Report_Control_and_cannot_be_removed, DatasetResources.This_data_set_is_being_used_in_some_GOOSE_Publisher_and_cannot_be_removed }, messages.Errors);

            vm.SelectedDataset = vm.DatasetItemSource.First(d => d.DatasetName == "DS_Renamed");
            vm.DeleteDatasetCommand.Execute(null);
            // Only the unused DS_Renamed is removed. The remaining order follows the document,
            // unlike the name-sorted view-model list above.
            Assert.Equal(new[] { "DS_Report", "DS_Goose" }, device.LN0.DataSet.Select(d => d.name));
        }

        [Fact]
        public void ReportControlBlockIsValidatedAndCreatedWithinTheInstanceLimit()
        {
            TestMessageBox messages = TestMessageBox.Register();
            var scl = new OpenSCL.Object(SclTests.Write("report.cid", Cid), "Ed2");
            tLDevice device = SCLObjectManagerBase.GetLDevice("LD0", scl);
            // With max 2, the existing RCB1 plus RCB2 at one instance reach the limit. So asking
            // two instances for RCB2 is refused, and so is a later New.
            var vm = new ReportControlBlockViewModel(device, new tServiceConfReportControl { max = 2 });

            vm.NewReportCommand.Execute(null);
            vm.MessageName = "RCB2";
            vm.Dataset = "DS_Missing";
            // Three OKs fail one after another: an unknown dataset, two instances, then an
            // integrity period of 500. None of them saves, so LN0 still holds only RCB1.
            vm.OkCommand.Execute(null);
            vm.Dataset = "DS_Goose";
            vm.NumInstances = "2";
            vm.OkCommand.Execute(null);
            vm.NumInstances = "1";
            vm.IntegrityTrigger = true;
            vm.IntegrityPeriod = "500";
            vm.OkCommand.Execute(null);
            Assert.Equal(new[] { Components.Base.Properties.Resources.Invalid_Dataset, ReportResources.Invalid_Number_of_Instances, ReportResources.Invalid_Integrity_Period_Time }, messages.Errors);
            Assert.Single(device.LN0.ReportControl);

            // 2000 is accepted where 500 was not, so the lowest allowed period lies above 500 and
            // at most 2000.
            vm.IntegrityPeriod = "2000";
            vm.OkCommand.Execute(null);
            tReportControl created = device.LN0.ReportControl.Single(r => r.name == "RCB2");
            Assert.Equal("DS_Goose", created.datSet);
            Assert.Equal(2000u, created.intgPd);
            // The instance count becomes RptEnabled.max. The block is expected to have the general
            // interrogation and periodic triggers and the buffer-overflow option set.
            Assert.Equal(1u, created.RptEnabled.max);
            Assert.True(created.TrgOps.gi && created.TrgOps.period && created.OptFields.bufOvfl);
            Assert.Equal(new[] { "RCB1", "RCB2" }, vm.ReportItemSource.Select(r => r.MessageName));

            vm.NewReportCommand.Execute(null);
            // Last reads the newest message, since the three earlier errors are still in the list.
            Assert.Equal(ReportResources.Max_number_of_allowed_report_control_block_has_been_exceeded, messages.Errors.Last());

            // an unbuffered block keeps its place when its unused buffer time is left empty
            vm.SelectedReport = vm.ReportItemSource.First(r => r.MessageName == "RCB1");
            vm.EditReportCommand.Execute(null);
            vm.BufferTime = "";
            vm.OkCommand.Execute(null);
            // The names are sorted, so this checks only that both blocks survive the edit, not
            // their positions.
            Assert.Equal(new[] { "RCB1", "RCB2" }, device.LN0.ReportControl.Select(r => r.name).OrderBy(n => n));
        }
    }
}
