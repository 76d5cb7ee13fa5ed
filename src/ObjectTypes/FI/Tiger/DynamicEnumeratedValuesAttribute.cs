/*
 * Attribute holding a delegate that works out a member's allowed string values on demand from the
 * given data structure object, instead of keeping a fixed list.
 */
using System;
using DRAVEVIO.PCM.Data;

namespace DRAVEVIO.PCM.ObjectTypes.FI.Tiger
{
    public class DynamicEnumeratedValuesAttribute : Attribute
    {
        private GetDynamicEnumListContentsDelegate getter;

        public DynamicEnumeratedValuesAttribute(GetDynamicEnumListContentsDelegate getter)
        {
            this.getter = getter;
        }

        public string[] GetValues(IDataStructureObject dso)
        {
            return getter(dso);
        }
    }
}
