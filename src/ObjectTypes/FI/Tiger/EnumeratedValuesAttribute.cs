/*
 * Attribute that attaches a fixed, prebuilt list of description/value choices to a member and
 * hands that list back unchanged.
 */
using System;

namespace DRAVEVIO.PCM.ObjectTypes.FI.Tiger
{
    public class EnumeratedValuesAttribute : Attribute
    {
        private EnumeratedValueList list;

        public EnumeratedValuesAttribute(EnumeratedValueList list)
        {
            this.list = list;
        }

        public EnumeratedValueList Values
        {
            get { return list; }
        }
    }
}
