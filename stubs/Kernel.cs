// Stand-in for PCM600 (the host): its kernel, with the plant tree read from a project file, the
// services and tools that the object type asks for, and the host's way of running an object type's
// [PluginHook] actions.
//
// Project file: the root element and every nested element named after a DataStructureObjectType
// (Project, Bay, Terminal, Function) become NSOs, with the attributes Caption, ObjectType and, for an
// IED, Online. Their data: <Property Name Value/> (DSO property), <Device Name Value/> (device value),
// <Edited Name Value/> (edited parameter), <FunctionBlock Name Worksheet X Y/> (ACT layout).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using DRAVEVIO.PCM.Data;
using DRAVEVIO.PCM.Data.EnumTypes;
using DRAVEVIO.PCM.PCMInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.CDSInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.Data.ParameterDataServer;
using DRAVEVIO.PCM.PCMInterfaces.Tools.CRW;

namespace DRAVEVIO.PCM.StandIn
{
    public class Kernel : IPCMKernel, IPCMNavigator, IPCMNavigatorStructure
    {
        private readonly NavigatorStructureObject root;
        private readonly Dictionary<string, object> services = new Dictionary<string, object>();

        public Kernel(string projectFile)
        {
            PCMDataLocation = Path.GetDirectoryName(Path.GetFullPath(projectFile));
            XmlDocument project = new XmlDocument();
            project.Load(projectFile);
            root = ReadObject(project.DocumentElement);
            services["ParameterDataServer"] = new ParameterDataServer();
            services["ConfigurationDataServer"] = new ConfigurationDataServer();
        }

        public IPCMNavigator Navigator { get { return this; } }
        public string ProductFamilyCode { get { return "PCM600"; } }
        public string PCMDataLocation { get; private set; }

        public object GetServiceTool(string name)
        {
            return services[name];
        }

        public object GetToolDescriptorInstance(string name)
        {
            return name == "PST" ? new ParameterSettingTool() : null;
        }

        public IPCMNavigatorStructure GetStructure(DataStructureType type)
        {
            return this;
        }

        public IPCMNavigatorStructureObject GetRoot()
        {
            return root;
        }

        /// <summary>Runs the object type's action with the given name for an object, as the host's menu does.</summary>
        public void RunAction(object objectType, string action, IPCMNavigatorStructureObject nso)
        {
            MethodInfo method = objectType.GetType().GetMethod(action, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null || !method.IsDefined(typeof(PluginHookAttribute), false))
            {
                throw new ArgumentException("No action " + action + " in " + objectType.GetType().Name);
            }
            method.Invoke(objectType, new object[] { this, new PCMVerbEventArgs(nso) });
        }

        private NavigatorStructureObject ReadObject(XmlElement element)
        {
            DataStructureObjectType type = (DataStructureObjectType)Enum.Parse(typeof(DataStructureObjectType), element.Name);
            NavigatorStructureObject nso = new NavigatorStructureObject(this, new DataStructureObject(type),
                element.GetAttribute("Caption"), element.GetAttribute("ObjectType"));
            if (element.HasAttribute("Online"))
            {
                nso.Online = bool.Parse(element.GetAttribute("Online"));
            }
            foreach (XmlNode node in element.ChildNodes)
            {
                XmlElement child = node as XmlElement;
                if (child == null)
                {
                    continue;
                }
                string name = child.GetAttribute("Name");
                switch (child.Name)
                {
                    case "Property":
                        nso.Dso.SetPropertyValue(name, child.GetAttribute("Value"));
                        break;
                    case "Device":
                        nso.DeviceValues[name] = child.GetAttribute("Value");
                        break;
                    case "Edited":
                        nso.EditedValues[name] = child.GetAttribute("Value");
                        break;
                    case "FunctionBlock":
                        nso.FunctionBlocks.Add(new ACTFunctionBlock(name, child.GetAttribute("Worksheet"),
                            int.Parse(child.GetAttribute("X")), int.Parse(child.GetAttribute("Y"))));
                        break;
                    default:
                        nso.Children.Add(ReadObject(child));
                        break;
                }
            }
            return nso;
        }
    }
}
