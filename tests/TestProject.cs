/*
 * Builds project XML strings, writes each one to its own temp folder, runs Example.Program on it,
 * and returns what the program wrote. Start gives a TigerObject bound to a Kernel for tests that
 * call it directly. Write puts all terminals in bay B, so GetRoot().Children[0].Children holds
 * them in the order they were written.
 */
using System;
using System.IO;
using System.Linq;
using DRAVEVIO.PCM.ObjectTypes.FI;
using DRAVEVIO.PCM.StandIn;
using Xunit;

// The jobs open dialogs that DialogAnswerer answers; two jobs at once would answer each other's.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tiger.Tests
{
    /// <summary>Writes project files of the host stand-in and runs jobs on them through the example.</summary>
    internal static class TestProject
    {
        public static string BaseFolder
        {
            // Two levels above the assembly's folder: for a/b/c/X.dll it gives a, which holds the
            // Documents folders.
            get { return Directory.GetParent(Path.GetDirectoryName(typeof(TigerObject).Assembly.Location)).Parent.FullName; }
        }

        public static string Write(string terminals)
        {
            // A fresh folder for each project, because the actions write files beside project.xml.
            string folder = Path.Combine(Path.GetTempPath(), "tiger-" + Guid.NewGuid());
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "project.xml");
            File.WriteAllText(file, "<Project Caption=\"P\"><Bay Caption=\"B\">" + terminals + "</Bay></Project>");
            return file;
        }

        public static string Ied(string caption, string orderCode, string content = "", string online = "false", string objectType = "REF620")
        {
            // A null order code leaves out the OrderCode property entirely.
            return "<Terminal Caption=\"" + caption + "\" ObjectType=\"" + objectType + "\" Online=\"" + online + "\">" +
                (orderCode == null ? "" : Value("Property", "OrderCode", orderCode)) + content + "</Terminal>";
        }

        public static string Value(string element, string name, object value)
        {
            return "<" + element + " Name=\"" + name + "\" Value=\"" + value + "\" />";
        }

        public static string Run(string project, params string[] args)
        {
            StringWriter output = new StringWriter();
            // The project path is passed as the first argument, ahead of the verb and its
            // arguments.
            Example.Program.Run(output, new[] { project }.Concat(args).ToArray());
            return output.ToString();
        }

        public static TigerObject Start(Kernel kernel)
        {
            TigerObject tiger = new TigerObject();
            tiger.Initialize(kernel);
            return tiger;
        }
    }
}
