// Stand-in for PCM600 (the host): the navigator's structure objects (NSOs). Each IED's NSO also holds
// what the host keeps for it elsewhere: its device (online flag and parameter values), its edited
// parameters (parameter data server) and its ACT function-block layout (configuration data server).
using System;
using System.Collections.Generic;
using DRAVEVIO.PCM.Data;
using DRAVEVIO.PCM.PCMInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.CDSInterfaces;
using DRAVEVIO.PCM.StandIn;

namespace DRAVEVIO.PCM.PCMInterfaces
{
    public interface IPCMNavigatorStructureObject
    {
        IDataStructureObject Dso { get; }
        IPCMKernel Kernel { get; }
        Guid GuidValue { get; }
        IPCMObjectType PCMObjectType { get; }
        string Caption { get; }
        IList<IPCMNavigatorStructureObject> Children { get; }
    }
}

namespace DRAVEVIO.PCM.StandIn
{
    public class NavigatorStructureObject : IPCMNavigatorStructureObject
    {
        public NavigatorStructureObject(IPCMKernel kernel, IDataStructureObject dso, string caption, string objectTypeName)
        {
            Kernel = kernel;
            Dso = dso;
            Caption = caption;
            GuidValue = Guid.NewGuid();
            PCMObjectType = new ObjectTypeName(objectTypeName);
            Children = new List<IPCMNavigatorStructureObject>();
            DeviceValues = new Dictionary<string, object>();
            EditedValues = new Dictionary<string, object>();
            FunctionBlocks = new List<ACTFunctionBlock>();
        }

        public IDataStructureObject Dso { get; private set; }
        public IPCMKernel Kernel { get; private set; }
        public Guid GuidValue { get; private set; }
        public IPCMObjectType PCMObjectType { get; private set; }
        public string Caption { get; private set; }
        public IList<IPCMNavigatorStructureObject> Children { get; private set; }

        /// <summary>Whether the IED's device answers; null when it was never reached.</summary>
        public bool? Online { get; set; }
        /// <summary>Whether a communication session with the IED's device is begun and not yet ended.</summary>
        public bool SessionOpen { get; set; }
        public Dictionary<string, object> DeviceValues { get; private set; }
        public Dictionary<string, object> EditedValues { get; private set; }
        public List<ACTFunctionBlock> FunctionBlocks { get; private set; }
    }

    /// <summary>The object type that an NSO belongs to, known to the navigator by its name.</summary>
    public class ObjectTypeName : IPCMObjectType
    {
        public ObjectTypeName(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public void Initialize(IPCMKernel kernel)
        {
        }
    }
}
