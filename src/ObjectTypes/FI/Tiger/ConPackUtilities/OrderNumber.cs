/*
 * Holds an order code and the product data behind it. The calls must come in order:
 * Init_ProductTypes sets the product type, Xml_LoadProductTypeCodesDoc loads that product's data,
 * and then Xml_ReadOrderCode_Versions and InitOptions read the versions and configurations from
 * it. The lookups then match a single character of an order code against those lists.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using DRAVEVIO.PCM.PCMInterfaces;

namespace DRAVEVIO.PCM.ObjectTypes.FI.Tiger.ConPackUtilities
{
    /// <summary>
    /// An IED's order code and what the product data says of it. In the 18 characters of an order code,
    /// index 16 is the version and index 17 the application configuration.
    /// </summary>
    public class OrderNumber
    {
        private const int VersionIndex = 16;
        private const int ConfigurationIndex = 17;

        private string orderCode;
        private string productType;
        private XmlDocument productTypeCodesDoc;
        private List<OrderCodeVersionInfo> versions;
        private List<OptionSetConfiguration> configurations = new List<OptionSetConfiguration>();

        public void Init_ProductTypes(IPCMNavigatorStructureObject nso)
        {
            productType = nso.PCMObjectType.Name;
        }

        public void Xml_LoadProductTypeCodesDoc(IPCMNavigatorStructureObject nso)
        {
            // Init_ProductTypes must have run first, otherwise productType is still null here.
            productTypeCodesDoc = ConPackUtilities.LoadProductData(productType);
        }

        public void Xml_ReadOrderCode_Versions()
        {
            versions = OrderCodeVersionInfo.ReadAll(productTypeCodesDoc);
        }

        public void InitOptions(IPCMNavigatorStructureObject nso)
        {
            // Entries are appended, so calling this twice duplicates every configuration; Find
            // still returns the first one.
            foreach (XmlElement entry in productTypeCodesDoc.SelectNodes("/Product/Configuration"))
                configurations.Add(new OptionSetConfiguration(entry.GetAttribute("Code"), entry.GetAttribute("LayoutFile")));
        }

        public void Set(string orderCode)
        {
            this.orderCode = orderCode;
        }

        public string Get()
        {
            return orderCode;
        }

        public OrderCodeVersionInfo GetVersion_of_OrderCode(string orderCode)
        {
            // The order code needs at least 17 characters, or Substring throws. When no version
            // matches, List.Find returns null instead of throwing. Without
            // Xml_ReadOrderCode_Versions, versions is null and this throws.
            return versions.Find(version => version.Code == orderCode.Substring(VersionIndex, 1));
        }

        public OptionSetConfiguration GetConfiguration_of_OrderCode(IPCMNavigatorStructureObject nso, string orderCode)
        {
            // Character 17 must be present, so the order code needs all 18 characters. Unlike the
            // version lookup, a missing configuration throws an exception instead of returning
            // null.
            OptionSetConfiguration configuration = configurations.Find(option => option.Code == orderCode.Substring(ConfigurationIndex, 1));
            if (configuration == null)
                throw new ArgumentException("The product data has no application configuration for order code " + orderCode + ".");
            return configuration;
        }
    }

    /// <summary>
    /// An application configuration of the product and its default ACT layout file.
    /// </summary>
    public class OptionSetConfiguration
    {
        public OptionSetConfiguration(string code, string layoutFile)
        {
            Code = code;
            LayoutFile = layoutFile;
        }

        public string Code { get; private set; }
        public string LayoutFile { get; private set; }
    }
}
