using System;
using System.Collections.Generic;
using DRAVEVIO.PCM.Data;
using DRAVEVIO.PCM.ObjectTypes.FI.Tiger.ConPackUtilities;

namespace DRAVEVIO.PCM.ObjectTypes.FI.Tiger
{
    /// <summary>
    /// Marks an object type that hands out the property descriptors of its products.
    /// </summary>
    public interface IPropertyDescriptorBroker
    {
    }

    /// <summary>
    /// Describes the revisions of a product.
    /// </summary>
    public interface IPropertyDescriptor
    {
        Version GetDefaultRevision();
        string GetConnPackVersion(string revision);
    }

    public delegate string[] GetDynamicEnumListContentsDelegate(IDataStructureObject dso);

    /// <summary>
    /// Reads the property descriptor of a product from its product data, Description/&lt;name&gt;.xml.
    /// </summary>
    public static class PropertyDescriptorFactory
    {
        public static IPropertyDescriptor GetPropertyDescriptor(string name)
        {
            return new PropertyDescriptor(OrderCodeVersionInfo.ReadAll(ConPackUtilities.ConPackUtilities.LoadProductData(name)));
        }

        private class PropertyDescriptor : IPropertyDescriptor
        {
            private readonly List<OrderCodeVersionInfo> versions;

            public PropertyDescriptor(List<OrderCodeVersionInfo> versions)
            {
                this.versions = versions;
            }

            /// <summary>The newest IED version of the product.</summary>
            public Version GetDefaultRevision()
            {
                Version newest = new Version();
                foreach (OrderCodeVersionInfo version in versions)
                {
                    if (new Version(version.IED_Version) > newest)
                        newest = new Version(version.IED_Version);
                }
                return newest;
            }

            public string GetConnPackVersion(string revision)
            {
                return versions.Find(version => version.IED_Version == revision).ConPack_Version;
            }
        }
    }
}
