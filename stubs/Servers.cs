// Stand-in for PCM600 (the host): its parameter data server (edited parameters per IED), its
// configuration data server (ACT function-block layout per IED, controls resync event) and its
// parameter setting tool "PST" (reads the device's values into the parameter data server).
using System;
using System.Collections.Generic;
using DRAVEVIO.PCM.PCMInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.CDSInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.Communication;
using DRAVEVIO.PCM.PCMInterfaces.Data.ParameterDataServer;
using DRAVEVIO.PCM.PCMInterfaces.Tools.CRW;
using DRAVEVIO.PCM.StandIn;

namespace DRAVEVIO.PCM.PCMInterfaces.Data.ParameterDataServer
{
    public interface IEditedParameter
    {
        object GetValue();
    }

    public interface IParameterDataServer
    {
        /// <summary>The IED's edited value of a parameter, or null when the IED has none.</summary>
        IEditedParameter GetEditedParameter(IPCMNavigatorStructureObject iedNso, string parameterName, bool includeUncommitted);
    }
}

namespace DRAVEVIO.PCM.PCMInterfaces.CDSInterfaces
{
    public delegate void CDSResyncControlsEventHandler(object sender, EventArgs e);

    /// <summary>A function block of an IED's application configuration, placed on an ACT worksheet.</summary>
    public class ACTFunctionBlock
    {
        public ACTFunctionBlock(string name, string worksheet, int x, int y)
        {
            Name = name;
            Worksheet = worksheet;
            X = x;
            Y = y;
        }

        public string Name { get; private set; }
        public string Worksheet { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
    }

    public interface IPCMConfigurationDataServer
    {
        event CDSResyncControlsEventHandler CDSResyncControlsEvent;
        IList<ACTFunctionBlock> GetFunctionBlocks(IPCMNavigatorStructureObject iedNso);
    }
}

namespace DRAVEVIO.PCM.PCMInterfaces.Tools.CRW
{
    public delegate void ProgressMessageHandler(object sender, string message, int percent);
    public delegate void ReportMessageHandler(object sender, string message);

    public interface IPCMCommonReadWriteEnabled
    {
        event ProgressMessageHandler OnProgressMessage;
        event ReportMessageHandler OnReportMessage;
        void Read(IPCMNavigatorStructureObject iedNso);
    }
}

namespace DRAVEVIO.PCM.StandIn
{
    public class ParameterDataServer : IParameterDataServer
    {
        public IEditedParameter GetEditedParameter(IPCMNavigatorStructureObject iedNso, string parameterName, bool includeUncommitted)
        {
            object value;
            return ((NavigatorStructureObject)iedNso).EditedValues.TryGetValue(parameterName, out value) ? new EditedParameter(value) : null;
        }

        private class EditedParameter : IEditedParameter
        {
            private readonly object value;

            public EditedParameter(object value)
            {
                this.value = value;
            }

            public object GetValue()
            {
                return value;
            }
        }
    }

    public class ConfigurationDataServer : IPCMConfigurationDataServer
    {
        public event CDSResyncControlsEventHandler CDSResyncControlsEvent;

        public IList<ACTFunctionBlock> GetFunctionBlocks(IPCMNavigatorStructureObject iedNso)
        {
            return ((NavigatorStructureObject)iedNso).FunctionBlocks;
        }

        /// <summary>Tells the listeners that the controls must be resynchronized with the CDS.</summary>
        public void ResyncControls()
        {
            if (CDSResyncControlsEvent != null)
            {
                CDSResyncControlsEvent(this, EventArgs.Empty);
            }
        }
    }

    public class ParameterSettingTool : IPCMCommonReadWriteEnabled
    {
        public event ProgressMessageHandler OnProgressMessage;
        public event ReportMessageHandler OnReportMessage;

        public void Read(IPCMNavigatorStructureObject iedNso)
        {
            NavigatorStructureObject ied = (NavigatorStructureObject)iedNso;
            CommunicationHelper device = new CommunicationHelper();
            device.BeginSession(iedNso);
            PCMParameterDescription[] values = device.ReadParameter(iedNso, new List<string>(ied.DeviceValues.Keys), 0);
            device.EndSession();
            for (int i = 0; i < values.Length; i++)
            {
                ied.EditedValues[values[i].Name] = values[i].Value;
                if (OnProgressMessage != null)
                {
                    OnProgressMessage(this, "Reading " + values[i].Name, (i + 1) * 100 / values.Length);
                }
            }
            if (OnReportMessage != null)
            {
                OnReportMessage(this, values.Length + " parameters read from " + iedNso.Caption);
            }
        }
    }
}
