/*
 * Drives the LD tool action. The action reads an IED's differential settings and fault records,
 * writes them into an _LD.xml file beside the project, and starts the tool with that file. Device
 * builds the simulated device values, Run or RunOnKernel answers the dialogs, and ToolArguments
 * and LDFile read back the tool's start line and the written file. The order code picks the record
 * layout and template. Offline IEDs, or a failed file creation, start the tool on a default
 * template in the EN documents folder.
 */
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml;
using DRAVEVIO.PCM.StandIn;
using Example;
using Xunit;
using static Tiger.Tests.TestProject;

namespace Tiger.Tests
{
    public class LDToolTests
    {
        /// <summary>
        /// Six settings per setting group, read under LD0.LNPDIF1 with a _SG_ suffix. Their
        /// position in this array is the i used in Device's values.
        /// </summary>
        private static readonly string[] Settings = { "HiSet.setVal", "LoSet.setVal", "EndScn1.setMag.f", "SpeScn2.setMag.f", "EndScn2.setMag.f", "SpeScn3.setMag.f" };
        /// <summary>
        /// Four values for each of phases A, B and C. The index i of each name sets its digits in
        /// the record value, so DifAmpsB (i = 6) in record 3 is 0.307.
        /// </summary>
        private static readonly string[] MultiBusbar = { "MxDifAClcA", "MxRstAClcA", "DifAmpsA", "RstAmpsA", "MxDifAClcB", "MxRstAClcB", "DifAmpsB", "RstAmpsB", "MxDifAClcC", "MxRstAClcC", "DifAmpsC", "RstAmpsC" };
        /// <summary>
        /// Three values per phase. The single-busbar test uses this layout with the order code
        /// ending in BA.
        /// </summary>
        private static readonly string[] SingleBusbar = { "MaxDifA1", "MaxRstA1", "MinRstA1", "MaxDifA2", "MaxRstA2", "MinRstA2", "MaxDifA3", "MaxRstA3", "MinRstA3" };

        /// <summary>An online device with setting group g's setting i at g * 10 + i and record r's value i at 0.rii.</summary>
        private static string Device(string[] recordValues, int records, string extra = "")
        {
            // ActSG.stVal 1 comes first, then extra, which lets a test add the record-count
            // values.
            StringBuilder device = new StringBuilder(Value("Device", "LD0.FLTMSTA1.ActSG.stVal", 1) + extra);
            // Group 1's HiSet (i = 0) becomes 10 and group 6's SpeScn3 (i = 5) becomes 65, the two
            // values the first online test expects.
            for (int group = 1; group <= 6; group++)
                for (int i = 0; i < Settings.Length; i++)
                    device.Append(Value("Device", "LD0.LNPDIF1." + Settings[i] + "_SG_" + group, group * 10 + i));
            for (int record = 1; record <= records; record++)
            {
                /// <summary>
                /// Record r's timestamp carries r in its first field, so record 2's Time shows the
                /// second day.
                /// </summary>
                device.Append(Value("Device", "LD0.FLTMSTA" + record + ".OpCnt.t", "0" + record + ".03.2026 10:15:30.0200"));
                /// <summary>
                /// Value i of record r is 0.r followed by i + 1 in two digits, and the file holds
                /// it times 100. Record 1's MxDifAClcA is therefore 0.101 and shows as 10.1.
                /// </summary>
                for (int i = 0; i < recordValues.Length; i++)
                    device.Append(Value("Device", "LD0.FLTMSTA" + record + "." + recordValues[i] + ".mag.f", "0." + record + (i + 1).ToString("00")));
            }
            return device.ToString();
        }

        private static string ToolArguments(string caption)
        {
            string log = Path.Combine(BaseFolder, "Documents", "EN", "IEC", "RED615 Tool.log");
            Stopwatch waited = Stopwatch.StartNew();
            // Starting the tool writes a line to this log, possibly after Run has returned. The
            // log is therefore polled every 100 ms for up to 20 s, and the null returned after
            // that fails the comparison.
            while (waited.Elapsed.TotalSeconds < 20)
            {
                // The last matching line is taken because the log keeps lines from earlier runs. A
                // distinct caption in each test keeps those lines apart.
                string line = File.Exists(log) ? File.ReadAllLines(log).LastOrDefault(l => l.EndsWith("[" + caption + "] ")) : null;
                if (line != null)
                    return line;
                Thread.Sleep(100);
            }
            return null;
        }

        private static XmlDocument LDFile(string project, string template)
        {
            XmlDocument ldFile = new XmlDocument();
            // The file is written into the Differential Characteristics Tool folder beside the
            // project and named after the template.
            ldFile.Load(Path.Combine(Path.GetDirectoryName(project), "Differential Characteristics Tool", template + "_LD.xml"));
            return ldFile;
        }

        [Fact]
        public void Online_ReadsTheIedAndStartsTheToolWithTheFilledLDFile()
        {
            // Four records in the multi-busbar layout. The order code ending in BB selects the
            // Default template.
            string project = Write(Ied("Online", "NFDAACAANBBNNNN1BB", Device(MultiBusbar, 4), "true"));

            // Answering Yes lets the read copy the device values into the edited values.
            Assert.Equal("[Read Parameters] Yes\n", Run(project, "ldtool", "Online", "Yes"));

            string ldFile = Path.Combine(Path.GetDirectoryName(project), "Differential Characteristics Tool", "Default_LD.xml");
            Assert.Equal("[" + ldFile + "] [Online] ", ToolArguments("Online"));
            XmlDocument document = LDFile(project, "Default");
            Assert.Equal("10", document.SelectSingleNode("//SettingGroup[@Name='Setting group 1']/HighOperateValue").InnerText);
            Assert.Equal("65", document.SelectSingleNode("//SettingGroup[@Name='Setting group 6']/SlopeSection3").InnerText);
            XmlNodeList records = document.SelectNodes("/RED615Tool/FaultRecords/FaultRecord");
            Assert.Equal(4, records.Count);
            // records[1] is record 2, whose timestamp carries the number 2.
            Assert.Equal("2026-03-02T10:15:30-02:00", records[1]["Time"].InnerText);
            Assert.Equal("10.1", records[0]["PhaseA"]["MaxDiffCurrent"].InnerText);
            // PhaseB's DiffCurrent comes from DifAmpsB (i = 6) in record 3, so 0.307 gives 30.7.
            Assert.Equal("30.7", records[2]["PhaseB"]["DiffCurrent"].InnerText);
            Assert.Equal("41.2", records[3]["PhaseC"]["BiasCurrent"].InnerText);
        }

        [Fact]
        public void Online_SingleBusbarSerialVariant_FillsItsOwnRecordLayout()
        {
            string project = Write(Ied("Single", "NFDAACAANBBNNNN1BA", Device(SingleBusbar, 4), "true"));

            Run(project, "ldtool", "Single", "Yes");

            XmlNodeList records = LDFile(project, "Default_1.1").SelectNodes("/RED615Tool/FaultRecords/FaultRecord");
            Assert.Equal(4, records.Count);
            // MinRstA1 has i = 2, so record 1 gives 0.103, shown as 10.3. MinRstA3 (i = 8) in
            // record 4 gives 0.409, shown as 40.9.
            Assert.Equal("10.3", records[0]["PhaseA"]["MinBiasCurrent"].InnerText);
            Assert.Equal("40.9", records[3]["PhaseC"]["MinBiasCurrent"].InnerText);
        }

        [Fact]
        public void Online_OtherVariants_ReadTheRecordCountFromTheIedUpToItsMaximum()
        {
            // The IED reports 40 records but allows at most 3, and the file gets the smaller
            // count.
            string count = Value("Device", "LD0.FLTMSTA1.OpCnt.stVal", 40) + Value("Device", "LD0.FLTMSTA1.SelRow.maxVal", 3);
            string project = Write(Ied("Other", "NFHAACAANBBNNNN1BD", Device(MultiBusbar, 1, count), "true"));

            Run(project, "ldtool", "Other", "Yes");

            XmlNodeList records = LDFile(project, "Default_3.0").SelectNodes("/RED615Tool/FaultRecords/FaultRecord");
            Assert.Equal(3, records.Count);
            // Only FLTMSTA1 exists on this device. The third record's 10.5 is its MxDifAClcB (i =
            // 4), which is 0.105.
            Assert.Equal("10.5", records[2]["PhaseB"]["MaxDiffCurrent"].InnerText);
        }

        [Fact]
        public void Online_FailureWhileCreatingTheFile_StartsTheToolWithTheDefaultTemplate()
        {
            string project = Write(Ied("NoEdits", "NFDAACAANBBNNNN1BB", Device(MultiBusbar, 0), "true"));

            // With No answered and no edits set, there are no edited values to write. The failure
            // falls back to Default.xml in the EN documents folder.
            Assert.Equal("[Read Parameters] No\n[File creation failed] OK\n", Run(project, "ldtool", "NoEdits", "No"));
            Assert.Equal("[" + Path.Combine(BaseFolder, "Documents", "EN", "IEC", "Default.xml") + "] [NoEdits] ", ToolArguments("NoEdits"));
        }

        /// <summary>Runs the LD tool action on the project's only IED with the host's own kernel.</summary>
        private static NavigatorStructureObject RunOnKernel(string project, string answer, object editedValue = null)
        {
            Kernel kernel = new Kernel(project);
            NavigatorStructureObject ied = (NavigatorStructureObject)kernel.GetRoot().Children[0].Children[0];
            // Edits are set directly on every LNPDIF1 value, so the file can be filled without
            // depending on a read.
            if (editedValue != null)
                foreach (string name in ied.DeviceValues.Keys.Where(name => name.StartsWith("LD0.LNPDIF1.")))
                    ied.EditedValues[name] = editedValue;
            // The answerer lives only for the using block, which wraps just the action.
            using (new DialogAnswerer(TextWriter.Null, answer, null))
                kernel.RunAction(Start(kernel), "LDTool_Click", ied);
            return ied;
        }

        [Fact]
        public void Online_FailedRecordCountRead_EndsTheDeviceSession()
        {
            // The order code ending in BD reads the record count from the IED. This device lacks
            // OpCnt.stVal and SelRow.maxVal, so that read fails.
            string project = Write(Ied("NoCount", "NFHAACAANBBNNNN1BD", Device(MultiBusbar, 1), "true"));

            // SessionOpen false shows the device session was ended even though the read failed.
            Assert.False(RunOnKernel(project, "Yes").SessionOpen);
        }

        [Fact]
        public void Online_TypedSettingValues_AreWrittenWithADecimalPointUnderACommaCulture()
        {
            string project = Write(Ied("Comma", "NFDAACAANBBNNNN1BB", Device(MultiBusbar, 4), "true"));
            CultureInfo culture = CultureInfo.DefaultThreadCurrentCulture;
            // fi-FI formats 0.5 as 0,5 by default. The finally block restores the process-wide
            // default so later tests keep theirs.
            CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("fi-FI");
            try
            {
                RunOnKernel(project, "No", 0.5);
            }
            finally
            {
                CultureInfo.DefaultThreadCurrentCulture = culture;
            }

            // Group 1's HiSet received the edited 0.5 and must be written with a decimal point.
            Assert.Equal("0.5", LDFile(project, "Default").SelectSingleNode("//SettingGroup[@Name='Setting group 1']/HighOperateValue").InnerText);
        }

        [Theory]
        [InlineData("NFDAACAANBBNNNN1BA", "false", "Default_1.1.xml")]
        [InlineData("NFHAACAANBBNNNN1BE", "false", "Default_3.0.xml")]
        [InlineData("NFDAACAANBBNNNN1BB", "true", "Default.xml")]
        public void Offline_StartsTheToolWithTheDefaultTemplateOfTheOrderCode(string orderCode, string online, string template)
        {
            // Putting the order code in the caption keeps each case's log line apart for
            // ToolArguments.
            string caption = "Offline_" + orderCode;
            string project = Write(Ied(caption, orderCode, "", online));

            Assert.Equal("[IED is Offline] OK\n", Run(project, "ldtool", caption));
            Assert.Equal("[" + Path.Combine(BaseFolder, "Documents", "EN", "IEC", template) + "] [" + caption + "] ", ToolArguments(caption));
        }
    }
}
