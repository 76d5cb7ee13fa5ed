/*
 * Holds the state that the object type's members share, and its lifecycle: the host creates the
 * instance and passes its kernel to Initialize, so kernel stays null until then, and Dispose
 * deletes the temporary folders gathered in l_SclDispTempFolders. Type data cached per GUID is
 * dropped by cds_CDSResyncControlsEvent. The LD tool fields carry state between its worker threads
 * and its progress form.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using DRAVEVIO.PCM.PCMInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.Communication;
using DRAVEVIO.PCM.PCMInterfaces.Tools.CRW;
using ParameterDispatcher.ParameterReader.TypedataFixes;

namespace DRAVEVIO.PCM.ObjectTypes.FI
{
    /// <summary>
    /// The REF620 object type, created by PCM600 and handed its kernel.
    /// </summary>
    public partial class TigerObject
    {
        private IPCMKernel kernel;
        private ResourceManager resourceManager = Tiger.Dyn_TigerObject.ResourceManager;
        private string connpackVersion = Tiger.ObjectType.ProductPropertyDescriptorLoader.DefaultConnPackVersion();

        // Temporary folders of the current transaction and the cached type data per IED
        internal List<string> l_SclDispTempFolders = new List<string>();
        /// <summary>
        /// Keyed by Guid; it starts null and cds_CDSResyncControlsEvent sets it back to null, so
        /// code that reads it has to cope with null.
        /// </summary>
        internal Dictionary<Guid, XmlDocument> ad_type_data_documents;

        // Differential Characteristics Tool (LD tool) state, shared with its worker threads
        private CommunicationHelper commHelp = new CommunicationHelper();
        private List<string> parameterList = new List<string>();
        private PCMParameterDescription[] ppd;
        private bool? status;
        private bool readCheck;
        private IPCMNavigatorStructureObject pstNso;
        private IPCMCommonReadWriteEnabled pst;
        private Thread pstWorkerThread;
        private Thread padsWorkerThread;
        /// <summary>
        /// Volatile, so a write on one thread is seen by reads on another without a lock; this
        /// covers single reads and writes only, not read-then-update steps.
        /// </summary>
        private volatile bool pstReady;
        private volatile bool ldStartReady;
        private volatile bool pBarVisibility = true;
        private volatile int currentProgress;
        private volatile string currentProgressLabelText = "";
        private string saveLocation = "";
        private string ldToolDefaultFileLocation = "";
        /// <summary>
        /// Windows Forms controls may only be changed on the thread that created them, so worker
        /// threads cannot set these directly.
        /// </summary>
        private Form progressForm;
        private ProgressBar pBar;
        private Label lab;

        public string Name
        {
            get { return ProductPropertyDescriptorLoader.Name; }
        }

        public void Initialize(IPCMKernel kernel)
        {
            this.kernel = kernel;
        }

        public void Dispose()
        {
            DeleteSCLDispatcherTempFiles();
        }

        private void DeleteSCLDispatcherTempFiles()
        {
            foreach (string folder in l_SclDispTempFolders)
            {
                // The check skips folders already gone, which Directory.Delete would reject with
                // DirectoryNotFoundException; passing true deletes their files and subfolders too.
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
            }
        }

        private void cds_CDSResyncControlsEvent(object sender, EventArgs e)
        {
            ad_type_data_documents = null;
        }

        #region IPCMParameterDispatcherBrokerWithIedNso Members

        public IParameterTypedataFixesProvider GetParameterTypedataFixesProvider(IPCMNavigatorStructureObject iedNso)
        {
            return new Tiger.ParameterTypedataFixes.ParameterTypedataFixesProvider(iedNso);
        }

        #endregion
    }
}
