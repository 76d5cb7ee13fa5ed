/*
 * Holds the product's hardware and order-code properties for display in a property grid, taking
 * categories and labels from a resource table. Type and revision start from the product descriptor
 * loader when an instance is created, while order code and product type code start empty until
 * callers set them.
 */
using System;
using DRAVEVIO.PCM.ObjectTypes.FI;
using System.ComponentModel;
using System.Reflection;
using System.Resources;
using System.Drawing.Design;


namespace DRAVEVIO.PCM.ObjectTypes.FI.Tiger.ObjectType
{
    public class PropertyHandler
    {
        public PropertyHandler()
        {

        }

        [AttributeUsage(AttributeTargets.Property)]
        internal class LocalizableCategoryAttribute : CategoryAttribute
        {

            public LocalizableCategoryAttribute(string name) : base(name) { }

            /// <summary>
            /// Category names are treated as resource keys and resolved through the shared resource
            /// manager, so the category shown follows the current UI culture.
            /// </summary>
            protected override string GetLocalizedString(string val)
            {
                return ResMngr.GetString(val);
            }
        }

        string tigType = ProductPropertyDescriptorLoader.IedType;
        /// <summary>
        /// This field initializer makes each new instance query the property descriptor factory for
        /// the default revision, so construction depends on that lookup succeeding.
        /// </summary>
        string revisionTig = ProductPropertyDescriptorLoader.DefaultRevision();

        private static readonly ResourceManager ResMngr = new ResourceManager("DRAVEVIO.PCM.ObjectTypes.FI.Tiger.Dyn_TigerObject", Assembly.GetExecutingAssembly());

        string orderCodeTiger = "";
        string productTypeCodeTiger = "";

        /// <summary>
        /// Browsable(false) hides this from the grid, but code can still read and write it.
        /// </summary>
        [GlobalizedProperty("PrLbl_IEDType", Table = "Dyn_TigerObject.resx")]
        [LocalizableCategory("CaLbl_Hardware")]
        [Browsable(false)]
        public string IEDType
        {
            get { return tigType; }
            set { tigType = value; }
        }

        [Browsable(false)]
        [LocalizableCategory("CaLbl_Hardware")]
        [GlobalizedProperty("PrLbl_Revision", Table = "Dyn_TigerObject.resx")]
        public string RevisionTiger
        {
            get { return revisionTig; }
            set { revisionTig = value; }
        }
        [LocalizableCategory("CaLbl_OrderCode")]
        [ReadOnly(true)]
        [GlobalizedProperty("PrLbl_OrderCode", Table = "Dyn_TigerObject.resx")]
        public string OrderCode
        {
            get { return orderCodeTiger; }
            set { orderCodeTiger = value; }
        }

        [GlobalizedProperty("PrLbl_ProductTypeCode", Table = "Dyn_TigerObject.resx")]
        [ReadOnly(true)]
        [LocalizableCategory("CaLbl_OrderCode")]
        [Browsable(false)]
        public string ProductTypeCode
        {
            get { return productTypeCodeTiger; }
            set { productTypeCodeTiger = value; }
        }

        /// <summary>
        /// These are fixed values, not stored per instance and not shown in the grid.
        /// </summary>
        [Browsable(false)]
        public string ConPackRevision
        {
            get
            {
                return "6.1";
            }
        }

        [Browsable(false)]
        public string ConPackBuild
        {
            get
            {
                return string.Empty;
            }
        }

    }
}
