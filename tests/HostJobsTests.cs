/*
 * Covers TigerObject's host hooks: document verbs, project-open handling, the transaction
 * dispatcher and the IED update manager. Tests that check output go through TestProject.Run. The
 * others start a TigerObject on a Kernel and then read its public fields l_SclDispTempFolders and
 * ad_type_data_documents, which the hooks replace or clear.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using DRAVEVIO.PCM.ObjectTypes.FI;
using DRAVEVIO.PCM.ObjectTypes.FI.Tiger.CRW;
using DRAVEVIO.PCM.PCMInterfaces;
using DRAVEVIO.PCM.StandIn;
using Xunit;
using static Tiger.Tests.TestProject;

namespace Tiger.Tests
{
    public class HostJobsTests
    {
        [Fact]
        public void DocumentVerbs_FallBackToEnglishAndCarryTheHelpersArguments()
        {
            string project = Write(
                Ied("FI_AC", "NFDAACAANBBNNNN1BA", Value("Property", "Language", "FI") + Value("Property", "Standard", "ANSI")) +
                Ied("EN", "NFDAAAAANBBNNNN1BA"));
            // Both paths end with a separator, so the expected lines append file names to them
            // directly.
            string fi = Path.Combine(BaseFolder, "Documents", "FI", "IEC") + "/", en = Path.Combine(BaseFolder, "Documents", "EN", "IEC") + "/";

            // Only the product guide resolves to the FI folder, and the other verbs fall back to
            // EN. For helper programs, the text after the question mark is their argument string,
            // and it also points into the EN folder.
            Assert.Equal(
                "Product guide -> " + fi + "REF620 Product Guide.pdf\n" +
                "Technical Manual -> " + en + "620 Series Technical Manual.pdf\n" +
                "Parameter list -> " + en + "RE_620 Parameters_1YHT904683A.htm\n" +
                "arHelper.exe -> " + en + "AutoReclosingHelp.exe?\"" + en + "620 Series Technical Manual.pdf\" 154\n" +
                "LabelPrinting.exe -> " + en + "LabelPrint.exe?\"" + en + "default_fe202\"\n", Run(project, "verbs", "FI_AC"));
            // An IED without Language or Standard properties gets LabelPrint.exe with no argument
            // string.
            Assert.Contains("LabelPrinting.exe -> " + en + "LabelPrint.exe\n", Run(project, "verbs", "EN"));
        }

        [Fact]
        public void ProjectOpen_ResetsCrwAndWritesConPackRevisionOfEachRef620Only()
        {
            string flags = Value("Property", "ConPackRevision", "1.0") + Value("Property", "CRWOngoing", "True");
            // B sits in a nested bay, so the hook has to walk below the first bay level. Other
            // differs from A only in its object type.
            string project = Write(Ied("A", "NFDAACAANBBNNNN1BA", flags) + "<Bay Caption=\"Inner\">" + Ied("B", null, flags) + "</Bay>" +
                Ied("Other", null, flags, objectType: "REF615"));

            // Each REF620 gets ConPackRevision 3.1, the default that PropertyTests read from the
            // product data, and CRWOngoing False. The REF615 keeps both of its flags.
            Assert.Equal(
                "A: ConPackRevision=3.1 CRWOngoing=False\n" +
                "B: ConPackRevision=3.1 CRWOngoing=False\n" +
                "Other: ConPackRevision=1.0 CRWOngoing=True\n", Run(project, "open"));
        }

        [Fact]
        public void ProjectOpen_PreChangesNothing_PostSubscribesTheCdsResync()
        {
            Kernel kernel = new Kernel(Write(Ied("A", null, Value("Property", "ConPackRevision", "1.0"))));
            TigerObject tiger = Start(kernel);
            IPCMNavigatorStructureObject ied = kernel.GetRoot().Children[0].Children[0];

            // The Pre phase must leave the DSO untouched and must not even add CRWOngoing.
            tiger.ProjectOpen("server", "P", "guid", HookPhase.Pre);
            Assert.Equal("1.0", ied.Dso.GetPropertyValue("ConPackRevision"));
            Assert.False(ied.Dso.HasProperty("CRWOngoing"));

            tiger.ProjectOpen("server", "P", "guid", HookPhase.Post);
            // The dictionary is filled only after Post returns, so if it becomes null, that can
            // only come from the resync handler that Post subscribed.
            tiger.ad_type_data_documents = new Dictionary<System.Guid, XmlDocument> { { ied.GuidValue, new XmlDocument() } };
            ((ConfigurationDataServer)kernel.GetServiceTool("ConfigurationDataServer")).ResyncControls();
            Assert.Null(tiger.ad_type_data_documents);
        }

        [Fact]
        public void TransactionDispatcher_DeletesTempFoldersAndDropsTheIedsTypeData()
        {
            Kernel kernel = new Kernel(Write(Ied("A", null) + Ied("B", null)));
            TigerObject tiger = Start(kernel);
            IPCMNavigatorStructureObject a = kernel.GetRoot().Children[0].Children[0], b = kernel.GetRoot().Children[0].Children[1];
            // A real folder, so the assertion below can show that the dispatcher call deleted it.
            string tempFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), System.Guid.NewGuid().ToString())).FullName;
            List<string> folders = tiger.l_SclDispTempFolders;
            folders.Add(tempFolder);
            tiger.ad_type_data_documents = new Dictionary<System.Guid, XmlDocument> { { a.GuidValue, new XmlDocument() }, { b.GuidValue, new XmlDocument() } };

            // Getting the dispatcher for A triggers the cleanup. It deletes each listed folder,
            // swaps in a new empty list, and sets only A's type-data entry to null. The key stays,
            // because indexing with A below would throw if it had been removed.
            Assert.IsType<TransactionDispatcher>(tiger.GetTransactionDispatcher(a));
            Assert.False(Directory.Exists(tempFolder));
            Assert.NotSame(folders, tiger.l_SclDispTempFolders);
            Assert.Empty(tiger.l_SclDispTempFolders);
            Assert.Null(tiger.ad_type_data_documents[a.GuidValue]);
            Assert.NotNull(tiger.ad_type_data_documents[b.GuidValue]);
        }

        [Fact]
        public void IedUpdateManager_HandsOutTheObjectTypesClasses()
        {
            // An empty bay is enough, since the verb only prints the full names of the two classes
            // it hands out.
            Assert.Equal(
                "DRAVEVIO.PCM.ObjectTypes.FI.Tiger.IEDUM.IEDUMDispatcher\n" +
                "DRAVEVIO.PCM.ObjectTypes.FI.Tiger.IEDUM.IEDUMTypeDataBroker\n", Run(Write(""), "iedum"));
        }
    }
}
