using System.Collections.Generic;
using System.IO;
using System.Xml;
using DRAVEVIO.PCM.Data.EnumTypes;
using DRAVEVIO.PCM.PCMInterfaces;

namespace DRAVEVIO.PCM.ObjectTypes.FI.Tiger.ConPackUtilities
{
    /// <summary>
    /// Helpers for the IED's connectivity package: its product data, order code and properties.
    /// </summary>
    public static class ConPackUtilities
    {
        /// <summary>The order number of the first IED that an ACT layout action was run for.</summary>
        public static OrderNumber OrderNumber;

        /// <summary>The folder of the product data, Description beside the installation's Bin folder; the plug-in sits in Bin/&lt;project&gt;/.</summary>
        public static string GetDescriptionFileDirectory(IPCMNavigatorStructureObject nso)
        {
            // The plug-in assembly sits in Bin/<project>, so going up two folders reaches the
            // installation root. For example, C:\Inst\Bin\Proj\x.dll gives C:\Inst\Description.
            string pluginFolder = Path.GetDirectoryName(typeof(ConPackUtilities).Assembly.Location);
            return Path.Combine(Directory.GetParent(pluginFolder).Parent.FullName, "Description");
        }

        internal static XmlDocument LoadProductData(string productType)
        {
            XmlDocument productData = new XmlDocument();
            // The file is "<productType>.xml" in the Description folder. XmlDocument.Load throws
            // if that file is missing or malformed.
            productData.Load(Path.Combine(GetDescriptionFileDirectory(null), productType + ".xml"));
            return productData;
        }

        /// <summary>The version entry of the IED's order code; null when it has no order code or no entry matches.</summary>
        public static OrderCodeVersionInfo GetOrderCodeVersionInfo(IPCMNavigatorStructureObject nso)
        {
            // A null or empty order code returns null before any product type data is loaded.
            string orderCode = GetProperty(nso, "OrderCode", null);
            if (string.IsNullOrEmpty(orderCode))
                return null;

            // A fresh instance is built for each lookup, so the static OrderNumber field is left
            // untouched. The three loading steps run in this order before the version lookup.
            OrderNumber orderNumber = new OrderNumber();
            orderNumber.Init_ProductTypes(nso);
            orderNumber.Xml_LoadProductTypeCodesDoc(nso);
            orderNumber.Xml_ReadOrderCode_Versions();
            return orderNumber.GetVersion_of_OrderCode(orderCode);
        }

        public static string GetExternalIedVersion(IPCMNavigatorStructureObject nso)
        {
            return GetProperty(nso, "IEDVersion", null);
        }

        public static string GetLanguage(IPCMNavigatorStructureObject nso)
        {
            // Defaults to "EN" when the property is absent. The document folder lookup uses this
            // value.
            return GetProperty(nso, "Language", "EN");
        }

        public static string GetStandard(IPCMNavigatorStructureObject nso)
        {
            // Defaults to "IEC" when the property is absent. "IEC" is also the fallback standard
            // folder for documents.
            return GetProperty(nso, "Standard", "IEC");
        }

        /// <summary>All objects of the given type below an object, at any depth.</summary>
        public static List<IPCMNavigatorStructureObject> GetChildNsos(IPCMNavigatorStructureObject nso, DataStructureObjectType type)
        {
            List<IPCMNavigatorStructureObject> childNsos = new List<IPCMNavigatorStructureObject>();
            // The walk is depth-first. A parent is listed before its descendants, and the starting
            // object itself is never included.
            foreach (IPCMNavigatorStructureObject child in nso.Children)
            {
                if (child.Dso.DataStructureObjectType == type)
                    childNsos.Add(child);
                childNsos.AddRange(GetChildNsos(child, type));
            }
            return childNsos;
        }

        public static void SetCRWOngoing(IPCMNavigatorStructureObject nso, bool ongoing)
        {
            nso.Dso.SetPropertyValue("CRWOngoing", ongoing);
        }

        private static string GetProperty(IPCMNavigatorStructureObject nso, string name, string defaultValue)
        {
            // A present property is cast to string. A present null value returns null, not the
            // default, and a non-string value throws InvalidCastException.
            return nso.Dso.HasProperty(name) ? (string)nso.Dso.GetPropertyValue(name) : defaultValue;
        }
    }

    /// <summary>
    /// A version entry of the product data: the order code's version character and what it stands for.
    /// </summary>
    public class OrderCodeVersionInfo
    {
        public string Code;
        public string IED_Version;
        public string ConPack_Version;

        internal static List<OrderCodeVersionInfo> ReadAll(XmlDocument productData)
        {
            List<OrderCodeVersionInfo> versions = new List<OrderCodeVersionInfo>();
            // Entries come back in document order. A missing attribute yields an empty string
            // rather than null.
            foreach (XmlElement entry in productData.SelectNodes("/Product/Version"))
            {
                OrderCodeVersionInfo version = new OrderCodeVersionInfo();
                version.Code = entry.GetAttribute("Code");
                version.IED_Version = entry.GetAttribute("IED_Version");
                version.ConPack_Version = entry.GetAttribute("ConPack_Version");
                versions.Add(version);
            }
            return versions;
        }
    }
}
