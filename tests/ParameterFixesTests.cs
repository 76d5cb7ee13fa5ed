/*
 * Checks the parameter type-data fixes for one function. Fixes writes an IED with an optional
 * order code, IEDVersion property and FunctionID, runs the fixes verb, and returns the printed
 * mappings. The IED version comes from the order code when the product data knows it, otherwise
 * from IEDVersion, and otherwise it is zero with a warning.
 */
using System;
using System.IO;
using DRAVEVIO.PCM.ObjectTypes.FI;
using Xunit;
using static Tiger.Tests.TestProject;

namespace Tiger.Tests
{
    public class ParameterFixesTests
    {
        /// <summary>
        /// In these cases, only this function id gets the FunctionNsoId mapping.
        /// </summary>
        private const string Patched = "fcd50ad1-0a9a-45da-b1fb-d5cb8e45c77b";

        private static string Fixes(string orderCode, string iedVersion, string functionId)
        {
            // A null id leaves the function with no FunctionID property at all, rather than an
            // empty one.
            string function = "<Function Caption=\"F\">" + (functionId == null ? "" : Value("Property", "FunctionID", functionId)) + "</Function>";
            string version = iedVersion == null ? "" : Value("Property", "IEDVersion", iedVersion);
            return Run(Write(Ied("A", orderCode, version + function)), "fixes", "A", "F");
        }

        [Fact]
        public void Ied2x_PatchedFunction_MapsFunctionNsoId()
        {
            Assert.Equal("FunctionNsoId -> fcd50ad1-0a9a-45da-b1fb-d5cb8e45c77a\n", Fixes("NFDAACAANBBNNNN1AA", null, Patched));
        }

        /// <summary>
        /// The BA order code gives version 3.0, so its IEDVersion 2.0 is ignored. ZA is not in the
        /// product data, so the property decides: 2.4 gets the fix and 3.0 does not.
        /// </summary>
        [Theory]
        [InlineData("NFDAACAANBBNNNN1BA", "2.0", Patched, "no fixes")]
        [InlineData("NFDAACAANBBNNNN1AA", null, "fcd50ad1-0a9a-45da-b1fb-d5cb8e45c77c", "no fixes")]
        [InlineData("NFDAACAANBBNNNN1AA", null, null, "no fixes")]
        [InlineData("NFDAACAANBBNNNN1ZA", "2.4", Patched, "FunctionNsoId -> fcd50ad1-0a9a-45da-b1fb-d5cb8e45c77a")]
        [InlineData("NFDAACAANBBNNNN1ZA", "3.0", Patched, "no fixes")]
        public void IedVersionFromOrderCodeElseIedVersionProperty(string orderCode, string iedVersion, string functionId, string fixes)
        {
            Assert.Equal(fixes + "\n", Fixes(orderCode, iedVersion, functionId));
        }

        [Fact]
        public void NoIedVersion_WarnsAndTakesVersionZero()
        {
            TextWriter standardError = Console.Error;
            StringWriter output = new StringWriter();
            // PCMToolMessage writes warnings to standard error, so the test captures it here and
            // restores it in the finally block.
            Console.SetError(output);
            try
            {
                // With neither an order code nor IEDVersion, the version is taken as zero, and
                // zero still gets the fix.
                Assert.Equal("FunctionNsoId -> fcd50ad1-0a9a-45da-b1fb-d5cb8e45c77a\n", Fixes(null, null, Patched));
            }
            finally
            {
                Console.SetError(standardError);
            }
            Assert.StartsWith("Warning: Failed to determine the IED version!", output.ToString());
        }

        [Fact]
        public void NoIed_Throws()
        {
            Assert.Throws<ArgumentNullException>(() => new TigerObject().GetParameterTypedataFixesProvider(null));
        }
    }
}
