/*
 * Builds a Kernel from the project file in the first argument, initializes a TigerObject with it
 * and then runs one verb against it, writing results to a TextWriter so that a caller other than
 * Main can capture them. The IED argument is resolved by caption through Find, which walks the
 * navigator tree depth-first via All. Verbs whose actions open modal dialogs run inside a
 * DialogAnswerer scope, so its watcher thread is already running when the dialog appears and is
 * stopped and joined once the action returns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using DRAVEVIO.PCM.Data.EnumTypes;
using DRAVEVIO.PCM.ObjectTypes.FI;
using DRAVEVIO.PCM.ObjectTypes.FI.Tiger.ObjectType;
using DRAVEVIO.PCM.PCMInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.CDSInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.Tools;
using DRAVEVIO.PCM.StandIn;
using ParameterDispatcher.ParameterReader.TypedataFixes;

namespace Example
{
    /// <summary>
    /// The host's part: what PCM600 does to reach the REF620 object type, and no more. It creates the host
    /// stand-in from a project file, creates TigerObject, hands it the kernel and calls the job named on
    /// its command line. DialogAnswerer answers the dialogs that the job opens.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Each verb listed here has a matching case in Run; any other verb reaches the default
        /// case and prints this text again.
        /// </summary>
        private const string Usage = "usage: Example PROJECT.xml VERB [IED caption] [arg]\n" +
            "  verbs IED               the IED's document verbs\n" +
            "  open                    ProjectOpen (Post phase), then each IED's ConPackRevision and CRW flag\n" +
            "  crw IED                 the IED's CRW transaction dispatcher\n" +
            "  iedum                   the IED update manager's dispatcher and type-data broker\n" +
            "  ldtool IED [Yes|No]     the Differential Characteristics Tool, answering the read question\n" +
            "  load IED [file]         load the IED's ACT layout (from file, else the proposed one)\n" +
            "  save IED FILE           save the IED's ACT layout to FILE\n" +
            "  fixes IED FUNCTION      the parameter type-data fixes of one of the IED's functions\n" +
            "  properties IED          the IED's properties as the property grid shows them";

        /// <summary>
        /// Windows Forms dialogs, such as the file dialogs that load and save open on this thread,
        /// need a single-threaded apartment.
        /// </summary>
        [STAThread]
        public static int Main(string[] args)
        {
            // Without both a project file and a verb there is nothing to run, so usage is printed
            // and the process exits with 2.
            if (args.Length < 2)
            {
                Console.Error.WriteLine(Usage);
                return 2;
            }
            // Main returns 0 even when Run prints usage for an unknown verb; exceptions thrown by
            // Run, such as Find's ArgumentException, are not caught here.
            Run(Console.Out, args);
            return 0;
        }

        /// <summary>
        /// args[0] is the project file, args[1] the verb, args[2] an optional IED caption and
        /// args[3] an optional extra argument whose meaning depends on the verb.
        /// </summary>
        public static void Run(TextWriter output, params string[] args)
        {
            Kernel kernel = new Kernel(args[0]);
            TigerObject tiger = new TigerObject();
            // Initialize runs before any other call on tiger, so every verb below works on an
            // object type that already holds the kernel.
            tiger.Initialize(kernel);
            // When no caption is given, ied stays null and is passed on as null. An unknown
            // caption makes Find throw before any verb runs.
            IPCMNavigatorStructureObject ied = args.Length > 2 ? Find(kernel.GetRoot(), args[2]) : null;
            // A null arg gives each verb its default: ldtool answers "Yes", load keeps the file
            // name the dialog proposes, and fixes makes Find throw unless some object's caption is
            // null.
            string arg = args.Length > 3 ? args[3] : null;

            switch (args[1])
            {
                case "verbs":
                    foreach (PCMDocumentVerb verb in tiger.GetDocumentVerbs(ied))
                        output.WriteLine(verb.Caption + " -> " + verb.Target);
                    break;
                case "open":
                    // The project name is the file name without its extension, so "Station.xml"
                    // gives "Station"; the root's GUID is passed as a string.
                    tiger.ProjectOpen(Environment.MachineName, Path.GetFileNameWithoutExtension(args[0]), kernel.GetRoot().GuidValue.ToString(), HookPhase.Post);
                    foreach (IPCMNavigatorStructureObject nso in All(kernel.GetRoot()))
                    {
                        // Only terminal objects are reported, because those are the ones that
                        // carry the ConPackRevision and CRWOngoing properties read after
                        // ProjectOpen.
                        if (nso.Dso.DataStructureObjectType == DataStructureObjectType.Terminal)
                            output.WriteLine(nso.Caption + ": ConPackRevision=" + nso.Dso.GetPropertyValue("ConPackRevision") + " CRWOngoing=" + nso.Dso.GetPropertyValue("CRWOngoing"));
                    }
                    break;
                case "crw":
                    output.WriteLine(tiger.GetTransactionDispatcher(ied).GetType().FullName);
                    break;
                case "iedum":
                    output.WriteLine(tiger.GetIEDUMDispatcher().GetType().FullName);
                    output.WriteLine(tiger.GetIEDUMTypeDataBroker().GetType().FullName);
                    break;
                case "ldtool":
                    // The answerer is created before RunAction so that it can click through the
                    // read question, and it is disposed only after the action has returned.
                    using (new DialogAnswerer(output, arg ?? "Yes", null))
                        kernel.RunAction(tiger, "LDTool_Click", ied);
                    break;
                case "load":
                case "save":
                    // "OK" is tried first. For save, arg is the target file typed into the dialog;
                    // for load, a null arg leaves the dialog's proposed file in place.
                    using (new DialogAnswerer(output, "OK", arg))
                        kernel.RunAction(tiger, args[1] == "load" ? "act_layout_load_Click" : "act_layout_save_Click", ied);
                    // After either action, the function blocks are listed from the configuration
                    // data server, showing the layout that was just loaded or saved.
                    foreach (ACTFunctionBlock block in ((IPCMConfigurationDataServer)kernel.GetServiceTool("ConfigurationDataServer")).GetFunctionBlocks(ied))
                        output.WriteLine(block.Name + ": " + block.Worksheet + " (" + block.X + ", " + block.Y + ")");
                    break;
                case "fixes":
                    // The function is looked up by caption only within the IED's subtree, so a
                    // function of another IED with the same caption is not found.
                    IParameterTypedataFixes fixes = tiger.GetParameterTypedataFixesProvider(ied).GetParameterFixes(Find(ied, arg));
                    // A null ParameterMetadata is taken to mean that the function has no fixes.
                    output.WriteLine(fixes.ParameterMetadata == null ? "no fixes" : "FunctionNsoId -> " + fixes.ParameterMetadata.FunctionNsoId);
                    break;
                case "properties":
                    // Each property that the IED's data object also has, and that the handler can
                    // set, is copied in first, so that every property prints with the value and
                    // formatting the grid would show.
                    PropertyHandler properties = new PropertyHandler();
                    foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(properties))
                    {
                        PropertyInfo setting = typeof(PropertyHandler).GetProperty(property.Name);
                        if (ied.Dso.HasProperty(property.Name) && setting.CanWrite)
                            setting.SetValue(properties, ied.Dso.GetPropertyValue(property.Name), null);
                        // Properties that are not browsable are still printed, marked "(hidden)".
                        output.WriteLine((property.IsBrowsable ? "" : "(hidden) ") + property.Category + " | " + property.Name + " = " + property.GetValue(properties));
                    }
                    break;
                default:
                    Console.Error.WriteLine(Usage);
                    break;
            }
        }

        /// <summary>
        /// The first match in pre-order wins, so when several objects share a caption, the one
        /// nearest the top of the tree and earliest among its siblings is returned.
        /// </summary>
        private static IPCMNavigatorStructureObject Find(IPCMNavigatorStructureObject root, string caption)
        {
            foreach (IPCMNavigatorStructureObject nso in All(root))
            {
                if (nso.Caption == caption)
                    return nso;
            }
            throw new ArgumentException("The project has no object " + caption);
        }

        /// <summary>
        /// Yields the node itself, then each child's subtree in Children order; nesting iterators
        /// makes the recursion depth equal to the tree depth.
        /// </summary>
        private static IEnumerable<IPCMNavigatorStructureObject> All(IPCMNavigatorStructureObject nso)
        {
            yield return nso;
            foreach (IPCMNavigatorStructureObject child in nso.Children)
            {
                foreach (IPCMNavigatorStructureObject descendant in All(child))
                    yield return descendant;
            }
        }
    }
}
