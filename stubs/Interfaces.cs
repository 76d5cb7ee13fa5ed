// Stand-in for PCM600 (the host): the interfaces that TigerObject declares. Those whose members the host
// calls carry them; the others stay empty, as nothing here calls them.
using System;
using DRAVEVIO.PCM.Data.EnumTypes;
using DRAVEVIO.PCM.PCMInterfaces;
using ParameterDispatcher.ParameterReader.TypedataFixes;

namespace DRAVEVIO.PCM.PCMInterfaces
{
    public interface IPCMObjectType
    {
        string Name { get; }

        /// <summary>Hands the host's kernel to the object type after the host created it.</summary>
        void Initialize(IPCMKernel kernel);
    }

    public interface IPCMObjectType_v2 { }
    public interface IPCMObjectType_v3 { }
    public interface IPCMStructureHooks { }
    public interface IPCMLocalization { }
    public interface IPCMLocalization_v2 { }
    public interface IPCMLocalization_v3 { }

    public enum HookPhase { Pre, Post }

    public interface IPCMProjectHooks
    {
        void ProjectClose(string serverName, string projectName, string projectGuidValue, HookPhase phase);
        void ProjectCopy(string sourceServerName, string sourceProjectName, string sourceProjectGuidValue, string targetServerName, string targetProjectName, string targetProjectGuidValue, HookPhase phase);
        void ProjectCreate(string serverName, string projectName, string projectGuidValue, HookPhase phase);
        void ProjectDelete(string serverName, string projectName, string projectGuidValue, HookPhase phase);
        void ProjectExport(string dataLocation, string serverName, string projectName, string projectGuidValue);
        void ProjectImport(string dataLocation, string serverName, string projectName, string projectGuidValue);
        void ProjectMove(string sourceServerName, string targetServerName, string projectName, string projectGuidValue, HookPhase phase);
        void ProjectOpen(string serverName, string projectName, string projectGuidValue, HookPhase phase);
    }

    public interface IPCMKernel
    {
        object GetServiceTool(string name);
        object GetToolDescriptorInstance(string name);
        IPCMNavigator Navigator { get; }
        string ProductFamilyCode { get; }
        string PCMDataLocation { get; }
    }

    public interface IPCMNavigator
    {
        IPCMNavigatorStructure GetStructure(DataStructureType type);
    }

    public interface IPCMNavigatorStructure
    {
        IPCMNavigatorStructureObject GetRoot();
    }

    public enum ActionHooks { GeneralAction, LoadDocument, SaveDocument }

    /// <summary>Marks a method of an object type as an action that the host offers for its objects.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class PluginHookAttribute : Attribute
    {
        public PluginHookAttribute(DRAVEVIO.PCM.Utility.Logging.Category category, ActionHooks hook)
        {
            Category = category;
            Hook = hook;
        }

        public DRAVEVIO.PCM.Utility.Logging.Category Category { get; private set; }
        public ActionHooks Hook { get; private set; }
    }

    public class PCMVerbEventArgs : EventArgs
    {
        public PCMVerbEventArgs(IPCMNavigatorStructureObject nso)
        {
            Nso = nso;
        }

        public IPCMNavigatorStructureObject Nso { get; private set; }
    }
}

namespace DRAVEVIO.PCM.PCMInterfaces.Tools
{
    public interface IPCMDocumentViewer
    {
        PCMDocumentVerbCollection GetDocumentVerbs(IPCMNavigatorStructureObject nso);
    }

    public class PCMDocumentVerb
    {
        public PCMDocumentVerb(string caption, string target)
        {
            Caption = caption;
            Target = target;
        }

        public string Caption { get; private set; }
        public string Target { get; private set; }
    }

    public class PCMDocumentVerbCollection : System.Collections.Generic.List<PCMDocumentVerb> { }
}

namespace DRAVEVIO.PCM.PCMInterfaces.Tools.CRW
{
    public interface ITransactionDispatcher { }

    public interface IPCMTransactionDispatcherBroker
    {
        ITransactionDispatcher GetTransactionDispatcher(IPCMNavigatorStructureObject nso);
    }
}

namespace DRAVEVIO.PCM.PCMInterfaces.Tools.IEDUM
{
    public interface IIEDUMDispatcher { }
    public interface IIEDUMTypeDataBroker { }

    public interface IIEDUMDispatcherBroker
    {
        IIEDUMDispatcher GetIEDUMDispatcher();
        IIEDUMTypeDataBroker GetIEDUMTypeDataBroker();
    }
}

namespace DRAVEVIO.PCM.PCMInterfaces.Tools.PST
{
    public interface IPCMParameterDispatcherBrokerWithIedNso
    {
        IParameterTypedataFixesProvider GetParameterTypedataFixesProvider(IPCMNavigatorStructureObject iedNso);
    }

    public interface IPCMParameterDispatcherInterfaceVersionBroker { }
    public delegate void ProgressMessageHandler(object sender, string message, int percent);
}

namespace DRAVEVIO.PCM.PCMInterfaces.Data.ParameterDataServer
{
    public interface IPCMParameterTypeDataBroker { }
    public interface IPCMParameterTypeDataInterfaceVersionBroker { }
}

namespace DRAVEVIO.PCM.PCMInterfaces.Tools.MonitoringInterfaces
{
    public interface IPCMSignalMonitoringDispatcherBroker { }
    public interface IPCMEventListDispatcherBroker { }
}

namespace DRAVEVIO.PCM.PCMInterfaces.Tools.DRInterfaces
{
    public interface IPCMDRDispatcherBroker { }
}

namespace DRAVEVIO.PCM.PCMConfigurationWizard
{
    public interface IPCMConfigurationWizardBroker { }
}

namespace DRAVEVIO.PCM.ObjectTypes
{
    public interface IPCMParameterForCommunicationBroker { }
    public interface IPCMLanguageMappingBroker { }
    public interface IPCMGetLanguageMappedParameterDataBroker { }
    public interface IPCMMenuForCommunicationBroker { }
}

namespace DRAVEVIO.PCM.Tools.ACTInterfaces
{
    public interface IPCMACTDispatcherBroker { }
}

namespace DRAVEVIO.PCM.Tools.LCT
{
    public interface ILCTDispatcherBroker { }
}

namespace DRAVEVIO.PCM.Tools.ICMInterfaces
{
    public interface ICMBroker { }
}

namespace DRAVEVIO.PCM.PCMInterfaces.Connectivity
{
    public interface ISCLDispatcherBroker { }
    public interface ISCLTypeDataBroker { }
}

namespace DRAVEVIO.PCM.PCMInterfaces.Connectivity.CDS
{
    public interface IPCMCDSDispatcherBroker { }
    public interface IPCMCDSTypeDataBroker { }
}

namespace DRAVEVIO.PCM.PCMInterfaces.Connectivity.MemoryHandling
{
    public interface IPCMPaDSMemoryHandling { }
    public interface IPCMCDSMemoryHandling { }
}

namespace DRAVEVIO.PCM.PCMInterfaces.Communication
{
    public interface IPCMCommunicationMode_v2 { }
}

namespace DRAVEVIO.PCM.PCMInterfaces.CMTInterfaces
{
    public interface ICMTBrokers { }
}

namespace DRAVEVIO.PCM.PCMInterfaces.Tools.SMTInterfaces.SMTCapability
{
    public interface IPCMSMTCapabilityBroker { }
}

namespace DRAVEVIO.PCM.PCMInterfaces.Tools.GDEInterfaces.GDECapability
{
    public interface IPCMGDECapabilityBroker { }
}
