// Stand-in for PCM600 (the host): the data structure objects (DSOs) behind the navigator's objects,
// each a property bag of its DataStructureObjectType.
using System.Collections.Generic;
using DRAVEVIO.PCM.Data.EnumTypes;

namespace DRAVEVIO.PCM.Data.EnumTypes
{
    public enum DataStructureType { Type }

    public enum DataStructureObjectType { Project, Bay, Terminal, Function }
}

namespace DRAVEVIO.PCM.Data
{
    public interface IDataStructureObject
    {
        DataStructureObjectType DataStructureObjectType { get; }
        object GetPropertyValue(string name);
        bool HasProperty(string name);
        void SetPropertyValue(string name, object value);
    }

    public class DataStructureObject : IDataStructureObject
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public DataStructureObject(DataStructureObjectType type)
        {
            DataStructureObjectType = type;
        }

        public DataStructureObjectType DataStructureObjectType { get; private set; }

        public object GetPropertyValue(string name)
        {
            object value;
            properties.TryGetValue(name, out value);
            return value;
        }

        public bool HasProperty(string name)
        {
            return properties.ContainsKey(name);
        }

        public void SetPropertyValue(string name, object value)
        {
            properties[name] = value;
        }
    }
}
