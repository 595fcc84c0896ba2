/*
 * Follows a GOOSE subscription from an imported publisher file to a mapped input of the
 * subscribing device. The publisher's IED and control block are read into external references and
 * shown in a tree grouped by subnetwork, beside the device's GOOSE inputs. One published attribute
 * is linked to an input. Saving writes an ExtRef into the BSE LN0 and the control block reference
 * into LGOS. The SCL and external reference files are then saved and reopened, and the link must
 * show again. A separate test finds a linked ExtRef by the index at the end of its internal
 * address.
 */
using System.Collections.Generic;
using System.Linq;
using Components.Dataset.Model;
using Components.GOOSE.Model;
using Components.GOOSE.Objects;
using Components.GOOSE.ViewModel;
using Components.IEC61850.Util;
using IEC61850.SCL;
using Xunit;
using Utility = Components.GOOSE.Util.Utility;

namespace Tests
{
    public class GooseTests
    {
        // The subscribing device: GOOSE inputs in DIG (GGIO_GOOSE), ExtRefs in the BSE LN0, LGOS per control block.
        private const string SubscriberCid =
@"<?xml version=""1.0"" encoding=""utf-8""?>
<SCL xmlns=""http://www.iec.ch/61850/2003/SCL"" version=""2007"" revision=""B"">
  <Header id=""DR60"" version=""1"" />
  <IED name=""DR60"" manufacturer=""Contoso"" configVersion=""2.5"">
    <AccessPoint name=""S1""><Server><Authentication />
      <LDevice inst=""BSE"">
        <LN0 lnClass=""LLN0"" inst="""" lnType=""LLN0_TYPE"" />
        <LN lnClass=""LGOS"" inst=""1"" lnType=""LGOS_TYPE"">
          <DOI name=""GoCBRef""><DAI name=""setSrcRef"" /></DOI>
        </LN>
      </LDevice>
      <LDevice inst=""DIG"">
        <LN0 lnClass=""LLN0"" inst="""" lnType=""LLN0_TYPE"" />
        <LN lnClass=""GGIO"" inst=""GOOSE"" lnType=""GGIO_GOOSE"">
          <DOI name=""Ind1"" desc=""Trip""><DAI name=""stVal"" sAddr=""17|1|0"" /></DOI>
          <DOI name=""Ind2"" desc=""Close""><DAI name=""stVal"" sAddr=""17|1|1"" /></DOI>
        </LN>
      </LDevice>
    </Server></AccessPoint>
  </IED>
</SCL>";

        // Another IED's file, as the user imports it: one GOOSE control block over a two-member dataset.
        private const string PublisherCid =
@"<?xml version=""1.0"" encoding=""utf-8""?>
<SCL xmlns=""http://www.iec.ch/61850/2003/SCL"" version=""2007"" revision=""B"">
  <Header id=""PUB"" />
  <Communication>
    <SubNetwork name=""W01"">
      <ConnectedAP iedName=""PUB1"" apName=""S1"">
        <GSE ldInst=""LD0"" cbName=""GC1"">
          <Address>
            <P type=""MAC-Address"">01-0C-CD-01-00-01</P>
            <P type=""APPID"">0001</P>
            <P type=""VLAN-ID"">000</P>
            <P type=""VLAN-PRIORITY"">4</P>
          </Address>
        </GSE>
      </ConnectedAP>
    </SubNetwork>
  </Communication>
  <IED name=""PUB1"" configVersion=""1"">
    <AccessPoint name=""S1""><Server>
      <LDevice inst=""LD0"">
        <LN0 lnClass=""LLN0"" inst="""" lnType=""LLN0_T"">
          <DataSet name=""DS1"">
            <FCDA ldInst=""LD0"" lnClass=""GGIO"" lnInst=""1"" doName=""Ind1"" daName=""stVal"" fc=""ST"" />
            <FCDA ldInst=""LD0"" lnClass=""GGIO"" lnInst=""1"" doName=""Ind1"" daName=""q"" fc=""ST"" />
          </DataSet>
          <GSEControl name=""GC1"" datSet=""DS1"" appID=""PUB1GC1"" confRev=""1"" />
        </LN0>
        <LN lnClass=""GGIO"" inst=""1"" lnType=""GGIO_T"" />
      </LDevice>
    </Server></AccessPoint>
  </IED>
  <DataTypeTemplates>
    <LNodeType id=""LLN0_T"" lnClass=""LLN0"" />
    <LNodeType id=""GGIO_T"" lnClass=""GGIO""><DO name=""Ind1"" type=""SPS_T"" /></LNodeType>
    <DOType id=""SPS_T"" cdc=""SPS"">
      <DA name=""stVal"" bType=""BOOLEAN"" fc=""ST"" />
      <DA name=""q"" bType=""Quality"" fc=""ST"" />
    </DOType>
  </DataTypeTemplates>
</SCL>";

        // GooseSubscriberViewModel holds a WPF Thickness and cannot load here: its steps are taken through
        // the same model and tree view models it calls (LoadData/LoadDevices, AddClick, OkClick).
        [Fact]
        public void ImportedIedIsKeptAsExternalReferenceAndItsDataIsMappedToAnInput()
        {
            // Both files go under the temporary test folder, and FileExists is set directly on the
            // file object.
            string cid = SclTests.Write("goose/subscriber.cid", SubscriberCid);
            var file = new SCLFileObject { FilePath = SclTests.Write("goose/publisher.cid", PublisherCid), FileExists = true };
            var scl = new OpenSCL.Object(cid, "Ed2");
            tLDevice bse = SCLObjectManagerBase.GetLDevice("BSE", scl);
            // The external reference file name is derived from the subscriber path; references
            // start with no IED, which is filled in below.
            var references = new ExternalReference(Utility.GetExtRefFileName(cid));
            var goose = new Goose(bse, SCLObjectManagerBase.GetLDevice("DIG", scl), references, "DR60");

            // the imported file: its IED and its control blocks go into the external references
            Assert.True(ExternalReference.ValidateDataset(file));
            Assert.Equal(new[] { "PUB1" }, ExternalReference.GetIEDNames(file));
            var manager = new SCLManager();
            var doc = manager.Load(file.FilePath);
            // Every element is in the SCL namespace, so the XPath needs the scl prefix bound in
            // the manager's namespace manager; an unprefixed query would match nothing.
            var ln0 = doc.SelectSingleNode("//scl:IED[@name='PUB1']//scl:LN0", manager.XMLManager);
            // LoadIED takes the document, its namespace manager, the publisher's LN0 and every
            // GSEControl below it, and the IED it returns replaces whatever the references held.
            references.References.IED = new[] { goose.LoadIED(doc, manager.XMLManager, ln0, ln0.SelectNodes("descendant::scl:GSEControl", manager.XMLManager)) };
            IED.IED ied = references.References.IED.Single();
            // Each FCDA reads as LD/LN class and inst, fc, DO and DA, followed by the basic type
            // from the templates in brackets: BOOLEAN shows as boolean, Quality as quality.
            Assert.Equal(new[] { "LD0/GGIO1.ST.Ind1.stVal (boolean)", "LD0/GGIO1.ST.Ind1.q (quality)" }, ied.dataSetRef.Single().FCDA.Select(ExternalReference.GetFcdaData));
            IED.subNetwork w01 = ied.gseControl.Single().subNetwork.Single();
            // Subnetwork name, APPID, MAC address, VLAN id and priority are joined by semicolons,
            // taken from the GSE Address of the publisher's Communication section.
            Assert.Equal("W01;0001;01-0C-CD-01-00-01;000;4", ExternalReference.GetSubNetworkData(w01));

            // the two trees: published data by subnetwork, and the device's GOOSE inputs
            var inputs = goose.LoadGooseSubscriber().Select(o => new GooseSubscriberObjectViewModel(o, false)).ToList();
            // One subnetwork with one IED, so the tree has a single path down to the control
            // block.
            var subNetworks = new List<SubNetworkObject> { new SubNetworkObject { Name = w01.name, IEDs = new List<IEDObject> { goose.CreateGOOSEMessage(ied) } } };
            var tree = new GooseHierarchicalObjectViewModel(subNetworks, inputs, "DR60", false);
            // Levels below the root are subnetwork, IED and control block.
            var controlBlock = tree.Children.Single().Children.Single().Children.Single();
            // The control block text is IED name plus LD inst, then LLN0$GO$ and the block name.
            Assert.Equal("Control Block = PUB1LD0/LLN0$GO$GC1", controlBlock.Text);

            // stVal linked to "GOOSE 2", then confirmed: the address loses the subnetwork name and gains the input index
            var stVal = controlBlock.Children.First(o => o.Text == "GGIO1.Ind1.stVal");
            // Ind2, described as Close, is shown as input "GOOSE 2 - Close".
            var input = inputs.Single(o => o.Input == "GOOSE 2 - Close");
            input.ExtRef = stVal.ExtRef;
            // The subnetwork name is removed from the address taken from the tree, and the input's
            // Index, 1 for GOOSE 2, is appended after a semicolon.
            input.ExtRef.IntAddr = Utility.RemoveSubNetworkNameFromIntAddr(input.ExtRef.IntAddr, input.ExtRef.SubNetworkName) + ";" + input.Index;
            // Both saves must report true: one writes the ExtRef into the BSE LN0 inputs, the
            // other sets LGOS setSrcRef, as the next assertions check.
            Assert.True(goose.SaveGooseSubscriber(new List<GooseSubscriberObject> { input.Data }) && goose.SaveLGOSRef(new List<GooseSubscriberObject> { input.Data }));

            tExtRef extRef = ((tAnyLN)bse.LN0).Inputs.ExtRef.Single();
            Assert.Equal(new[] { "PUB1", "LD0", "GGIO", "1", "Ind1", "stVal", "GC1", "LD0", "LLN0" },
                         new[] { extRef.iedName, extRef.ldInst, extRef.lnClass, extRef.lnInst, extRef.doName, extRef.daName, extRef.srcCBName, extRef.srcLDInst, extRef.srcLNClass });
            // The address ends with the input index 1 after the last semicolon, the number
            // GetLinked matches.
            Assert.Equal("01-0C-CD-01-00-01;0001;000;PUB1GC1;DS1:0-0;1", extRef.intAddr);
            // setSrcRef reads IED plus LD/LLN0, then a dot and the block name, where the tree text
            // used $GO$.
            Assert.Equal("PUB1LD0/LLN0.GC1", bse.LN.Single(o => o.lnClass == "LGOS").DOI[0].DAI[0].Val[0].Value);

            // saved and opened again: the link is read back and shown on the published node
            scl.Serialize(cid);
            // The hash value only needs to come back unchanged from the reloaded file.
            references.Save(Utility.GetExtRefFileName(cid), "HASH");
            var reopened = new OpenSCL.Object(cid, "Ed2");
            var back = new ExternalReference(Utility.GetExtRefFileName(cid));
            Assert.Equal("HASH", back.References.hash);
            // A new Goose over the reopened devices and reloaded references, so nothing from the
            // first instance carries over.
            goose = new Goose(SCLObjectManagerBase.GetLDevice("BSE", reopened), SCLObjectManagerBase.GetLDevice("DIG", reopened), back, "DR60");
            inputs = goose.LoadGooseSubscriber().Select(o => new GooseSubscriberObjectViewModel(o, false)).ToList();
            // The linked input's DOName adds publisher IED, dataset, LN and DO in brackets.
            Assert.Equal("GOOSE 2 - Close (PUB1.DS1.GGIO1.Ind1)", inputs.Single(o => o.IsAssociated).DOName);
            subNetworks[0].IEDs = new List<IEDObject> { goose.CreateGOOSEMessage(back.References.IED.Single()) };
            tree = new GooseHierarchicalObjectViewModel(subNetworks, inputs, "DR60", false);
            // AssociatedIndex 1 on the stVal node is the index stored at the end of intAddr, tying
            // the node to GOOSE 2.
            Assert.Equal(1, tree.Children[0].Children[0].Children[0].Children.Single(o => o.Text == "GGIO1.Ind1.stVal").AssociatedIndex);
        }

        [Fact]
        public void LinkedInputIsFoundByTheIndexAfterTheLastSemicolon()
        {
            // The index is the number after the last semicolon of intAddr, here 7.
            var device = new tLDevice { LN0 = new tLN0 { Inputs = new tInputs { ExtRef = new[] { new tExtRef { intAddr = "MAC;1;0;APP;DS1:0-0;7" } } } } };
            Assert.NotNull(Goose.GetLinked(device, 7));
            // No ExtRef ends in 0, so nothing is found.
            Assert.Null(Goose.GetLinked(device, 0));
        }
    }
}
