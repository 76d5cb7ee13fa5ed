// Stand-in for PCM600 (the host): communication with the IED's device. The device is the IED's table
// of parameter values in the project file; reading or writing while the IED is offline fails. A session
// is open from BeginSession to EndSession.
using System;
using System.Collections.Generic;
using DRAVEVIO.PCM.StandIn;

namespace DRAVEVIO.PCM.PCMInterfaces.Communication
{
    public enum Function { FC_SE = 5 }

    public class PCMParameterDescription
    {
        public PCMParameterDescription(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }
        public object Value { get; private set; }
    }

    public class CommunicationHelper
    {
        private NavigatorStructureObject session;

        public void BeginSession(IPCMNavigatorStructureObject iedNso)
        {
            session = (NavigatorStructureObject)iedNso;
            session.SessionOpen = true;
        }

        public void EndSession()
        {
            session.SessionOpen = false;
        }

        public bool? IsDeviceOnline(IPCMNavigatorStructureObject iedNso)
        {
            return ((NavigatorStructureObject)iedNso).Online;
        }

        public PCMParameterDescription[] ReadParameter(IPCMNavigatorStructureObject iedNso, List<string> parameterNames, int functionalConstraint)
        {
            Dictionary<string, object> values = Device(iedNso);
            return parameterNames.ConvertAll(name => new PCMParameterDescription(name, values[name])).ToArray();
        }

        public bool WriteParameter(IPCMNavigatorStructureObject iedNso, List<PCMParameterDescription> parameters, int functionalConstraint)
        {
            Dictionary<string, object> values = Device(iedNso);
            foreach (PCMParameterDescription parameter in parameters)
            {
                values[parameter.Name] = parameter.Value;
            }
            return true;
        }

        private static Dictionary<string, object> Device(IPCMNavigatorStructureObject iedNso)
        {
            if (((NavigatorStructureObject)iedNso).Online != true)
            {
                throw new InvalidOperationException("IED " + iedNso.Caption + " is offline.");
            }
            return ((NavigatorStructureObject)iedNso).DeviceValues;
        }
    }
}
