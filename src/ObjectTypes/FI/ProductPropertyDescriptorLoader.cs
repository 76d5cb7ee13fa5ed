namespace DRAVEVIO.PCM.ObjectTypes.FI
{
    /// <summary>
    /// Provides helper functions to access property definitions.
    /// </summary>
    public class ProductPropertyDescriptorLoader
    {

        /// <summary>
        /// Name of the property descriptor.
        /// </summary>
        public const string Name = "REF620";

        /// <summary>
        /// Type of the product.
        /// </summary>
        public const string IedType = "REF620";

        /// <summary>
        /// Gets the descriptor for information objects.
        /// </summary>
        /// <returns>A property descriptor object.</returns>
        public static DRAVEVIO.PCM.ObjectTypes.FI.Tiger.IPropertyDescriptor GetPropertyDescriptor() {
            // The factory is keyed by IedType, not Name. Both constants hold the same value, but
            // only IedType selects the descriptor.
            return DRAVEVIO.PCM.ObjectTypes.FI.Tiger.PropertyDescriptorFactory.GetPropertyDescriptor(IedType);
        }
        /// <summary>
        /// gets the version of the definitions as string.
        /// </summary>
        /// <returns>version of the descriptor. </returns>
        public static string DefaultRevision() {
            // Looks up the descriptor again by IedType and formats its default revision as a
            // string, so a null descriptor from the factory throws here.
            return DRAVEVIO.PCM.ObjectTypes.FI.Tiger.PropertyDescriptorFactory.GetPropertyDescriptor(IedType).GetDefaultRevision().ToString();
        }

    }
}
