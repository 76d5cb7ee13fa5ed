/*
 * Checks the ACT layout actions and the product-data lookups behind them. Each test writes a small
 * project, runs the load or save action through TestProject.Run, and compares the printed dialog
 * and function-block positions, or it calls ConPackUtilities and OrderNumber directly.
 * ConPackUtilities.OrderNumber is static and keeps the first IED's order number, so it must be
 * cleared before each run of an action.
 */
using System;
using System.IO;
using DRAVEVIO.PCM.ObjectTypes.FI.Tiger.ConPackUtilities;
using DRAVEVIO.PCM.PCMInterfaces;
using DRAVEVIO.PCM.StandIn;
using Xunit;
using static Tiger.Tests.TestProject;

namespace Tiger.Tests
{
    public class ACTLayoutTests
    {
        /// <summary>
        /// Two blocks on worksheet Main at (1, 2) and (3, 4). The tests print each block as name:
        /// worksheet (x, y).
        /// </summary>
        private const string Layout =
            "<FunctionBlock Name=\"LNPDIF1\" Worksheet=\"Main\" X=\"1\" Y=\"2\" />" +
            "<FunctionBlock Name=\"TRPPTRC1\" Worksheet=\"Main\" X=\"3\" Y=\"4\" />";

        /// <summary>
        /// xUnit builds a new instance for each test, so this reset runs before every test in the
        /// class.
        /// </summary>
        public ACTLayoutTests()
        {
            // The actions keep the order number of the first IED that they ran for.
            ConPackUtilities.OrderNumber = null;
        }

        [Fact]
        public void Load_AppliesTheDefaultLayoutOfTheOrderCodesVersionAndConfiguration()
        {
            string project = Write(Ied("A", "NFDAACAANBBNNNN1AB", Layout));

            // The order code ending in AB selects REF620_B_ACT.xml, and the positions from that
            // file replace those written in Layout.
            Assert.Equal(
                "[Load ACT layout file] REF620_B_ACT.xml Open\n" +
                "LNPDIF1: Feeder protection (40, 40)\n" +
                "TRPPTRC1: Trip logic (300, 40)\n", Run(project, "load", "A"));
        }

        [Fact]
        public void Save_WritesTheLayoutThatLoadGivesBack()
        {
            string saved = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            Run(Write(Ied("A", "NFDAACAANBBNNNN1BA", Layout)), "save", "A", saved);
            // Both runs share the process, so the order number kept by the save run must be
            // dropped before the second project is loaded.
            ConPackUtilities.OrderNumber = null;

            // Moving the worksheet and one X means the expected Main (1, 2) and (3, 4) can only
            // come from reading the saved file back.
            string moved = Layout.Replace("\"Main\"", "\"Moved\"").Replace("X=\"3\"", "X=\"30\"");
            Assert.Equal(
                "[Load ACT layout file] " + saved + " Open\n" +
                "LNPDIF1: Main (1, 2)\n" +
                "TRPPTRC1: Main (3, 4)\n", Run(Write(Ied("A", "NFDAACAANBBNNNN1BA", moved)), "load", "A", saved));
        }

        [Fact]
        public void UnknownConfiguration_EndsInTheErrorMessageBox()
        {
            // The dialog has an empty title and an OK button, and the blocks keep their positions
            // from Layout.
            Assert.Equal("[] OK\nLNPDIF1: Main (1, 2)\nTRPPTRC1: Main (3, 4)\n",
                Run(Write(Ied("A", "NFDAACAANBBNNNN1BZ", Layout)), "load", "A"));
        }

        [Fact]
        public void OrderCode_NamesItsVersionAndConfigurationInTheProductData()
        {
            // Children[0] is bay B, and its children are the three IEDs in the order they were
            // written.
            IPCMNavigatorStructureObject root = new Kernel(Write(
                Ied("B", "NFDAACAANBBNNNN1BA") + Ied("Z", "NFDAACAANBBNNNN1ZA") + Ied("None", null))).GetRoot().Children[0];

            OrderCodeVersionInfo version = ConPackUtilities.GetOrderCodeVersionInfo(root.Children[0]);
            Assert.Equal("3.0", version.IED_Version);
            Assert.Equal("3.1", version.ConPack_Version);
            // An order code missing from the product data and an IED with no order code both give
            // null rather than throwing.
            Assert.Null(ConPackUtilities.GetOrderCodeVersionInfo(root.Children[1]));
            Assert.Null(ConPackUtilities.GetOrderCodeVersionInfo(root.Children[2]));

            // The test prepares the object with these three calls in this order before asking for
            // a configuration. An unknown configuration then throws ArgumentException instead of
            // giving null.
            OrderNumber orderNumber = new OrderNumber();
            orderNumber.Init_ProductTypes(root.Children[0]);
            orderNumber.Xml_LoadProductTypeCodesDoc(root.Children[0]);
            orderNumber.InitOptions(root.Children[0]);
            Assert.Equal("REF620_A_ACT.xml", orderNumber.GetConfiguration_of_OrderCode(root.Children[0], "NFDAACAANBBNNNN1BA").LayoutFile);
            Assert.Throws<ArgumentException>(() => orderNumber.GetConfiguration_of_OrderCode(root.Children[0], "NFDAACAANBBNNNN1BZ"));
        }
    }
}
