/*
 * Checks the IED's property grid, the product-data descriptor loaders, dynamic enumerated values
 * and Helper.GetInnerErrors, partly through TestProject.Run and partly through direct calls.
 */
using System;
using DRAVEVIO.PCM.Data;
using DRAVEVIO.PCM.Data.EnumTypes;
using DRAVEVIO.PCM.ObjectTypes.FI.Tiger;
using Xunit;
using static Tiger.Tests.TestProject;

namespace Tiger.Tests
{
    public class PropertyTests
    {
        [Fact]
        public void PropertyGrid_ShowsTheLocalizedOrderCodeAndHidesTypeAndRevision()
        {
            // Each grid line reads category | name = value, and hidden properties are prefixed
            // with (hidden).
            string grid = Run(Write(Ied("A", "NFDAACAANBBNNNN1BA")), "properties", "A");

            Assert.Contains("\nOrder Code | OrderCode = NFDAACAANBBNNNN1BA\n", grid);
            Assert.Contains("(hidden) Hardware | IEDType = REF620\n", grid);
            Assert.Contains("(hidden) Hardware | RevisionTiger = 3.0\n", grid);
        }

        [Fact]
        public void ProductPropertyDescriptorLoaders_ReadTheProductData()
        {
            // Other tests rely on these values: revision 3.0, ConPack 3.1, and ConPack 2.0 mapped
            // to 2.1.
            Assert.Equal("3.0", DRAVEVIO.PCM.ObjectTypes.FI.ProductPropertyDescriptorLoader.DefaultRevision());
            Assert.Equal("3.1", DRAVEVIO.PCM.ObjectTypes.FI.Tiger.ObjectType.ProductPropertyDescriptorLoader.DefaultConnPackVersion());
            Assert.Equal("2.1", DRAVEVIO.PCM.ObjectTypes.FI.Tiger.ObjectType.ProductPropertyDescriptorLoader.GetPropertyDescriptor().GetConnPackVersion("2.0"));
        }

        [Fact]
        public void DynamicEnumeratedValues_AreComputedFromTheDso()
        {
            DataStructureObject dso = new DataStructureObject(DataStructureObjectType.Terminal);
            dso.SetPropertyValue("Language", "FI");

            // The lambda receives the DSO passed to GetValues, so the list follows that DSO's
            // Language property.
            Assert.Equal(new[] { "FI", "EN" }, new DynamicEnumeratedValuesAttribute(o => new[] { (string)o.GetPropertyValue("Language"), "EN" }).GetValues(dso));
        }

        [Fact]
        public void InnerErrors_JoinTheMessagesSkippingEmptyOnes()
        {
            // Three levels of exceptions, the middle one with an empty message.
            Exception error = new Exception("outer", new Exception("", new Exception("inner")));

            Assert.Equal("outer\n\ninner", Helper.GetInnerErrors(error));
        }
    }
}
