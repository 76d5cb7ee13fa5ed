// Stand-in for PCM600 (the host): its output window (PCMToolMessage writes to standard error) and the
// host SDK's globalized object and property attribute.
using System;

namespace DRAVEVIO.PCM.Utility.Logging
{
    public enum Category { Action, Error, Warning, WarningLevel5 }

    public class PCMDebugger { }
}

namespace DRAVEVIO.PCM.Utility.Exceptions
{
    public class PCMToolMessage
    {
        public PCMToolMessage(string text, DRAVEVIO.PCM.Utility.Logging.Category category)
        {
            Console.Error.WriteLine(category + ": " + text);
        }
    }
}

namespace DRAVEVIO.PCM.ObjectTypes
{
    public class GlobalizedObject { }

    /// <summary>Names the resource that holds a property's display name.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class GlobalizedPropertyAttribute : Attribute
    {
        public GlobalizedPropertyAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
        public string Table { get; set; }
    }
}
