/*
 * Loads an XML layout and, for each function block the configuration data server lists for the
 * IED, finds the FunctionBlock element with the same Name and copies its Worksheet, X and Y onto
 * the block. Blocks without an entry keep their current layout, and entries naming no block are
 * ignored.
 */
using System.Xml;
using DRAVEVIO.PCM.PCMInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.CDSInterfaces;

namespace DRAVEVIO.PCM.ObjectTypes.FI.Tiger.ConPackUtilities
{
    /// <summary>
    /// Applies an ACT layout file (worksheet and position of each function block) to the IED's
    /// application configuration in the configuration data server.
    /// </summary>
    public class ACTLayoutReader
    {
        private readonly IPCMNavigatorStructureObject iedNso;

        public ACTLayoutReader(IPCMNavigatorStructureObject iedNso)
        {
            this.iedNso = iedNso;
        }

        public void ReadACTLayout(string fileName)
        {
            IPCMConfigurationDataServer cds = (IPCMConfigurationDataServer)iedNso.Kernel.GetServiceTool("ConfigurationDataServer");
            XmlDocument layout = new XmlDocument();
            layout.Load(fileName);

            foreach (ACTFunctionBlock functionBlock in cds.GetFunctionBlocks(iedNso))
            {
                // If a name appears in several entries, the first entry in document order is used.
                XmlElement entry = (XmlElement)layout.SelectSingleNode("/ACTLayout/FunctionBlock[@Name='" + functionBlock.Name + "']");
                if (entry == null)
                    continue;
                functionBlock.Worksheet = entry.GetAttribute("Worksheet");
                // A missing or non-integer X or Y makes int.Parse throw, and blocks handled before
                // that one keep their new values.
                functionBlock.X = int.Parse(entry.GetAttribute("X"));
                functionBlock.Y = int.Parse(entry.GetAttribute("Y"));
            }
        }
    }
}
