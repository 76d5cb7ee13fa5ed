/*
 * Fixes the product name used to look up the shared property descriptor, and from it derives the
 * default revision and the ConnPack version for that revision. Each call repeats the factory
 * lookup.
 */
namespace DRAVEVIO.PCM.ObjectTypes.FI.Tiger.ObjectType
{
    public class ProductPropertyDescriptorLoader
    {
        public const string Name = "REF620";
        public const string IedType = "REF620";

        public static bool HasLDTool = false;

        public static IPropertyDescriptor GetPropertyDescriptor()
        {
            return PropertyDescriptorFactory.GetPropertyDescriptor(Name);
        }

        public static string DefaultRevision()
        {
            return PropertyDescriptorFactory.GetPropertyDescriptor(Name).GetDefaultRevision().ToString();
        }

        public static string DefaultConnPackVersion()
        {
            return PropertyDescriptorFactory.GetPropertyDescriptor(Name).GetConnPackVersion(DefaultRevision());
        }
    }
}
