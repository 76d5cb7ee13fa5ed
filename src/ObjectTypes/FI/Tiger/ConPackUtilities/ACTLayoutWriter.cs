/*
 * Builds one ACTLayout root holding one FunctionBlock element per block, in the order the
 * configuration data server returns them, and saves it to fileName. An existing file is replaced.
 * The format is the one ACTLayoutReader reads back.
 */
using System.Xml;
using DRAVEVIO.PCM.PCMInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.CDSInterfaces;

namespace DRAVEVIO.PCM.ObjectTypes.FI.Tiger.ConPackUtilities
{
    /// <summary>
    /// Writes the IED's ACT layout from the configuration data server to a file that ACTLayoutReader reads.
    /// </summary>
    public class ACTLayoutWriter
    {
        private readonly IPCMNavigatorStructureObject iedNso;

        public ACTLayoutWriter(IPCMNavigatorStructureObject iedNso)
        {
            this.iedNso = iedNso;
        }

        public void WriteACTLayout(string fileName)
        {
            IPCMConfigurationDataServer cds = (IPCMConfigurationDataServer)iedNso.Kernel.GetServiceTool("ConfigurationDataServer");
            XmlDocument layout = new XmlDocument();
            XmlElement root = layout.CreateElement("ACTLayout");
            layout.AppendChild(root);

            foreach (ACTFunctionBlock functionBlock in cds.GetFunctionBlocks(iedNso))
            {
                XmlElement entry = layout.CreateElement("FunctionBlock");
                entry.SetAttribute("Name", functionBlock.Name);
                entry.SetAttribute("Worksheet", functionBlock.Worksheet);
                // X = 120 is written as "120", which the reader's int.Parse reads back as the same
                // number.
                entry.SetAttribute("X", functionBlock.X.ToString());
                entry.SetAttribute("Y", functionBlock.Y.ToString());
                root.AppendChild(entry);
            }
            layout.Save(fileName);
        }
    }
}
