/*
 * Provides action hooks for a device object. Two hooks let the user pick an ACT layout file in a
 * file dialog, then load it or save it. The third hook finds an external tool executable under the
 * documents folder and tests whether the device answers a parameter read. If it does not, the hook
 * starts the tool with a default XML file chosen from the order code. If it does, the hook can
 * refresh parameters on a PST worker thread, then builds a tool file on a second worker thread,
 * and finally starts the tool. The worker threads, the progress event handlers and the UI thread's
 * polling loops all share instance fields: progress value, label text, visibility flag, ready
 * flags, saveLocation and pstNso.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Xml.Schema;
using System.Reflection;
using System.Resources;

using DRAVEVIO.PCM.Utility.Context;
using DRAVEVIO.PCM.Utility.Exceptions;
using DRAVEVIO.PCM.Utility.Logging;

using DRAVEVIO.PCM.Utility.Context.Kernel;

using DRAVEVIO.PCM.PCMInterfaces;
using DRAVEVIO.PCM.PCMConfigurationWizard;
using DRAVEVIO.PCM.PCMInterfaces.CMTInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.CDSInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.CRWInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.IEDUMInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.Tools;
using DRAVEVIO.PCM.PCMInterfaces.Communication;
using DRAVEVIO.PCM.PCMInterfaces.Tools.ACTInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.Tools.CRW;
using DRAVEVIO.PCM.PCMInterfaces.Tools.DRInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.Tools.FR;
using DRAVEVIO.PCM.PCMInterfaces.Tools.GDEInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.Tools.GDEInterfaces.GDECapability;
using DRAVEVIO.PCM.PCMInterfaces.Tools.ICMInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.Tools.IEDUM;
using DRAVEVIO.PCM.PCMInterfaces.Tools.LCTInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.Tools.LDCInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.Tools.MonitoringInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.Tools.PST;
using DRAVEVIO.PCM.PCMInterfaces.Tools.SMTInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.Tools.SMTInterfaces.SMTCapability;
using DRAVEVIO.PCM.Tools.ACTInterfaces;
using DRAVEVIO.PCM.Tools.ICMInterfaces;
using DRAVEVIO.PCM.Tools.LCT;

using DRAVEVIO.PCM.ObjectTypes.FI.Tiger.ConPackUtilities;
using DRAVEVIO.PCM.Data.PADS.GOOSEMGMT;
using DRAVEVIO.PCM.Data.PADS.GOOSEMGMT.PSM;
using DRAVEVIO.PCM.PCMInterfaces.Data.CDSInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.Data.ParameterDataServer;
using DRAVEVIO.PCM.PCMInterfaces.Data.SCLDSInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.Tools.GDEInterfaces.GDECapability.GDECapabilityInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.Data.IEDUMInterfaces;
using DRAVEVIO.PCM.Utility.Security;

using System.Threading;
using System.Windows.Forms;
using System.Drawing;

using Visible = DRAVEVIO.FI.ObjectTypes.FI.Tiger.Helpers.Visible;
using Caption = DRAVEVIO.FI.ObjectTypes.FI.Tiger.Helpers.Caption;
using DRAVEVIO.PCM.PCMInterfaces.Connectivity.CDS;
using DRAVEVIO.PCM.PCMInterfaces.Connectivity;

#endregion


using ProgressMessageHandler = DRAVEVIO.PCM.PCMInterfaces.Tools.PST.ProgressMessageHandler;
using DRAVEVIO.PCM.PCMInterfaces.Connectivity.SCL;
using DRAVEVIO.FI.Tiger.ExceptionHandling;
using DRAVEVIO.FI.Tiger.ExceptionHandling.Interfaces;
using DRAVEVIO.FI.Tiger.Navigator.Helpers;
using DRAVEVIO.FI.ObjectTypes.FI.Tiger.ExceptionHandling;
using DRAVEVIO.FI.ObjectTypes.FI.Tiger.ExceptionHandling.ErrorCategories;
using DRAVEVIO.PCM.PCMInterfaces.Data.ICMInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.Data.SMTInterfaces;
using DRAVEVIO.PCM.Data.PADS.COMMMGT.MAPPING.PSM;
using DRAVEVIO.PCM.PCMInterfaces.Connectivity.MemoryHandling;
using DRAVEVIO.PCM.Data.PADS.MEMMGT;

namespace DRAVEVIO.PCM.ObjectTypes.FI
{
    public partial class TigerObject : GlobalizedObject, Tiger.IPropertyDescriptorBroker, IPCMObjectType_v3, IPCMStructureHooks, IPCMParameterDispatcherBrokerWithIedNso, IPCMParameterTypeDataBroker,
      IPCMParameterTypeDataInterfaceVersionBroker, IPCMSignalMonitoringDispatcherBroker, IPCMDRDispatcherBroker, IPCMConfigurationWizardBroker,
      IPCMParameterForCommunicationBroker, IPCMLanguageMappingBroker, IPCMParameterDispatcherInterfaceVersionBroker, IPCMACTDispatcherBroker, IPCMCDSDispatcherBroker,
      IPCMCDSTypeDataBroker, IPCMCommunicationMode_v2, ILCTDispatcherBroker, ICMTBrokers, ISCLDispatcherBroker, ISCLTypeDataBroker, IPCMTransactionDispatcherBroker, 
      IIEDUMDispatcherBroker, IPCMProjectHooks, ICMBroker, IPCMDocumentViewer, IPCMGetLanguageMappedParameterDataBroker, IPCMMenuForCommunicationBroker,
      IPCMLocalization_v3, IPCMSMTCapabilityBroker, IPCMPaDSMemoryHandling, IPCMEventListDispatcherBroker, IPCMGDECapabilityBroker, IPCMCDSMemoryHandling
    {
        #region DR Tool events

        /// <summary>
        /// Load-document action hook. It works out the default ACT layout path for the object's
        /// order code and opens a file dialog there. If the user confirms, it reads the chosen file
        /// with ACTLayoutReader.
        /// </summary>
        [Visible(false)]
        [PluginHook(Category.Action, ActionHooks.LoadDocument)]
        private void act_layout_load_Click(object sender, PCMVerbEventArgs e)
        {
            try
            {
                IPCMConfigurationDataServer cds = (IPCMConfigurationDataServer)e.Nso.Kernel.GetServiceTool("ConfigurationDataServer");

                // Creates the shared OrderNumber lazily, on first use only. The calls run in
                // order: product types, product type code document, order code versions, options,
                // and last the current code from the OrderCode property. Once the instance exists
                // it is reused, and Set is not called again here.
                if (ConPackUtilities.OrderNumber == null)
                {
                    ConPackUtilities.OrderNumber = new OrderNumber();
                    ConPackUtilities.OrderNumber.Init_ProductTypes(e.Nso);
                    ConPackUtilities.OrderNumber.Xml_LoadProductTypeCodesDoc(e.Nso);
                    ConPackUtilities.OrderNumber.Xml_ReadOrderCode_Versions();
                    ConPackUtilities.OrderNumber.InitOptions(e.Nso);
                    ConPackUtilities.OrderNumber.Set(e.Nso.Dso.GetPropertyValue("OrderCode").ToString());
                }
                // The option set configuration is looked up from the order code that the shared
                // OrderNumber currently holds. It supplies the LayoutFile name used in the path
                // below.
                OptionSetConfiguration config = ConPackUtilities.OrderNumber.GetConfiguration_of_OrderCode(e.Nso, ConPackUtilities.OrderNumber.Get());

                //ACT layout file
                string actFileLocation = System.IO.Path.Combine(System.IO.Path.Combine(ConPackUtilities.GetDescriptionFileDirectory(e.Nso), ConPackUtilities.GetOrderCodeVersionInfo(e.Nso).ConPack_Version), config.LayoutFile);

                //Open file dialog
                OpenFileDialog openFile = new OpenFileDialog();
                // The file name is preset only when the default layout file exists. Either way the
                // dialog opens in the folder that should contain it.
                openFile.Title = "Load ACT layout file";
                openFile.InitialDirectory = System.IO.Path.GetDirectoryName(actFileLocation);
                if (File.Exists(actFileLocation))
                    openFile.FileName = actFileLocation;
                else
                    openFile.FilterIndex = 0;

                // The layout is read only when the user confirms. Cancelling leaves the object
                // untouched.
                if (openFile.ShowDialog() == DialogResult.OK)
                {
                    ACTLayoutReader myLoader = new ACTLayoutReader(e.Nso);
                    myLoader.ReadACTLayout(openFile.FileName);
                    myLoader = null;
                }
            }
            catch (Exception ex)
            {
                // Any failure shows its message in a message box instead of leaving the hook. This
                // includes a missing OrderCode property, a failed lookup or a reader error.
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Save-document action hook. It mirrors the load hook: same lazy OrderNumber setup and
        /// same layout path, then ACTLayoutWriter writes to the file the user picks.
        /// </summary>
        [Visible(false)]
        [PluginHook(Category.Action, ActionHooks.SaveDocument)]
        private void act_layout_save_Click(object sender, PCMVerbEventArgs e)
        {
            try
            {
                IPCMConfigurationDataServer cds = (IPCMConfigurationDataServer)e.Nso.Kernel.GetServiceTool("ConfigurationDataServer");

                // This is the same lazy, ordered initialization of the shared OrderNumber as in
                // the load hook, so whichever hook runs first creates it.
                if (ConPackUtilities.OrderNumber == null)
                {
                    ConPackUtilities.OrderNumber = new OrderNumber();
                    ConPackUtilities.OrderNumber.Init_ProductTypes(e.Nso);
                    ConPackUtilities.OrderNumber.Xml_LoadProductTypeCodesDoc(e.Nso);
                    ConPackUtilities.OrderNumber.Xml_ReadOrderCode_Versions();
                    ConPackUtilities.OrderNumber.InitOptions(e.Nso);
                    ConPackUtilities.OrderNumber.Set(e.Nso.Dso.GetPropertyValue("OrderCode").ToString());
                }
                OptionSetConfiguration config = ConPackUtilities.OrderNumber.GetConfiguration_of_OrderCode(e.Nso, ConPackUtilities.OrderNumber.Get());

                //ACT layout file
                string actFileLocation = System.IO.Path.Combine(System.IO.Path.Combine(ConPackUtilities.GetDescriptionFileDirectory(e.Nso), ConPackUtilities.GetOrderCodeVersionInfo(e.Nso).ConPack_Version), config.LayoutFile) + "_saved.xml";

                //Save a file dialog
                SaveFileDialog saveFile = new SaveFileDialog();
                // The suggested name is the default layout path with "_saved.xml" appended to the
                // full name. For example, directory "D", version "V" and layout "L.xml" give
                // D\V\L.xml_saved.xml.
                saveFile.Title = "Save ACT layout file";
                saveFile.InitialDirectory = System.IO.Path.GetDirectoryName(actFileLocation);

                if (File.Exists(actFileLocation))
                    saveFile.FileName = actFileLocation;
                else
                    saveFile.FilterIndex = 0;

                // Nothing is written unless the user confirms a target file.
                if (saveFile.ShowDialog() == DialogResult.OK)
                {
                    ACTLayoutWriter myWriter = new ACTLayoutWriter(e.Nso);
                    myWriter.WriteACTLayout(saveFile.FileName);
                    myWriter = null;
                }
            }
            catch (Exception ex)
            {
                // Write errors and setup errors are both reported through a message box.
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// General action hook that starts the external tool. The order is: locate the executable,
        /// test the device connection, optionally refresh parameters, create or choose the XML
        /// input file, then start the process with that file and the object caption.
        /// </summary>
        [PluginHook(Category.Action, ActionHooks.GeneralAction)]
        private void LDTool_Click(object sender, PCMVerbEventArgs e)
        {
            //Locate tool
            string standardSpecificPath = "";
            // documentsSubDirectory starts as the folder name and is later replaced by the full
            // language and standard path.
            string documentsSubDirectory = "Documents";
            string defaultLanguagePath = "Documents";
            string toolPath = "";

            // The search root is two levels above the folder holding this assembly. For example,
            // an assembly in C:\P\A\B gives C:\P.
            standardSpecificPath = Path.GetDirectoryName(this.GetType().Assembly.Location);
            standardSpecificPath = Directory.GetParent(standardSpecificPath).Parent.FullName;

            // The fallback folder is always Documents\EN\IEC under the root. The preferred folder
            // is Documents\<language>\<standard>, taken from the object.
            defaultLanguagePath = Path.Combine(Path.Combine(Path.Combine(standardSpecificPath, documentsSubDirectory), "EN"), "IEC");
            //Add language specific part
            documentsSubDirectory = Path.Combine(Path.Combine(Path.Combine(standardSpecificPath, documentsSubDirectory), ConPackUtilities.GetLanguage(e.Nso)), ConPackUtilities.GetStandard(e.Nso));

            // When the language or standard folder is missing, the search uses the EN\IEC folder
            // instead.
            if (!Directory.Exists(documentsSubDirectory))
            {
                documentsSubDirectory = defaultLanguagePath;
            }

            // The first file in the folder whose name has the tool prefix and a case-insensitive
            // ".exe" extension is taken, and the search stops there.
            foreach (var filePath in Directory.GetFiles(documentsSubDirectory))
            {
                if (Path.GetFileName(filePath).StartsWith("RED615 Tool") && String.Compare(Path.GetExtension(filePath), ".exe", true) == 0)
                {
                    toolPath = filePath;
                    break;
                }
            }

            // If the preferred folder has no match, the EN\IEC folder is searched too. This loop
            // does not break, so the last matching file in enumeration order wins.
            if (toolPath == "")
            {
                foreach (var filePath in Directory.GetFiles(defaultLanguagePath))
                {
                    if (Path.GetFileName(filePath).StartsWith("RED615 Tool") && String.Compare(Path.GetExtension(filePath), ".exe", true) == 0)
                        toolPath = filePath;
                }
            }

            // If no executable was found, toolPath stays empty and the hook ends without any
            // message.
            if (File.Exists(toolPath))
            {
                //Refresh parameter of PADS
                saveLocation = "";
                
                // A borderless, top-most progress window is built here. It is shown only in the
                // online branch, and it is disposed on every branch that reaches the
                // file-selection step.
                progressForm = new Form();
                progressForm.SuspendLayout();
                progressForm.Height = 80;
                progressForm.Width = 400;
                progressForm.ShowIcon = false;
                progressForm.ShowInTaskbar = false;
                progressForm.MaximizeBox = false;
                progressForm.MinimizeBox = false;
                progressForm.ControlBox = false;
                progressForm.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
                progressForm.Text = resourceManager.GetString("readConf");
                progressForm.TopMost = true;
                progressForm.Padding = new System.Windows.Forms.Padding(10);
                progressForm.StartPosition = FormStartPosition.CenterScreen;

                //Progressbar

                pBar = new ProgressBar();
                // The bar range is 0 to 100, so progress percentages copied into pBar.Value must
                // stay within that range.
                pBar.Visible = true;
                pBar.Minimum = 0;
                pBar.Maximum = 100;
                pBar.Value = 0;
                pBar.Step = 1;
                pBar.Margin = new Padding(10);
                pBar.Dock = DockStyle.Top;

                //Progressbar label

                lab = new Label();
                // The label fills the window width at the bottom and shows the current progress
                // message text.
                lab.Size = new Size(progressForm.Width, 23);
                lab.Dock = DockStyle.Bottom;
                lab.TextAlign = ContentAlignment.MiddleCenter;
                lab.AutoSize = false;

                //Divide controls
                pBar.Margin = new Padding(10);

                // The form keeps references to the bar and label, which are also kept in fields so
                // the polling loops can update them.
                progressForm.Controls.Add(this.pBar);
                progressForm.Controls.Add(this.lab);

                // The object is stored in a field because PSTWorkerStart and PADSWorkerStart take
                // no arguments and read it from there.
                pstNso = e.Nso;
                DialogResult result = DialogResult.No;

                //Check if IED is online
                status = commHelp.IsDeviceOnline(pstNso);
                // A single read of the active setting group parameter counts as the connection
                // test. Success sets readCheck. Any exception ends the session and clears
                // readCheck.
                try
                {
                    //Let's test the communication
                    commHelp.BeginSession(pstNso);

                    //Let's read parameter from IED LD0.FLTMSTA1.ActSG.stVal
                    parameterList.Add("LD0.FLTMSTA1.ActSG.stVal");
                    // Entries added to parameterList above are passed to ReadParameter, and the
                    // result is kept in ppd.
                    ppd = commHelp.ReadParameter(pstNso, parameterList, 2);

                    //End the communication session
                    commHelp.EndSession();
                    readCheck = true;
                }
                catch (Exception)
                {
                    //End the communication session
                    commHelp.EndSession();
                    readCheck = false;
                }

                // This is the offline branch: the online status is false or null, or the test read
                // failed. The user is told, and the tool gets a default file without any refresh.
                if ((status == false || status == null || readCheck == false) )
                {
                    MessageBox.Show(resourceManager.GetString("IEDIsOffline_message"), resourceManager.GetString("IEDIsOffline_caption"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    
                    try
                    {
                        ldStartReady = false;
                        // The file choice depends on two single characters of the order code: the
                        // one at index 17 (the 18th) and the one at index 2 (the 3rd). An order
                        // code shorter than 18 characters throws here and lands in the catch
                        // below.
                        string propertyValue = ((string)e.Nso.Dso.GetPropertyValue("OrderCode")).Substring(17, 1);
                        string propertyValue2 = ((string)e.Nso.Dso.GetPropertyValue("OrderCode")).Substring(2, 1);

                        //if variant "D" and application configuration "A" then Default_1.1.xml needed
                        if (propertyValue2.Equals("D") && propertyValue.Equals("A"))
                        {
                            // Index 2 "D" together with index 17 "A" selects Default_1.1.xml. For
                            // example, index 2 "D" with index 17 "E" fails this test and falls
                            // through to Default_3.0.xml.
                            ldToolDefaultFileLocation = Path.Combine(Path.GetDirectoryName(toolPath), "Default_1.1.xml");
                        }
                        else if (propertyValue.Equals("D") || propertyValue.Equals("E") || propertyValue.Equals("F"))
                        {
                            // Index 17 "D", "E" or "F" selects Default_3.0.xml whatever the
                            // character at index 2 is, unless the first case already matched.
                            ldToolDefaultFileLocation = Path.Combine(Path.GetDirectoryName(toolPath), "Default_3.0.xml");
                        }
                        else
                        {
                            // Any other combination uses Default.xml from the executable's folder.
                            ldToolDefaultFileLocation = Path.Combine(Path.GetDirectoryName(toolPath), "Default.xml");
                        }
                        saveLocation = ldToolDefaultFileLocation;
                        ldStartReady = true;
                        // The path is wrapped in double quotes so that it stays one command-line
                        // argument even if it contains spaces.
                        saveLocation = "\"" + saveLocation + "\"";
                        pBar = null;
                        lab = null;
                        pstNso = null;
                        progressForm.Dispose();
                        
                    }
                    catch (Exception ex)
                    {
                        // On failure the progress objects are released here as well. saveLocation
                        // gets ldToolDefaultFileLocation without quotes.
                        pBar = null;
                        lab = null;
                        pstNso = null;
                        progressForm.Dispose();
                        MessageBox.Show(resourceManager.GetString("ReadFailedDefault_message"), resourceManager.GetString("ReadFailed_caption"), MessageBoxButtons.OK, MessageBoxIcon.Error);

                        new PCMToolMessage("Stating Differential Characteristics Tool failed." + ex.Message, Category.Error);

                        saveLocation = ldToolDefaultFileLocation;
                    }


                    // The tool is started even after a file-selection failure, so it always
                    // receives some file argument.
                    try
                    {
                        
                        //Start the tool
                        Process myProcess = new Process();
                        myProcess.StartInfo.FileName = toolPath;
                        // The arguments are the file path followed by the object caption in
                        // quotes, for example "C:\x\Default.xml" "Device 1".
                        myProcess.StartInfo.Arguments = saveLocation + " \"" + e.Nso.Caption + "\"";
                        myProcess.Start();
                    }
                    catch (System.ComponentModel.Win32Exception ex)
                    {
                        // Only Win32Exception from Process.Start is caught here. That is the
                        // exception raised when the executable cannot be started.
                        MessageBox.Show(resourceManager.GetString("OpenToolFailed_message"), resourceManager.GetString("ReadFailed_caption"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        
                        new PCMToolMessage("Stating Differential Characteristics Tool failed." + ex.Message, Category.Error);
                    }
                }
                else if((status == true || readCheck == true) )
                {
                    //Ask from user if refresh is wanted
                    result = MessageBox.Show(resourceManager.GetString("ReadParameters_message"), resourceManager.GetString("ReadParameters_caption"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                    // The progress window appears only after the user has answered the refresh
                    // question, so the question is not hidden behind the top-most form.
                    progressForm.ResumeLayout();
                    progressForm.Show();

                    //Check if refrsh of PADS is wanted
                    if (result == DialogResult.Yes)
                    {
                        // The PST tool instance is kept in a field for PSTWorkerStart. Its
                        // handlers are attached before the worker starts, so the first progress
                        // events already reach the shared fields.
                        pst = (IPCMCommonReadWriteEnabled)e.Nso.Kernel.GetToolDescriptorInstance("PST");
                        pst.OnProgressMessage += new DRAVEVIO.PCM.PCMInterfaces.Tools.CRW.ProgressMessageHandler(RE_615Object_OnProgressMessage);
                        pst.OnReportMessage += new DRAVEVIO.PCM.PCMInterfaces.Tools.CRW.ReportMessageHandler(RE_615Object_OnReportMessage);
                        pstReady = false;
                        try
                        {
                            // pstReady is cleared before the worker starts, so this loop waits for
                            // PSTWorkerStart to set it. The UI thread copies the shared progress
                            // fields into the form every 500 ms.
                            pstWorkerThread = new Thread(new ThreadStart(PSTWorkerStart));
                            pstWorkerThread.Start();
                            //Show PST status when pst is running
                            while (pstReady == false)
                            {
                                // The worker sets pBarVisibility to false after a failed read, and
                                // the loop then hides the form.
                                if (pBarVisibility == false)
                                    progressForm.Visible = false;
                                pBar.Value = currentProgress;
                                lab.Text = currentProgressLabelText;
                                progressForm.Refresh();
                                Thread.Sleep(500);
                            }
                            // Removing the handlers works with new delegate instances because
                            // delegates compare equal when their target and method are the same.
                            pst.OnProgressMessage -= new DRAVEVIO.PCM.PCMInterfaces.Tools.CRW.ProgressMessageHandler(RE_615Object_OnProgressMessage);
                            pst.OnReportMessage -= new DRAVEVIO.PCM.PCMInterfaces.Tools.CRW.ReportMessageHandler(RE_615Object_OnReportMessage);
                            // By this point the worker has already set pstReady, which is the flag
                            // that ends the loop.
                            pstWorkerThread.Abort();
                            pst = null;
                        }
                        catch (Exception ex)
                        {
                            progressForm.Visible = false;
                            MessageBox.Show(resourceManager.GetString("ReadFailed_message"), resourceManager.GetString("ReadFailed_caption"), MessageBoxButtons.OK, MessageBoxIcon.Error);

                            new PCMToolMessage("Reading parameters failed when opening LD Tool. " + ex.Message, Category.Error);
                        }
                    }
                    // This step runs whether the refresh was declined, succeeded or failed. It
                    // builds the tool input file from the current data.
                    try
                    {
                        ldStartReady = false;
                        // The visibility flag, the bar value and the window's visibility are reset
                        // so that a failed PST read does not hide the progress of this second
                        // step.
                        progressForm.Visible = true;
                        pBarVisibility = true;
                        pBar.Value = 0;
                        // This uses the same order-code character test as the offline branch. The
                        // result only becomes the default file that PADSWorkerStart falls back to.
                        string propertyValue = ((string)e.Nso.Dso.GetPropertyValue("OrderCode")).Substring(17, 1);
                        string propertyValue2 = ((string)e.Nso.Dso.GetPropertyValue("OrderCode")).Substring(2, 1);

                        //if variant "D" and application configuration "A" then Default_1.1.xml needed
                        if (propertyValue2.Equals("D") && propertyValue.Equals("A"))
                        {
                            ldToolDefaultFileLocation = Path.Combine(Path.GetDirectoryName(toolPath), "Default_1.1.xml");
                        }
                        else if (propertyValue.Equals("D") || propertyValue.Equals("E") || propertyValue.Equals("F"))
                        {
                            ldToolDefaultFileLocation = Path.Combine(Path.GetDirectoryName(toolPath), "Default_3.0.xml");
                        }
                        else
                        {
                            ldToolDefaultFileLocation = Path.Combine(Path.GetDirectoryName(toolPath), "Default.xml");
                        }
                        padsWorkerThread = new Thread(new ThreadStart(PADSWorkerStart));

                        // The shared progress fields are cleared before the worker starts, so the
                        // loop does not show values left from the PST step.
                        currentProgress = 0;
                        currentProgressLabelText = "";
                        padsWorkerThread.Start();
                        //Show progress while PADS isn't ready
                        while (ldStartReady == false)
                        {
                            // The loop exits when PADSWorkerStart sets ldStartReady. If the worker
                            // reports failure by clearing pBarVisibility, the loop hides the form.
                            if (pBarVisibility == false)
                                progressForm.Visible = false;
                            pBar.Value = currentProgress;
                            lab.Text = currentProgressLabelText;
                            progressForm.Refresh();
                            Thread.Sleep(500);
                            
                        }
                        padsWorkerThread.Abort();
                        // saveLocation now holds either the created file path or the default file
                        // path, both set by the worker. It is quoted here for the command line.
                        saveLocation = "\"" + saveLocation + "\"";
                        pBar = null;
                        lab = null;
                        pstNso = null;
                        
                        progressForm.Dispose();

                    }
                    catch (Exception ex)
                    {
                        // Failures while preparing or polling release the progress objects, report
                        // the error, and fall back to the default file path without quotes.
                        pBar = null;
                        lab = null;
                        pstNso = null;
                        progressForm.Dispose();
                        MessageBox.Show(resourceManager.GetString("ReadFailedDefault_message"), resourceManager.GetString("ReadFailed_caption"), MessageBoxButtons.OK, MessageBoxIcon.Error);

                        new PCMToolMessage("Stating Differential Characteristics Tool failed." + ex.Message, Category.Error);

                        saveLocation = ldToolDefaultFileLocation;
                    }

                    // The tool starts with whichever file path was settled above.
                    try
                    {
                        //Start the tool
                        Process myProcess = new Process();
                        myProcess.StartInfo.FileName = toolPath;
                        myProcess.StartInfo.Arguments = saveLocation + " \"" + e.Nso.Caption + "\"";
                        myProcess.Start();
                    }
                    catch (System.ComponentModel.Win32Exception ex)
                    {
                        MessageBox.Show(resourceManager.GetString("OpenToolFailed_message"), resourceManager.GetString("ReadFailed_caption"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        
                        new PCMToolMessage("Stating Differential Characteristics Tool failed." + ex.Message, Category.Error);
                    }

                }

            }

        }

        /// <summary>
        /// Worker-thread body for the parameter refresh. pstReady is set after the try/catch, so
        /// the polling loop ends whether the read succeeds or fails.
        /// </summary>
        private void PSTWorkerStart()
        {
            try
            {
                pst.Read(pstNso);
            }
            catch (Exception ex)
            {
                // Clearing pBarVisibility makes the UI thread's loop hide the progress form. The
                // error message box is then shown from this worker thread.
                pBarVisibility = false;
                new PCMToolMessage("Refreshing Parameter Values failed. " + ex.Message, Category.Error);
                MessageBox.Show(resourceManager.GetString("ParameterReadFailedOpen_message"), resourceManager.GetString("ParameterReadFailed_caption"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            pstReady = true;
        }

        /// <summary>
        /// Worker-thread body that creates the tool file from the default file and the stored
        /// object, and puts the resulting path in saveLocation. ldStartReady is set in every
        /// outcome that reaches the end.
        /// </summary>
        private void PADSWorkerStart()
        {
            try
            {
                saveLocation = CreateLDToolFile(ldToolDefaultFileLocation, pstNso);
            }
            catch (Exception ex)
            {
                pBarVisibility = false;
                new PCMToolMessage("Creting LD Tool file failed. " + ex.Message, Category.Error);
                MessageBox.Show(resourceManager.GetString("FileCreationFailedDefault_message"), resourceManager.GetString("FileCreationFailed_caption"), MessageBoxButtons.OK, MessageBoxIcon.Error);

                // On failure the worker sets saveLocation to the default file, so the tool is
                // still started with a usable input.
                saveLocation = ldToolDefaultFileLocation;
            }
            ldStartReady = true;
        }

        /// <summary>
        /// Report events only update the label text field. The polling loop copies that field into
        /// the label on its next pass.
        /// </summary>
        void RE_615Object_OnReportMessage(object sender, string message)
        {
            currentProgressLabelText = message;
            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// Progress events store the percentage and message in the shared fields. The percentage is
        /// later assigned to pBar.Value, which accepts only 0 to 100 as configured.
        /// </summary>
        void RE_615Object_OnProgressMessage(object sender, string message, int percent)
        {
            currentProgress = percent;
            currentProgressLabelText = message;
            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// Writes the value 0 to LD0.LLN0.SGCB.CnfEdit with functional constraint FC_SE through the
        /// given helper and returns the helper's result. Any exception is shown to the user and
        /// turns into false.
        /// </summary>
        private bool SetParameterAccess(CommunicationHelper commHelp, IPCMNavigatorStructureObject iednso)
        {
            try
            {
                PCMParameterDescription pd = new PCMParameterDescription("LD0.LLN0.SGCB.CnfEdit", 0);
                List<PCMParameterDescription> parametersToSend = new List<PCMParameterDescription>();
                parametersToSend.Add(pd);
                bool isSetParameterValidated = commHelp.WriteParameter(iednso, parametersToSend, (int)Function.FC_SE);
                parametersToSend.Clear();
                return isSetParameterValidated;
               
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

        }
        #endregion
    }
}
