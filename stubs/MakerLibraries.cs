// Stand-in for the maker's other libraries that the object type names: the Tiger navigator helper
// attributes and the parameter dispatcher's type-data fixes.
using System;
using DRAVEVIO.PCM.PCMInterfaces;
using ParameterDispatcher.ParameterReader.Metadata.Interfaces;

namespace DRAVEVIO.FI.ObjectTypes.FI.Tiger.Helpers
{
    [AttributeUsage(AttributeTargets.All)]
    public class Visible : Attribute
    {
        public Visible(bool visible)
        {
            Value = visible;
        }

        public bool Value { get; private set; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class Caption : Attribute
    {
        public Caption(string caption)
        {
            Value = caption;
        }

        public string Value { get; private set; }
    }
}

namespace ParameterDispatcher.ParameterReader.Metadata.Interfaces
{
    public interface IParameterMetadata
    {
        string FunctionNsoId { get; }
    }
}

namespace ParameterDispatcher.ParameterReader.Metadata
{
    public class ParameterMetadata : IParameterMetadata
    {
        public string FunctionNsoId { get; set; }
    }
}

namespace ParameterDispatcher.ParameterReader.TypedataFixes
{
    public interface IParameterTypedataFixes
    {
        IParameterMetadata ParameterMetadata { get; }
    }

    public interface IParameterTypedataFixesProvider
    {
        IParameterTypedataFixes GetParameterFixes(IPCMNavigatorStructureObject parameterOwningNso);
    }
}
