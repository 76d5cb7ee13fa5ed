/*
 * Supplies the transaction and IED-update dispatcher objects, resets per-terminal state once a
 * project has opened, and builds the list of documents and helper tools shown for a navigator
 * node. A transaction dispatcher request first clears the leftovers of the previous SCL dispatcher
 * run and the cached type-data document for the node, then returns a fresh dispatcher. After a
 * project opens, the CDS resync handler is subscribed and every terminal of this object type has
 * its CRW flag cleared and its ConPackRevision stamped. Document lookup searches a language- and
 * standard-specific folder two levels above the assembly and falls back to English IEC copies. It
 * also finds two executables whose launch strings carry extra arguments taken from the technical
 * manual path or the device order code.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Resources;
using System.Reflection;
using DRAVEVIO.PCM.PCMInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.Tools;
using DRAVEVIO.PCM.PCMInterfaces.Data.CDSInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.Data.SCLDSInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.Tools.CRW;
using DRAVEVIO.PCM.PCMInterfaces.Tools.IEDUM;
using DRAVEVIO.PCM.PCMInterfaces.Data.ParameterDataServer;
using DRAVEVIO.PCM.PCMInterfaces.Tools.PST;
using DRAVEVIO.PCM.PCMInterfaces.Tools.MonitoringInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.Tools.DRInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.Tools.SMTInterfaces.SMTCapability;
using DRAVEVIO.PCM.PCMInterfaces.Tools.GDEInterfaces.GDECapability;
using DRAVEVIO.PCM.PCMConfigurationWizard;
using DRAVEVIO.PCM.ObjectTypes;
using DRAVEVIO.PCM.Tools.ACTInterfaces;
using DRAVEVIO.PCM.Tools.LCT;
using DRAVEVIO.PCM.PCMInterfaces.CMTInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.Connectivity;
using DRAVEVIO.PCM.PCMInterfaces.Connectivity.CDS;
using DRAVEVIO.PCM.PCMInterfaces.Communication;
using DRAVEVIO.PCM.Tools.ICMInterfaces;
using DRAVEVIO.PCM.Utility.Exceptions;
using DRAVEVIO.PCM.PCMInterfaces.Tools.SMTInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.Connectivity.MemoryHandling;
using DRAVEVIO.PCM.Utility.Logging;
using DRAVEVIO.PCM.ObjectTypes.FI.Tiger;

namespace DRAVEVIO.PCM.ObjectTypes.FI
{
    public partial class TigerObject : GlobalizedObject, IPCMObjectType_v3, Tiger.IPropertyDescriptorBroker, IPCMParameterDispatcherBrokerWithIedNso, IPCMParameterTypeDataBroker, IPCMParameterTypeDataInterfaceVersionBroker, IPCMSignalMonitoringDispatcherBroker, IPCMDRDispatcherBroker, IPCMConfigurationWizardBroker, IPCMParameterForCommunicationBroker, IPCMLanguageMappingBroker, IPCMParameterDispatcherInterfaceVersionBroker, DRAVEVIO.PCM.Tools.ACTInterfaces.IPCMACTDispatcherBroker, IPCMCDSDispatcherBroker, IPCMCDSTypeDataBroker, IPCMCommunicationMode_v2, DRAVEVIO.PCM.Tools.LCT.ILCTDispatcherBroker, ICMTBrokers, ISCLDispatcherBroker, ISCLTypeDataBroker, IPCMTransactionDispatcherBroker, IIEDUMDispatcherBroker, IPCMProjectHooks, DRAVEVIO.PCM.Tools.ICMInterfaces.ICMBroker, IPCMDocumentViewer, IPCMGetLanguageMappedParameterDataBroker, IPCMMenuForCommunicationBroker, IPCMLocalization_v3, DRAVEVIO.PCM.PCMInterfaces.Tools.SMTInterfaces.SMTCapability.IPCMSMTCapabilityBroker, IPCMPaDSMemoryHandling, IPCMEventListDispatcherBroker, IPCMGDECapabilityBroker, IPCMCDSMemoryHandling
    {
        #region IPCMTransactionDispatcherBroker Members

        /// <summary>
        /// Starts a new transaction by deleting the previous SCL dispatcher temp files, replacing
        /// the temp-folder list with an empty one, and blanking this node's cached type-data
        /// document. The delete call runs before the list is replaced, so the new transaction
        /// starts with an empty list. A new dispatcher is returned on every call.
        /// </summary>
        public ITransactionDispatcher GetTransactionDispatcher(IPCMNavigatorStructureObject nso)
        {
            // C470 delete temporarily created files / folders
            DeleteSCLDispatcherTempFiles();

            // create a new list to start a new transaction
            l_SclDispTempFolders = new List<string>();

            // When the cache is null, the short-circuit skips the check and nso is not read. Only
            // an existing key is touched, and its value is set to null rather than removed, so the
            // key stays in the dictionary and no new entry is ever added.
            if (ad_type_data_documents != null && ad_type_data_documents.ContainsKey(nso.GuidValue))
                ad_type_data_documents[nso.GuidValue] = null;

            // A new instance is created on every call, so no dispatcher state carries over from an
            // earlier transaction.
            return new DRAVEVIO.PCM.ObjectTypes.FI.Tiger.CRW.TransactionDispatcher();
        }

        #endregion

        #region IIEDUMDispatcherBroker Members

        /// <summary>
        /// Returns a new dispatcher on each call, with no state shared between callers.
        /// </summary>
        public DRAVEVIO.PCM.PCMInterfaces.Tools.IEDUM.IIEDUMDispatcher GetIEDUMDispatcher()
        {
            // The object is created without arguments, so it receives nothing from this class.
            return new DRAVEVIO.PCM.ObjectTypes.FI.Tiger.IEDUM.IEDUMDispatcher();
        }

        #endregion

        #region IIEDUMTypeDataBroker Members

        /// <summary>
        /// Like the dispatcher above, a new type-data broker is built for each request.
        /// </summary>
        public DRAVEVIO.PCM.PCMInterfaces.Tools.IEDUM.IIEDUMTypeDataBroker GetIEDUMTypeDataBroker()
        {
            return new DRAVEVIO.PCM.ObjectTypes.FI.Tiger.IEDUM.IEDUMTypeDataBroker();
        }

        #endregion

        #region IPCMProjectHooks Members

        /// <summary>
        /// The close, copy, create, delete, export, import and move hooks have empty bodies, so
        /// they do nothing in any phase.
        /// </summary>
        public void ProjectClose(string serverName, string projectName, string projectGuidValue, HookPhase phase)
        {
        }

        public void ProjectCopy(string sourceServerName, string sourceProjectName, string sourceProjectGuidValue, string targetServerName, string targetProjectName, string targetProjectGuidValue, HookPhase phase)
        {
        }

        public void ProjectCreate(string serverName, string projectName, string projectGuidValue, HookPhase phase)
        {
        }

        public void ProjectDelete(string serverName, string projectName, string projectGuidValue, HookPhase phase)
        {
        }

        public void ProjectExport(string dataLocation, string serverName, string projectName, string projectGuidValue)
        {
        }

        public void ProjectImport(string dataLocation, string serverName, string projectName, string projectGuidValue)
        {
        }

        public void ProjectMove(string sourceServerName, string targetServerName, string projectName, string projectGuidValue, HookPhase phase)
        {
        }

        /// <summary>
        /// Only the Post phase does any work, once the project is open and its navigator structure
        /// can be read. Every other phase returns at once.
        /// </summary>
        public void ProjectOpen(string serverName, string projectName, string projectGuidValue, HookPhase phase)
        {
            if (phase == HookPhase.Post)
            {
                // rootNso is assigned from the Type structure below. The empty list created here
                // is replaced by the utility's result.
                DRAVEVIO.PCM.PCMInterfaces.IPCMNavigatorStructureObject rootNso = null;
                List<DRAVEVIO.PCM.PCMInterfaces.IPCMNavigatorStructureObject> nsoIEDs = new List<DRAVEVIO.PCM.PCMInterfaces.IPCMNavigatorStructureObject>();

                // The service is looked up by its string name and cast. A service object of a
                // different type makes the cast throw InvalidCastException.
                DRAVEVIO.PCM.PCMInterfaces.CDSInterfaces.IPCMConfigurationDataServer CDSDispatcher = (DRAVEVIO.PCM.PCMInterfaces.CDSInterfaces.IPCMConfigurationDataServer)kernel.GetServiceTool("ConfigurationDataServer");
                // Removing before adding keeps exactly one subscription even when several projects
                // are opened in one session. Removing a handler that is not subscribed does
                // nothing for a standard event.
                CDSDispatcher.CDSResyncControlsEvent -= new DRAVEVIO.PCM.PCMInterfaces.CDSInterfaces.CDSResyncControlsEventHandler(cds_CDSResyncControlsEvent);
                CDSDispatcher.CDSResyncControlsEvent += new DRAVEVIO.PCM.PCMInterfaces.CDSInterfaces.CDSResyncControlsEventHandler(cds_CDSResyncControlsEvent);

                #region Reset CRW => Stuck if shut down
                // Starts from the root of the Type structure and collects all descendants of kind
                // Terminal.
                rootNso = kernel.Navigator.GetStructure(DRAVEVIO.PCM.Data.EnumTypes.DataStructureType.Type).GetRoot();
                nsoIEDs = Tiger.ConPackUtilities.ConPackUtilities.GetChildNsos(rootNso, DRAVEVIO.PCM.Data.EnumTypes.DataStructureObjectType.Terminal);
                foreach (DRAVEVIO.PCM.PCMInterfaces.IPCMNavigatorStructureObject nsoIED in nsoIEDs)
                {
                    // Other object types share the same structure, so only terminals whose object
                    // type name equals this object's Name are reset.
                    if (nsoIED.PCMObjectType.Name == Name)
                    {
                        // Clears the CRW-ongoing flag, so a flag left set when the tool was shut
                        // down during a CRW run does not block the terminal in the new session.
                        Tiger.ConPackUtilities.ConPackUtilities.SetCRWOngoing(nsoIED, false);

                        // The revision is written only where the object already has the property,
                        // so no new property is added to older terminals.
                        if (nsoIED.Dso.HasProperty ("ConPackRevision"))
                        {
                            nsoIED.Dso.SetPropertyValue ("ConPackRevision", connpackVersion);
                        }
                    }
                }
                #endregion
            }
        }

        #endregion

        #region IPCMDocumentViewer Members

        /// <summary>
        /// Builds the verb list in fixed order: up to twelve documents, then the auto-reclosing
        /// helper, then the label printing tool. Each entry is added only when its file exists.
        /// Labels come from resourceManager, and the returned collection can be empty but is never
        /// null.
        /// </summary>
        public PCMDocumentVerbCollection GetDocumentVerbs(IPCMNavigatorStructureObject nso)
        {
            PCMDocumentVerbCollection documentVerbs = new PCMDocumentVerbCollection();
            string baseFolder = "";
            string path = @"Documents";
            string pathEn = @"Documents";
            string manual = "";
            string helper = "";
            string technicalManual = "";
            string iec61850EngineeringGuide = "";
            string modbusPointList = "";
            string iec103PointList = "";
            string dnpPointList = "";
            // Appended after the quoted technical manual path when the helper's launch string is
            // built below.
            string pdfArgs = "154";

            // Moves two levels up from the assembly's own folder. For example, an assembly at
            // X\A\B\obj.dll gives X\A\B, then X\A, then X, so documents are looked up under
            // X\Documents.
            baseFolder = Path.GetDirectoryName(this.GetType().Assembly.Location);
            baseFolder = Directory.GetParent(baseFolder).Parent.FullName;

            // Fixed English IEC folder that every missing localized file falls back to.
            pathEn = Path.Combine(Path.Combine(Path.Combine(baseFolder, path), "EN"), "IEC");
            // Preferred folder, built from the node's language and standard, e.g.
            // X\Documents\<language>\<standard>.
            path = Path.Combine(Path.Combine(Path.Combine(baseFolder, path), Tiger.ConPackUtilities.ConPackUtilities.GetLanguage(nso)), Tiger.ConPackUtilities.ConPackUtilities.GetStandard(nso));

            // Fallback order is language plus standard, then language plus IEC, then English IEC.
            // The last choice is used without checking that it exists.
            if (!Directory.Exists(path))
            {
                path = Path.Combine(Path.Combine(Path.Combine(baseFolder, "Documents"), Tiger.ConPackUtilities.ConPackUtilities.GetLanguage(nso)), "IEC");
                if (!Directory.Exists(path))
                    path = pathEn;
            }

            try
            {
                // Looks for the two executables in the chosen folder. The name prefix is matched
                // case-sensitively and the extension without regard to case. If several files
                // match, the last one enumerated wins.
                string[] pathFiles = Directory.GetFiles(path);
                foreach (string pathFile in pathFiles)
                {
                    if (Path.GetFileName(pathFile).StartsWith("AutoReclosingHelp") && string.Compare(Path.GetExtension(pathFile), ".exe", StringComparison.InvariantCultureIgnoreCase) == 0)
                        helper = pathFile;
                    if (Path.GetFileName(pathFile).StartsWith("LabelPrint") && string.Compare(Path.GetExtension(pathFile), ".exe", StringComparison.InvariantCultureIgnoreCase) == 0)
                        manual = pathFile;
                }
                // Each tool falls back to the English folder on its own, so one may come from the
                // localized folder and the other from English.
                if (helper == "")
                {
                    pathFiles = Directory.GetFiles(pathEn);
                    foreach (string pathFile in pathFiles)
                    {
                        if (Path.GetFileName(pathFile).StartsWith("AutoReclosingHelp") && string.Compare(Path.GetExtension(pathFile), ".exe", StringComparison.InvariantCultureIgnoreCase) == 0)
                            helper = pathFile;
                    }
                }
                if (manual == "")
                {
                    pathFiles = Directory.GetFiles(pathEn);
                    foreach (string pathFile in pathFiles)
                    {
                        if (Path.GetFileName(pathFile).StartsWith("LabelPrint") && string.Compare(Path.GetExtension(pathFile), ".exe", StringComparison.InvariantCultureIgnoreCase) == 0)
                            manual = pathFile;
                    }
                }
            }
            catch (Exception ex)
            {
                // A missing or unreadable folder only logs a warning. helper and manual then keep
                // whatever was found so far, and a tool not found gets no entry because its
                // File.Exists check below fails.
                new DRAVEVIO.PCM.Utility.Exceptions.PCMToolMessage("Getting AR Helper path failed. " + ex.Message, DRAVEVIO.PCM.Utility.Logging.Category.WarningLevel5);
            }

            try
            {
                // Every document uses the same rule: the copy in the chosen folder is used first,
                // then the English one, and nothing is added when neither exists. The first check
                // that finds a file wins, so an entry is added at most once.
                if (File.Exists(Path.Combine(path, "REF620 Product Guide.pdf")))
                    documentVerbs.Add(new PCMDocumentVerb(resourceManager.GetString("productGuide"), Path.Combine(path, "REF620 Product Guide.pdf")));
                else if (File.Exists(Path.Combine(pathEn, "REF620 Product Guide.pdf")))
                    documentVerbs.Add(new PCMDocumentVerb(resourceManager.GetString("productGuide"), Path.Combine(pathEn, "REF620 Product Guide.pdf")));

                if (File.Exists(Path.Combine(path, "620 Series Installation Manual.pdf")))
                    documentVerbs.Add(new PCMDocumentVerb(resourceManager.GetString("installationManual"), Path.Combine(path, "620 Series Installation Manual.pdf")));
                else if (File.Exists(Path.Combine(pathEn, "620 Series Installation Manual.pdf")))
                    documentVerbs.Add(new PCMDocumentVerb(resourceManager.GetString("installationManual"), Path.Combine(pathEn, "620 Series Installation Manual.pdf")));

                if (File.Exists(Path.Combine(path, "620 Series Operation Manual.pdf")))
                    documentVerbs.Add(new PCMDocumentVerb(resourceManager.GetString("operationManual"), Path.Combine(path, "620 Series Operation Manual.pdf")));
                else if (File.Exists(Path.Combine(pathEn, "620 Series Operation Manual.pdf")))
                    documentVerbs.Add(new PCMDocumentVerb(resourceManager.GetString("operationManual"), Path.Combine(pathEn, "620 Series Operation Manual.pdf")));

                if (File.Exists(Path.Combine(path, "REF620 Application Manual.pdf")))
                    documentVerbs.Add(new PCMDocumentVerb(resourceManager.GetString("applicationManual"), Path.Combine(path, "REF620 Application Manual.pdf")));
                else if (File.Exists(Path.Combine(pathEn, "REF620 Application Manual.pdf")))
                    documentVerbs.Add(new PCMDocumentVerb(resourceManager.GetString("applicationManual"), Path.Combine(pathEn, "REF620 Application Manual.pdf")));

                // The chosen path is kept in technicalManual because the helper's launch string
                // below uses it. When neither copy exists it stays empty and the helper starts
                // with no argument.
                if (File.Exists(Path.Combine(path, "620 Series Technical Manual.pdf")))
                {
                    technicalManual = Path.Combine(path, "620 Series Technical Manual.pdf");
                    documentVerbs.Add(new PCMDocumentVerb(resourceManager.GetString("technicalManual"), technicalManual));
                }
                else if (File.Exists(Path.Combine(pathEn, "620 Series Technical Manual.pdf")))
                {
                    technicalManual = Path.Combine(pathEn, "620 Series Technical Manual.pdf");
                    documentVerbs.Add(new PCMDocumentVerb(resourceManager.GetString("technicalManual"), technicalManual));
                }

                // The engineering manual is shown with the iecEngineeringManual label, a separate
                // entry from the 61850 engineering guide checked next.
                if (File.Exists(Path.Combine(path, "620 Series Engineering Manual.pdf")))
                    documentVerbs.Add(new PCMDocumentVerb(resourceManager.GetString("iecEngineeringManual"), Path.Combine(path, "620 Series Engineering Manual.pdf")));
                else if (File.Exists(Path.Combine(pathEn, "620 Series Engineering Manual.pdf")))
                    documentVerbs.Add(new PCMDocumentVerb(resourceManager.GetString("iecEngineeringManual"), Path.Combine(pathEn, "620 Series Engineering Manual.pdf")));

                if (File.Exists(Path.Combine(path, "620 Series IEC 61850 Engineering Guide.pdf")))
                {
                    iec61850EngineeringGuide = Path.Combine(path, "620 Series IEC 61850 Engineering Guide.pdf");
                    documentVerbs.Add(new PCMDocumentVerb(resourceManager.GetString("iec61850EngineeringGuide"), iec61850EngineeringGuide));
                }
                else if (File.Exists(Path.Combine(pathEn, "620 Series IEC 61850 Engineering Guide.pdf")))
                {
                    iec61850EngineeringGuide = Path.Combine(pathEn, "620 Series IEC 61850 Engineering Guide.pdf");
                    documentVerbs.Add(new PCMDocumentVerb(resourceManager.GetString("iec61850EngineeringGuide"), iec61850EngineeringGuide));
                }

                // The parameter list is an HTML file but follows the same localized-then-English
                // rule as the PDFs.
                if (File.Exists(Path.Combine(path, "RE_620 Parameters_1YHT904683A.htm")))
                    documentVerbs.Add(new PCMDocumentVerb(resourceManager.GetString("parameterList"), Path.Combine(path, "RE_620 Parameters_1YHT904683A.htm")));
                else if (File.Exists(Path.Combine(pathEn, "RE_620 Parameters_1YHT904683A.htm")))
                    documentVerbs.Add(new PCMDocumentVerb(resourceManager.GetString("parameterList"), Path.Combine(pathEn, "RE_620 Parameters_1YHT904683A.htm")));

                // The three protocol blocks from here on each add a protocol manual followed by
                // its point list, so each pair stays together in the list.
                if (File.Exists(Path.Combine(path, "620 Series Modbus Communication Protocol Manual.pdf")))
                    documentVerbs.Add(new PCMDocumentVerb(resourceManager.GetString("modbusManual"), Path.Combine(path, "620 Series Modbus Communication Protocol Manual.pdf")));
                else if (File.Exists(Path.Combine(pathEn, "620 Series Modbus Communication Protocol Manual.pdf")))
                    documentVerbs.Add(new PCMDocumentVerb(resourceManager.GetString("modbusManual"), Path.Combine(pathEn, "620 Series Modbus Communication Protocol Manual.pdf")));

                if (File.Exists(Path.Combine(path, "REF620 Modbus Point List Manual.pdf")))
                {
                    modbusPointList = Path.Combine(path, "REF620 Modbus Point List Manual.pdf");
                    documentVerbs.Add(new PCMDocumentVerb(resourceManager.GetString("modbusPointList"), modbusPointList));
                }
                else if (File.Exists(Path.Combine(pathEn, "REF620 Modbus Point List Manual.pdf")))
                {
                    modbusPointList = Path.Combine(pathEn, "REF620 Modbus Point List Manual.pdf");
                    documentVerbs.Add(new PCMDocumentVerb(resourceManager.GetString("modbusPointList"), modbusPointList));
                }

                if (File.Exists(Path.Combine(path, "620 Series IEC 60870-5-103 Communication Protocol Manual.pdf")))
                    documentVerbs.Add(new PCMDocumentVerb(resourceManager.GetString("iec103Manual"), Path.Combine(path, "620 Series IEC 60870-5-103 Communication Protocol Manual.pdf")));
                else if (File.Exists(Path.Combine(pathEn, "620 Series IEC 60870-5-103 Communication Protocol Manual.pdf")))
                    documentVerbs.Add(new PCMDocumentVerb(resourceManager.GetString("iec103Manual"), Path.Combine(pathEn, "620 Series IEC 60870-5-103 Communication Protocol Manual.pdf")));

                if (File.Exists(Path.Combine(path, "REF620 IEC 60870-5-103 Point List Manual.pdf")))
                {
                    iec103PointList = Path.Combine(path, "REF620 IEC 60870-5-103 Point List Manual.pdf");
                    documentVerbs.Add(new PCMDocumentVerb(resourceManager.GetString("iec103PointList"), iec103PointList));
                }
                else if (File.Exists(Path.Combine(pathEn, "REF620 IEC 60870-5-103 Point List Manual.pdf")))
                {
                    iec103PointList = Path.Combine(pathEn, "REF620 IEC 60870-5-103 Point List Manual.pdf");
                    documentVerbs.Add(new PCMDocumentVerb(resourceManager.GetString("iec103PointList"), iec103PointList));
                }

                if (File.Exists(Path.Combine(path, "620 Series DNP3 Communication Protocol Manual.pdf")))
                    documentVerbs.Add(new PCMDocumentVerb(resourceManager.GetString("dnpManual"), Path.Combine(path, "620 Series DNP3 Communication Protocol Manual.pdf")));
                else if (File.Exists(Path.Combine(pathEn, "620 Series DNP3 Communication Protocol Manual.pdf")))
                    documentVerbs.Add(new PCMDocumentVerb(resourceManager.GetString("dnpManual"), Path.Combine(pathEn, "620 Series DNP3 Communication Protocol Manual.pdf")));

                if (File.Exists(Path.Combine(path, "REF620 DNP3 Point List Manual.pdf")))
                {
                    dnpPointList = Path.Combine(path, "REF620 DNP3 Point List Manual.pdf");
                    documentVerbs.Add(new PCMDocumentVerb(resourceManager.GetString("dnpPointList"), dnpPointList));
                }
                else if (File.Exists(Path.Combine(pathEn, "REF620 DNP3 Point List Manual.pdf")))
                {
                    dnpPointList = Path.Combine(pathEn, "REF620 DNP3 Point List Manual.pdf");
                    documentVerbs.Add(new PCMDocumentVerb(resourceManager.GetString("dnpPointList"), dnpPointList));
                }
            }
            catch { }
            // The helper gets an entry only if its executable was found. When a technical manual
            // was also found, its quoted path and pdfArgs are added after a '?' separator, e.g.
            // D\AutoReclosingHelp.exe?"D\T.pdf" 154, replacing the plain entry built just before.
            if (File.Exists(helper))
            {
                PCMDocumentVerb arHelper = new PCMDocumentVerb(resourceManager.GetString("arHelper"), helper);
                if (!string.IsNullOrEmpty(technicalManual))
                {
                    arHelper = new PCMDocumentVerb(resourceManager.GetString("arHelper"), helper + "?\"" + technicalManual + "\" " + pdfArgs);
                }
                documentVerbs.Add(arHelper);
            }
            // The label printing tool is added only if its executable exists. Its argument depends
            // on the order code stored on the node's data object.
            if (File.Exists(manual))
            {
                string orderCode = null;
                string printArguments = "";
                try
                {
                    // A null node, data object, missing property or null value leaves
                    // printArguments empty, so the tool is listed without arguments.
                    if (nso != null && nso.Dso != null)
                    {
                        if (nso.Dso.HasProperty("OrderCode") && nso.Dso.GetPropertyValue("OrderCode") != null)
                        {
                            orderCode = nso.Dso.GetPropertyValue("OrderCode").ToString();
                            if (!string.IsNullOrEmpty(orderCode))
                            {
                                // Characters at positions 4 and 5 of the order code decide the
                                // template. For example, "ABCDAC1" gives "AC" and selects
                                // default_fe202 in the tool's own folder, while any other pair
                                // adds no argument.
                                if (orderCode.Substring(4, 2).Equals("AC"))
                                {
                                    printArguments += "?\"";
                                    printArguments += (Path.GetDirectoryName(manual) + Path.DirectorySeparatorChar);
                                    printArguments += "default_fe202";
                                    printArguments += "\"";
                                }
                            }
                        }
                    }
                }
                catch
                {
                    // Reached when reading the property fails or the order code is shorter than
                    // six characters, which makes Substring throw ArgumentOutOfRangeException. The
                    // generic default template in the tool's folder is used instead.
                    printArguments += "?\"";
                    printArguments += (Path.GetDirectoryName(manual) + Path.DirectorySeparatorChar);
                    printArguments += "default";
                    printArguments += "\"";
                }
                // The arguments are appended straight to the executable path, e.g.
                // D\LabelPrint.exe?"D\default_fe202", or just the path when no template was
                // chosen.
                PCMDocumentVerb pcmDocVerb = new PCMDocumentVerb(resourceManager.GetString("labelPrinting"), manual + printArguments);
                documentVerbs.Add(pcmDocVerb);
            }

            // Entries keep the order in which they were added, with the two tools after all
            // documents.
            return documentVerbs;
        }
        #endregion
    }
}
