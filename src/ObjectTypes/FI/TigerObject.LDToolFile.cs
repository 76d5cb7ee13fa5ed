#define WATCHDOG_ENABLED
#define LOGGING_ENABLED
#define TRIGGERTASK_ENABLED
using System;
using System.Diagnostics;
using System.Globalization;

using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using DRAVEVIO.FI.ConPackUtilitiesTiger;
using DRAVEVIO.PCM.LoggingUtilities;
using DRAVEVIO.FI.SignalMonitoringDispatcherTiger;
using DRAVEVIO.FI.Tiger.UpdateTool;
using DRAVEVIO.FI.ParameterDispatcherTiger;
using DRAVEVIO.PCM.ObjectTypes.FI.Tiger.ConPackUtilities;
using DRAVEVIO.PCM.PCMInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.Communication;
using DRAVEVIO.PCM.PCMInterfaces.Connectivity.CDS;
using DRAVEVIO.PCM.PCMInterfaces.Connectivity.IEDUM;
using DRAVEVIO.PCM.PCMInterfaces.Connectivity.MemoryHandling;
using DRAVEVIO.PCM.PCMInterfaces.Data.CDSInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.Data.ParameterDataServer;
using DRAVEVIO.PCM.PCMInterfaces.Data.SCLDSInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.Tools.ACT;
using DRAVEVIO.PCM.PCMInterfaces.Tools.CDP;
using DRAVEVIO.PCM.PCMInterfaces.Tools.CMT;
using DRAVEVIO.PCM.PCMInterfaces.Tools.CRW;
using DRAVEVIO.PCM.PCMInterfaces.Tools.DR;
using DRAVEVIO.PCM.PCMInterfaces.Tools.GDE.GDECapability;
using DRAVEVIO.PCM.PCMInterfaces.Tools.ICM;
using DRAVEVIO.PCM.PCMInterfaces.Tools.LCT;
using DRAVEVIO.PCM.PCMInterfaces.Tools.MonitoringInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.Tools.PST;
using DRAVEVIO.PCM.PCMInterfaces.Tools.SCT;
using DRAVEVIO.PCM.PCMInterfaces.Tools.SMT.SMTCapability;
using DRAVEVIO.PCM.PCMInterfaces.Tools.SSM;
using DRAVEVIO.PCM.Utility.Exceptions;
using Method = System.Reflection.MethodInfo;
using Debugger = DRAVEVIO.PCM.Utility.Logging.PCMDebugger;
using Category = DRAVEVIO.PCM.Utility.Logging.Category;
using DRAVEVIO.PCM.ObjectTypes.Iec61850.IEC61850ServerInterfaces.SoftwareParameterImpl.LoadSaveParameterImplementations;
using DRAVEVIO.PCM.ProjectDataServer;
using DRAVEVIO.PCM.PCMConfigurationWizard;
using DRAVEVIO.FI.FaultRecordTool;
using DRAVEVIO.FI.FaultRecordTool.Interfaces;
using DRAVEVIO.PCM.ObjectTypes.FI.Tiger.Tools;
using DRAVEVIO.FI.LCTDispatchersTiger;
using DRAVEVIO.PCM.Tools.LCTInterfaces;
using DRAVEVIO.PCM.LoadProfileTool.Interfaces;
using DRAVEVIO.FI.ACTDispatchersTiger;
using DRAVEVIO.PCM.Tools.ACTInterfaces;
using DRAVEVIO.FI.BasicCapabilityTool;
using DRAVEVIO.FI.LoadProfileTool;
using DRAVEVIO.FI.TransactionDispatcherTiger;
using DRAVEVIO.PCM.CapabilityDispatcherBase;
using DRAVEVIO.FI.DRCommDispatcherTiger;
using DRAVEVIO.FI.ConfigurationWizardTiger;
using DRAVEVIO.FI.ParameterReader_2_0;
using DRAVEVIO.FI.IEDUMDispatcherTiger;
using DRAVEVIO.PCM.PCMInterfaces.CMTInterfaces;
using DRAVEVIO.PCM.ObjectTypeCommonInterfaces_2_0;
using DRAVEVIO.FI.CMTDispatcherTiger;
using DRAVEVIO.PCM.PCMInterfaces.Tools.IEDUM;
using DRAVEVIO.FI.SCLDispatcherTiger;
using DRAVEVIO.FI.ICMDispatcherTiger;
using DRAVEVIO.PCM.PCMInterfaces.Tools.GDEInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.Tools.SMTInterfaces.SMTCapability;
using DRAVEVIO.FI.ParameterReaderTiger;
using DRAVEVIO.FI.EventDispatcherTiger;
using DRAVEVIO.PCM.ObjectTypeCommon_0_0;
using DRAVEVIO.PCM.ObjectTypes.Iec61850.IEC61850ServerInterfaces.SoftwareParameterImpl;
using DRAVEVIO.FI.ObjectTypeCommon_2_0;

// *****************************************************************************************
// *****************************************************************************************
namespace DRAVEVIO.PCM.ObjectTypes.FI
{
    public partial class TigerObject : GlobalizedObject, Tiger.IPropertyDescriptorBroker,
        DRAVEVIO.PCM.PCMInterfaces.IPCMObjectType_v3, DRAVEVIO.PCM.PCMInterfaces.IPCMObjectType_v2, DRAVEVIO.PCM.PCMInterfaces.IPCMObjectType,
        DRAVEVIO.PCM.PCMInterfaces.IPCMStructureHooks, IDisposable,
        DRAVEVIO.PCM.PCMInterfaces.Tools.PST.IPCMParameterDispatcherBrokerWithIedNso,
        DRAVEVIO.PCM.PCMInterfaces.Data.ParameterDataServer.IPCMParameterTypeDataBroker,
        DRAVEVIO.PCM.PCMInterfaces.Data.ParameterDataServer.IPCMParameterTypeDataInterfaceVersionBroker,
        DRAVEVIO.PCM.PCMInterfaces.Tools.MonitoringInterfaces.IPCMSignalMonitoringDispatcherBroker,
        DRAVEVIO.PCM.PCMInterfaces.Tools.DRInterfaces.IPCMDRDispatcherBroker,
        DRAVEVIO.PCM.PCMConfigurationWizard.IPCMConfigurationWizardBroker,
        DRAVEVIO.PCM.ObjectTypes.IPCMParameterForCommunicationBroker,
        DRAVEVIO.PCM.ObjectTypes.IPCMLanguageMappingBroker,
        DRAVEVIO.PCM.PCMInterfaces.Tools.PST.IPCMParameterDispatcherInterfaceVersionBroker,
        DRAVEVIO.PCM.Tools.ACTInterfaces.IPCMACTDispatcherBroker,
        DRAVEVIO.PCM.PCMInterfaces.Connectivity.CDS.IPCMCDSDispatcherBroker,
        DRAVEVIO.PCM.PCMInterfaces.Connectivity.CDS.IPCMCDSTypeDataBroker,
        DRAVEVIO.PCM.PCMInterfaces.Communication.IPCMCommunicationMode_v2,
        DRAVEVIO.PCM.Tools.LCT.ILCTDispatcherBroker,
        DRAVEVIO.PCM.PCMInterfaces.CMTInterfaces.ICMTBrokers,
        DRAVEVIO.PCM.PCMInterfaces.Connectivity.ISCLDispatcherBroker,
        DRAVEVIO.PCM.PCMInterfaces.Connectivity.ISCLTypeDataBroker,
        DRAVEVIO.PCM.PCMInterfaces.Tools.CRW.IPCMTransactionDispatcherBroker,
        DRAVEVIO.PCM.PCMInterfaces.Tools.IEDUM.IIEDUMDispatcherBroker,
        DRAVEVIO.PCM.PCMInterfaces.IPCMProjectHooks,
        DRAVEVIO.PCM.Tools.ICMInterfaces.ICMBroker,
        DRAVEVIO.PCM.PCMInterfaces.Tools.IPCMDocumentViewer,
        DRAVEVIO.PCM.ObjectTypes.IPCMGetLanguageMappedParameterDataBroker,
        DRAVEVIO.PCM.ObjectTypes.IPCMMenuForCommunicationBroker,
        DRAVEVIO.PCM.PCMInterfaces.IPCMLocalization_v3, DRAVEVIO.PCM.PCMInterfaces.IPCMLocalization_v2, DRAVEVIO.PCM.PCMInterfaces.IPCMLocalization,
        DRAVEVIO.PCM.PCMInterfaces.Tools.SMTInterfaces.SMTCapability.IPCMSMTCapabilityBroker,
        DRAVEVIO.PCM.PCMInterfaces.Connectivity.MemoryHandling.IPCMPaDSMemoryHandling,
        DRAVEVIO.PCM.PCMInterfaces.Tools.MonitoringInterfaces.IPCMEventListDispatcherBroker,
        DRAVEVIO.PCM.PCMInterfaces.Tools.GDEInterfaces.GDECapability.IPCMGDECapabilityBroker,
        DRAVEVIO.PCM.PCMInterfaces.Connectivity.MemoryHandling.IPCMCDSMemoryHandling
    {
        #region CreateLDToolFile
        //-------------------------------------------------FILE_HANDLEING-------------------------------------------------
        private string CreateLDToolFile(string fileLocation, IPCMNavigatorStructureObject iednso)
        {
            List<IEditedParameter> editedParameters = new List<IEditedParameter>();
            XmlDocument ldXmlDocument = new XmlDocument();
            XmlNodeList ldXmlNodes = null;

            //Set number format info
            NumberFormatInfo myNumberFormatInfo = new NumberFormatInfo();
            // The general and "0.###" formats used below take the decimal separator from this
            // object and use no digit grouping. Pinning the separator to "." keeps numbers in the
            // file the same whatever the Windows culture is, so a numeric 1.5 is written as "1.5"
            // and not "1,5" on a machine with a comma-decimal culture.
            myNumberFormatInfo.NumberDecimalSeparator = ".";
            myNumberFormatInfo.NumberGroupSeparator = ",";
            myNumberFormatInfo.NumberDecimalDigits = 3;
            // Scratch value shared by every phase case in the fault-record loop; each case assigns
            // it just before use, so nothing carries over between cases.
            double valueToAjust = 0;

            // The eighteenth character of the order code (index 17) is the letter later tested
            // against "A", "B" and "C". The property must hold a string of at least 18 characters:
            // a shorter one makes Substring throw ArgumentOutOfRangeException and a null one
            // throws NullReferenceException, both before the file is loaded.
            string busBarConfig = ((string)iednso.Dso.GetPropertyValue("OrderCode")).Substring(17, 1);
            // The third character (index 2) is compared with "D". "D" with "A" reads ten values
            // per record by record-specific names, and "D" with "B" or "C" reads thirteen values
            // by record-specific names. Any other combination, such as "E" with any letter or "D"
            // with "F", reads thirteen values through the record selector and takes its record
            // count from the device.
            string serialTypeSel = ((string)iednso.Dso.GetPropertyValue("OrderCode")).Substring(2, 1);

            // Progress is reported as a resource string plus a percentage: 1 here, 2 after
            // loading, 8 to 42 per setting group, 49 before fault records, a computed value per
            // record, 95 before saving and 100 at the end.
            RE_615Object_OnProgressMessage(this, resourceManager.GetString("LoadingTargetFile_message"),1);

            //Load the file, xmlDocument represents the file loaded
            ldXmlDocument.XmlResolver = null;
            // Load throws for a missing file or malformed XML before any device communication
            // starts, so a bad file leaves the device untouched. The loaded file is only read; all
            // changes go to the in-memory document and are saved as a new "_LD.xml" file. Clearing
            // XmlResolver stops the load from fetching external DTDs or entities the file refers
            // to.
            ldXmlDocument.Load(fileLocation);

            //Get parameter data server for the IED
            IParameterDataServer paramServer = (IParameterDataServer)iednso.Kernel.GetServiceTool("ParameterDataServer");

            //Get all the setting groups from the ldToolFile. At 10 setting groups
            //there are 10 nodes in this list
            ldXmlNodes = ldXmlDocument.SelectNodes("/RED615Tool/SettingGroups/SettingGroup");

            // If the file has no SettingGroup elements, the loop below does nothing and the
            // setting values stay as loaded.
            RE_615Object_OnProgressMessage(this, resourceManager.GetString("GettingSettingGroups_message"),2);

            //Loop through each setting group
            foreach (XmlNode settingGroupNode in ldXmlNodes)
            {
                //Setting group 1
                if (settingGroupNode.Attributes != null && string.Compare(settingGroupNode.Attributes["Name"].Value, "Setting group 1", true) == 0)
                {
                    // Groups are matched on their Name attribute, ignoring case, so "SETTING GROUP
                    // 1" also matches. A SettingGroup element without a Name attribute makes the
                    // indexer return null and the Compare call throw. The progress value follows
                    // the branch, not the element's position, so groups listed out of order make
                    // the percentage jump backwards.
                    RE_615Object_OnProgressMessage(this, resourceManager.GetString("GettingSettingGroup_1_message"), 8);

                    //Loop through the values inside setting group 1
                    foreach (XmlNode settingGroupValueNode in settingGroupNode.ChildNodes)
                    {
                        //Get the name of the setting
                        switch (settingGroupValueNode.Name)
                        {
                            // Each known child element is overwritten with the edited value of one
                            // parameter whose name ends in "_SG_1", the group number.
                            // Convert.ToString uses the format info above, so a value of 0.25 is
                            // written as "0.25". Assigning InnerXml replaces the element's whole
                            // content, including any child markup.
                            case "HighOperateValue":
                                settingGroupValueNode.InnerXml = Convert.ToString(paramServer.GetEditedParameter(iednso,
                                    "LD0.LNPDIF1.HiSet.setVal_SG_1", true).GetValue(), myNumberFormatInfo);
                                break;
                            case "LowOperateValue":
                                settingGroupValueNode.InnerXml = Convert.ToString(paramServer.GetEditedParameter(iednso,
                                    "LD0.LNPDIF1.LoSet.setVal_SG_1", true).GetValue(), myNumberFormatInfo);
                                break;
                            // The two operate values come from setVal members, while the section
                            // ends and slopes come from the setMag.f member of the EndScn and
                            // SpeScn parameters.
                            case "EndSection1":
                                settingGroupValueNode.InnerXml = Convert.ToString(paramServer.GetEditedParameter(iednso,
                                    "LD0.LNPDIF1.EndScn1.setMag.f_SG_1", true).GetValue(), myNumberFormatInfo);
                                break;
                            case "SlopeSection2":
                                settingGroupValueNode.InnerXml = Convert.ToString(paramServer.GetEditedParameter(iednso,
                                    "LD0.LNPDIF1.SpeScn2.setMag.f_SG_1", true).GetValue(), myNumberFormatInfo);
                                break;
                            case "EndSection2":
                                settingGroupValueNode.InnerXml = Convert.ToString(paramServer.GetEditedParameter(iednso,
                                    "LD0.LNPDIF1.EndScn2.setMag.f_SG_1", true).GetValue(), myNumberFormatInfo);
                                break;
                            case "SlopeSection3":
                                settingGroupValueNode.InnerXml = Convert.ToString(paramServer.GetEditedParameter(iednso,
                                    "LD0.LNPDIF1.SpeScn3.setMag.f_SG_1", true).GetValue(), myNumberFormatInfo);
                                break;
                            // An unexpected child element keeps its content; a PCMToolMessage is
                            // constructed and the loop moves on. ChildNodes also holds comment
                            // nodes, so an XML comment inside a setting group lands here too.
                            default:
                                PCMToolMessage invalidXmlFormatMessage = new PCMToolMessage("Invalid XML format in setting groups in LD file!", Category.Error);
                                break;
                        }
                    }
                }
                //Setting group 2
                else if (settingGroupNode.Attributes != null && string.Compare(settingGroupNode.Attributes["Name"].Value, "Setting group 2", true) == 0)
                {
                    // Groups 2 to 6 repeat the same six mappings, and only the "_SG_n" suffix and
                    // the progress percentage differ. A change to one group's mapping has to be
                    // repeated in all six branches.
                    RE_615Object_OnProgressMessage(this, resourceManager.GetString("GettingSettingGroup_2_message"),16);

                    //Loop through the values inside setting group 2
                    foreach (XmlNode settingGroupValueNode in settingGroupNode.ChildNodes)
                    {
                        switch (settingGroupValueNode.Name)
                        {
                            case "HighOperateValue":
                                settingGroupValueNode.InnerXml = Convert.ToString(paramServer.GetEditedParameter(iednso,
                                    "LD0.LNPDIF1.HiSet.setVal_SG_2", true).GetValue(), myNumberFormatInfo);
                                break;
                            case "LowOperateValue":
                                settingGroupValueNode.InnerXml = Convert.ToString(paramServer.GetEditedParameter(iednso,
                                    "LD0.LNPDIF1.LoSet.setVal_SG_2", true).GetValue(), myNumberFormatInfo);
                                break;
                            case "EndSection1":
                                settingGroupValueNode.InnerXml = Convert.ToString(paramServer.GetEditedParameter(iednso,
                                    "LD0.LNPDIF1.EndScn1.setMag.f_SG_2", true).GetValue(), myNumberFormatInfo);
                                break;
                            case "SlopeSection2":
                                settingGroupValueNode.InnerXml = Convert.ToString(paramServer.GetEditedParameter(iednso,
                                    "LD0.LNPDIF1.SpeScn2.setMag.f_SG_2", true).GetValue(), myNumberFormatInfo);
                                break;
                            case "EndSection2":
                                settingGroupValueNode.InnerXml = Convert.ToString(paramServer.GetEditedParameter(iednso,
                                    "LD0.LNPDIF1.EndScn2.setMag.f_SG_2", true).GetValue(), myNumberFormatInfo);
                                break;
                            case "SlopeSection3":
                                settingGroupValueNode.InnerXml = Convert.ToString(paramServer.GetEditedParameter(iednso,
                                    "LD0.LNPDIF1.SpeScn3.setMag.f_SG_2", true).GetValue(), myNumberFormatInfo);
                                break;
                            default:
                                PCMToolMessage invalidXmlFormatMessage = new PCMToolMessage("Invalid XML format in setting groups in LD file!", Category.Error);
                                break;
                        }
                    }
                }
                //Setting group 3
                else if (settingGroupNode.Attributes != null && string.Compare(settingGroupNode.Attributes["Name"].Value, "Setting group 3", true) == 0)
                {
                    RE_615Object_OnProgressMessage(this, resourceManager.GetString("GettingSettingGroup_3_message"),24);

                    //Loop through the values inside setting group 3
                    foreach (XmlNode settingGroupValueNode in settingGroupNode.ChildNodes)
                    {
                        //Get the name of the setting
                        switch (settingGroupValueNode.Name)
                        {
                            case "HighOperateValue":
                                settingGroupValueNode.InnerXml = Convert.ToString(paramServer.GetEditedParameter(iednso,
                                    "LD0.LNPDIF1.HiSet.setVal_SG_3", true).GetValue(), myNumberFormatInfo);
                                break;
                            case "LowOperateValue":
                                settingGroupValueNode.InnerXml = Convert.ToString(paramServer.GetEditedParameter(iednso,
                                    "LD0.LNPDIF1.LoSet.setVal_SG_3", true).GetValue(), myNumberFormatInfo);
                                break;
                            case "EndSection1":
                                settingGroupValueNode.InnerXml = Convert.ToString(paramServer.GetEditedParameter(iednso,
                                    "LD0.LNPDIF1.EndScn1.setMag.f_SG_3", true).GetValue(), myNumberFormatInfo);
                                break;
                            case "SlopeSection2":
                                settingGroupValueNode.InnerXml = Convert.ToString(paramServer.GetEditedParameter(iednso,
                                    "LD0.LNPDIF1.SpeScn2.setMag.f_SG_3", true).GetValue(), myNumberFormatInfo);
                                break;
                            case "EndSection2":
                                settingGroupValueNode.InnerXml = Convert.ToString(paramServer.GetEditedParameter(iednso,
                                    "LD0.LNPDIF1.EndScn2.setMag.f_SG_3", true).GetValue(), myNumberFormatInfo);
                                break;
                            case "SlopeSection3":
                                settingGroupValueNode.InnerXml = Convert.ToString(paramServer.GetEditedParameter(iednso,
                                    "LD0.LNPDIF1.SpeScn3.setMag.f_SG_3", true).GetValue(), myNumberFormatInfo);
                                break;
                            default:
                                PCMToolMessage invalidXmlFormatMessage = new PCMToolMessage("Invalid XML format in setting groups in LD file!", Category.Error);
                                break;
                        }
                    }
                }
                //Setting group 4
                else if (settingGroupNode.Attributes != null && string.Compare(settingGroupNode.Attributes["Name"].Value, "Setting group 4", true) == 0)
                {
                    RE_615Object_OnProgressMessage(this, resourceManager.GetString("GettingSettingGroup_4_message"),30);

                    //Loop through the values inside setting group 4
                    foreach (XmlNode settingGroupValueNode in settingGroupNode.ChildNodes)
                    {
                        //Get the name of the setting
                        switch (settingGroupValueNode.Name)
                        {
                            case "HighOperateValue":
                                settingGroupValueNode.InnerXml = Convert.ToString(paramServer.GetEditedParameter(iednso,
                                    "LD0.LNPDIF1.HiSet.setVal_SG_4", true).GetValue(), myNumberFormatInfo);
                                break;
                            case "LowOperateValue":
                                settingGroupValueNode.InnerXml = Convert.ToString(paramServer.GetEditedParameter(iednso,
                                    "LD0.LNPDIF1.LoSet.setVal_SG_4", true).GetValue(), myNumberFormatInfo);
                                break;
                            case "EndSection1":
                                settingGroupValueNode.InnerXml = Convert.ToString(paramServer.GetEditedParameter(iednso,
                                    "LD0.LNPDIF1.EndScn1.setMag.f_SG_4", true).GetValue(), myNumberFormatInfo);
                                break;
                            case "SlopeSection2":
                                settingGroupValueNode.InnerXml = Convert.ToString(paramServer.GetEditedParameter(iednso,
                                    "LD0.LNPDIF1.SpeScn2.setMag.f_SG_4", true).GetValue(), myNumberFormatInfo);
                                break;
                            case "EndSection2":
                                settingGroupValueNode.InnerXml = Convert.ToString(paramServer.GetEditedParameter(iednso,
                                    "LD0.LNPDIF1.EndScn2.setMag.f_SG_4", true).GetValue(), myNumberFormatInfo);
                                break;
                            case "SlopeSection3":
                                settingGroupValueNode.InnerXml = Convert.ToString(paramServer.GetEditedParameter(iednso,
                                    "LD0.LNPDIF1.SpeScn3.setMag.f_SG_4", true).GetValue(), myNumberFormatInfo);
                                break;
                            default:
                                PCMToolMessage invalidXmlFormatMessage = new PCMToolMessage("Invalid XML format in setting groups in LD file!", Category.Error);
                                break;
                        }
                    }
                }
                //Setting group 5
                else if (settingGroupNode.Attributes != null && string.Compare(settingGroupNode.Attributes["Name"].Value, "Setting group 5", true) == 0)
                {
                    RE_615Object_OnProgressMessage(this, resourceManager.GetString("GettingSettingGroup_5_message"),36);

                    //Loop through the values inside setting group 5
                    foreach (XmlNode settingGroupValueNode in settingGroupNode.ChildNodes)
                    {
                        //Get the name of the setting
                        switch (settingGroupValueNode.Name)
                        {
                            case "HighOperateValue":
                                settingGroupValueNode.InnerXml = Convert.ToString(paramServer.GetEditedParameter(iednso,
                                    "LD0.LNPDIF1.HiSet.setVal_SG_5", true).GetValue(), myNumberFormatInfo);
                                break;
                            case "LowOperateValue":
                                settingGroupValueNode.InnerXml = Convert.ToString(paramServer.GetEditedParameter(iednso,
                                    "LD0.LNPDIF1.LoSet.setVal_SG_5", true).GetValue(), myNumberFormatInfo);
                                break;
                            case "EndSection1":
                                settingGroupValueNode.InnerXml = Convert.ToString(paramServer.GetEditedParameter(iednso,
                                    "LD0.LNPDIF1.EndScn1.setMag.f_SG_5", true).GetValue(), myNumberFormatInfo);
                                break;
                            case "SlopeSection2":
                                settingGroupValueNode.InnerXml = Convert.ToString(paramServer.GetEditedParameter(iednso,
                                    "LD0.LNPDIF1.SpeScn2.setMag.f_SG_5", true).GetValue(), myNumberFormatInfo);
                                break;
                            case "EndSection2":
                                settingGroupValueNode.InnerXml = Convert.ToString(paramServer.GetEditedParameter(iednso,
                                    "LD0.LNPDIF1.EndScn2.setMag.f_SG_5", true).GetValue(), myNumberFormatInfo);
                                break;
                            case "SlopeSection3":
                                settingGroupValueNode.InnerXml = Convert.ToString(paramServer.GetEditedParameter(iednso,
                                    "LD0.LNPDIF1.SpeScn3.setMag.f_SG_5", true).GetValue(), myNumberFormatInfo);
                                break;
                            default:
                                PCMToolMessage invalidXmlFormatMessage = new PCMToolMessage("Invalid XML format in setting groups in LD file!", Category.Error);
                                break;
                        }
                    }
                }
                //Setting group 6
                else if (settingGroupNode.Attributes != null && string.Compare(settingGroupNode.Attributes["Name"].Value, "Setting group 6", true) == 0)
                {
                    // Group 6 is the last branch: a SettingGroup named "Setting group 7", or with
                    // any other name, matches nothing and its children stay untouched.
                    RE_615Object_OnProgressMessage(this, resourceManager.GetString("GettingSettingGroup_6_message"),42);

                    //Loop through the values inside setting group 6
                    foreach (XmlNode settingGroupValueNode in settingGroupNode.ChildNodes)
                    {
                        //Get the name of the setting
                        switch (settingGroupValueNode.Name)
                        {
                            case "HighOperateValue":
                                settingGroupValueNode.InnerXml = Convert.ToString(paramServer.GetEditedParameter(iednso,
                                    "LD0.LNPDIF1.HiSet.setVal_SG_6", true).GetValue(), myNumberFormatInfo);
                                break;
                            case "LowOperateValue":
                                settingGroupValueNode.InnerXml = Convert.ToString(paramServer.GetEditedParameter(iednso,
                                    "LD0.LNPDIF1.LoSet.setVal_SG_6", true).GetValue(), myNumberFormatInfo);
                                break;
                            case "EndSection1":
                                settingGroupValueNode.InnerXml = Convert.ToString(paramServer.GetEditedParameter(iednso,
                                    "LD0.LNPDIF1.EndScn1.setMag.f_SG_6", true).GetValue(), myNumberFormatInfo);
                                break;
                            case "SlopeSection2":
                                settingGroupValueNode.InnerXml = Convert.ToString(paramServer.GetEditedParameter(iednso,
                                    "LD0.LNPDIF1.SpeScn2.setMag.f_SG_6", true).GetValue(), myNumberFormatInfo);
                                break;
                            case "EndSection2":
                                settingGroupValueNode.InnerXml = Convert.ToString(paramServer.GetEditedParameter(iednso,
                                    "LD0.LNPDIF1.EndScn2.setMag.f_SG_6", true).GetValue(), myNumberFormatInfo);
                                break;
                            case "SlopeSection3":
                                settingGroupValueNode.InnerXml = Convert.ToString(paramServer.GetEditedParameter(iednso,
                                    "LD0.LNPDIF1.SpeScn3.setMag.f_SG_6", true).GetValue(), myNumberFormatInfo);
                                break;
                            default:
                                PCMToolMessage invalidXmlFormatMessage = new PCMToolMessage("Invalid XML format in setting groups in LD file!", Category.Error);
                                break;
                        }
                    }
                }
            }

            // ******************************************************************
            // ***************************Fault Records**************************
            // ******************************************************************
            RE_615Object_OnProgressMessage(this, resourceManager.GetString("GettingFaultRecord_message"),49);
            // The file must contain at least one FaultRecord element. With none, the XmlNodeList
            // indexer below returns null and reading ParentNode throws NullReferenceException
            // before the session starts.
            ldXmlNodes = ldXmlDocument.SelectNodes("/RED615Tool/FaultRecords/FaultRecord");
            XmlNode faultRecordParentNode = ldXmlNodes[0].ParentNode;
            // The first FaultRecord is kept as a template. The RemoveAll call below detaches it
            // from the document and also drops any attributes of the parent, but this reference
            // still holds it. The template's child elements decide which values every generated
            // record gets.
            XmlNode faultRecordDummyNode = ldXmlNodes[0];

            //Remove previous fault records
            faultRecordParentNode.RemoveAll();

            // Starting values only; both branches of the count logic below overwrite them.
            int maxNrOfRecords = 32;
            int nrOfFaultRecords = 0;
            // Every device read and write below goes through this helper inside one session. Each
            // caught device error ends the session before leaving the method, and the normal path
            // ends it after the closing writes.
            CommunicationHelper communicationHelper = new CommunicationHelper();
            // Begin session
            communicationHelper.BeginSession(iednso);

            //Serial variants with busbar configuration A, B or C use a fixed
            //number of fault records, all others read it from the IED.
            try
            {
                // Because of operator precedence, this reads as "third character not D, or busbar
                // letter none of A, B, C". For example, "D" with "B" gives false || (true && false
                // && true) = false, so the fixed count is used; "E" with any letter, or "D" with
                // "F", reads the count from the device.
                if (!serialTypeSel.Equals("D") || !busBarConfig.Equals("C") && !busBarConfig.Equals("B") && !busBarConfig.Equals("A"))
                {
                    // The results are taken by position: index 0 is OpCnt.stVal and index 1 is
                    // SelRow.maxVal, in the order the names are added here.
                    List<string> readPars = new List<string>();
                    readPars.Add("LD0.FLTMSTA1.OpCnt.stVal");
                    PCMParameterDescription[] tempVal = null;
                    readPars.Add("LD0.FLTMSTA1.SelRow.maxVal");
                    // Function.FC_SE is the function code used for every read and write in this
                    // method.
                    tempVal = communicationHelper.ReadParameter(iednso, readPars, (int)Function.FC_SE);
                    //Set number of fault records
                    nrOfFaultRecords = Convert.ToInt32(tempVal[0].Value);
                    // The count is capped at the maximum. With OpCnt.stVal 45 and SelRow.maxVal 32
                    // the method reads 32 records; with 7 and 32 it reads 7.
                    maxNrOfRecords = Convert.ToInt32(tempVal[1].Value);
                    if (nrOfFaultRecords > maxNrOfRecords)
                    {
                        nrOfFaultRecords = maxNrOfRecords;
                    }
                }
                else
                {
                    // The fixed path always reads 4 records without asking the device, which makes
                    // the per-record progress step 50 / 4 = 12.
                    maxNrOfRecords = 4;
                    nrOfFaultRecords = 4;
                }
            }
            catch (Exception e)
            {
                // Later device failures return null after a dialog, but a failure here ends the
                // session and rethrows. Callers must therefore handle both an exception and a null
                // result.
                PCMToolMessage readFaultRecordNrMessage = new PCMToolMessage("Failed to get number of fault records! " + e.Message + " " + e.StackTrace, Category.Error);
                communicationHelper.EndSession();
                throw e;
            }

            // loops is the number of passes through the record loop and never exceeds
            // maxNrOfRecords. With 0 records the loop is skipped and the saved file contains no
            // FaultRecord elements.
            int loops = nrOfFaultRecords;
            if (loops > maxNrOfRecords)
            {
                loops = maxNrOfRecords;
            }

            //setting group 1
            try
            {
                // Writes 1 to LD0.LLN0.SGCB.EditSG before any record is read. The writes after the
                // record loop set CnfEdit to 0 to end this edit, so the two must stay paired and
                // in this order.
                PCMParameterDescription partemp = new PCMParameterDescription("LD0.LLN0.SGCB.EditSG", 1);
                List<PCMParameterDescription> tempList = new List<PCMParameterDescription>();
                tempList.Add(partemp);
                bool success = communicationHelper.WriteParameter(iednso, tempList, (int)Function.FC_SE);
                tempList.Clear();
            }
            catch (Exception e)
            {
                // If the edit cannot be started, the session ends, the message is shown in a
                // dialog and null is returned. The setting values already written into the
                // in-memory document are discarded and no file is saved.
                communicationHelper.EndSession();
                communicationHelper = null;
                MessageBox.Show(e.Message, "Error",
                MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }

            //Selected fault record
            List<string> readParameters = new List<string>();
            // This first list, holding record 1's names, is used as built only by the variants
            // that select records through SelRow. The "D" with "A", "B" or "C" variants rebuild
            // the list on every pass.
            readParameters.Add("LD0.FLTMSTA" + 1 + ".OpCnt.t");
            //If serial and 3 busbar
            if (serialTypeSel.Equals("D") && busBarConfig.Equals("A"))
            {
                // This variant uses ten names. Index 0 is the time, and the values with suffix 1,
                // 2 and 3 sit at indexes 1-3, 4-6 and 7-9, which the PhaseA, PhaseB and PhaseC
                // cases read in that order.
                readParameters.Add("LD0.FLTMSTA" + 1 + ".MaxDifA1.mag.f");
                readParameters.Add("LD0.FLTMSTA" + 1 + ".MaxRstA1.mag.f");
                readParameters.Add("LD0.FLTMSTA" + 1 + ".MinRstA1.mag.f");
                readParameters.Add("LD0.FLTMSTA" + 1 + ".MaxDifA2.mag.f");
                readParameters.Add("LD0.FLTMSTA" + 1 + ".MaxRstA2.mag.f");
                readParameters.Add("LD0.FLTMSTA" + 1 + ".MinRstA2.mag.f");
                readParameters.Add("LD0.FLTMSTA" + 1 + ".MaxDifA3.mag.f");
                readParameters.Add("LD0.FLTMSTA" + 1 + ".MaxRstA3.mag.f");
                readParameters.Add("LD0.FLTMSTA" + 1 + ".MinRstA3.mag.f");
            }
            else
            {
                // This layout uses thirteen names. Index 0 is the time, then four values per
                // letter A, B and C at indexes 1-4, 5-8 and 9-12, matching the PhaseA, PhaseB and
                // PhaseC cases of the four-value branch below.
                readParameters.Add("LD0.FLTMSTA" + 1 + ".MxDifAClcA.mag.f");
                readParameters.Add("LD0.FLTMSTA" + 1 + ".MxRstAClcA.mag.f");
                readParameters.Add("LD0.FLTMSTA" + 1 + ".DifAmpsA.mag.f");
                readParameters.Add("LD0.FLTMSTA" + 1 + ".RstAmpsA.mag.f");
                readParameters.Add("LD0.FLTMSTA" + 1 + ".MxDifAClcB.mag.f");
                readParameters.Add("LD0.FLTMSTA" + 1 + ".MxRstAClcB.mag.f");
                readParameters.Add("LD0.FLTMSTA" + 1 + ".DifAmpsB.mag.f");
                readParameters.Add("LD0.FLTMSTA" + 1 + ".RstAmpsB.mag.f");
                readParameters.Add("LD0.FLTMSTA" + 1 + ".MxDifAClcC.mag.f");
                readParameters.Add("LD0.FLTMSTA" + 1 + ".MxRstAClcC.mag.f");
                readParameters.Add("LD0.FLTMSTA" + 1 + ".DifAmpsC.mag.f");
                readParameters.Add("LD0.FLTMSTA" + 1 + ".RstAmpsC.mag.f");
            }
            //Loop through fault records
            for (int n = 1; n < loops + 1; n++)
            {
                //Read parameters
                try
                {
                    //If serial and 3 busbar
                    if (serialTypeSel.Equals("D") && busBarConfig.Equals("A"))
                    {
                        // Here each record has its own names, so the list is rebuilt with the
                        // record number; for n = 3 the first name is "LD0.FLTMSTA3.OpCnt.t". The
                        // index layout matches the first list.
                        readParameters.Clear();
                        readParameters.Add("LD0.FLTMSTA" + n + ".OpCnt.t");
                        readParameters.Add("LD0.FLTMSTA" + n + ".MaxDifA1.mag.f");
                        readParameters.Add("LD0.FLTMSTA" + n + ".MaxRstA1.mag.f");
                        readParameters.Add("LD0.FLTMSTA" + n + ".MinRstA1.mag.f");
                        readParameters.Add("LD0.FLTMSTA" + n + ".MaxDifA2.mag.f");
                        readParameters.Add("LD0.FLTMSTA" + n + ".MaxRstA2.mag.f");
                        readParameters.Add("LD0.FLTMSTA" + n + ".MinRstA2.mag.f");
                        readParameters.Add("LD0.FLTMSTA" + n + ".MaxDifA3.mag.f");
                        readParameters.Add("LD0.FLTMSTA" + n + ".MaxRstA3.mag.f");
                        readParameters.Add("LD0.FLTMSTA" + n + ".MinRstA3.mag.f");
                    }
                    else if (serialTypeSel.Equals("D") && busBarConfig.Equals("C") || serialTypeSel.Equals("D") && busBarConfig.Equals("B"))
                    {
                        // The "D" with "B" or "C" variants also address each record by number,
                        // using the thirteen-name layout; no selector is written for them.
                        readParameters.Clear();
                        readParameters.Add("LD0.FLTMSTA" + n + ".OpCnt.t");
                        readParameters.Add("LD0.FLTMSTA" + n + ".MxDifAClcA.mag.f");
                        readParameters.Add("LD0.FLTMSTA" + n + ".MxRstAClcA.mag.f");
                        readParameters.Add("LD0.FLTMSTA" + n + ".DifAmpsA.mag.f");
                        readParameters.Add("LD0.FLTMSTA" + n + ".RstAmpsA.mag.f");
                        readParameters.Add("LD0.FLTMSTA" + n + ".MxDifAClcB.mag.f");
                        readParameters.Add("LD0.FLTMSTA" + n + ".MxRstAClcB.mag.f");
                        readParameters.Add("LD0.FLTMSTA" + n + ".DifAmpsB.mag.f");
                        readParameters.Add("LD0.FLTMSTA" + n + ".RstAmpsB.mag.f");
                        readParameters.Add("LD0.FLTMSTA" + n + ".MxDifAClcC.mag.f");
                        readParameters.Add("LD0.FLTMSTA" + n + ".MxRstAClcC.mag.f");
                        readParameters.Add("LD0.FLTMSTA" + n + ".DifAmpsC.mag.f");
                        readParameters.Add("LD0.FLTMSTA" + n + ".RstAmpsC.mag.f");
                    }
                    else
                    {
                        //Select fault record
                        PCMParameterDescription tempParameter = new PCMParameterDescription("LD0.FLTMSTA" + 1 + ".SelRow.Oper.ctlVal", n.ToString());

                        // For every other variant, the record is chosen by writing n, as a string,
                        // to the selector on FLTMSTA1, and the unchanged FLTMSTA1 list is read
                        // afterwards. The write must therefore come before the read on each pass.
                        List<PCMParameterDescription> editedParam = new List<PCMParameterDescription>();
                        editedParam.Add(tempParameter);
                        //Writing
                        bool success = communicationHelper.WriteParameter(iednso, editedParam, (int)Function.FC_SE);
                        editedParam.Clear();
                    }
                }
                catch (Exception e)
                {
                    // A failed selection calls SetParameterAccess before ending the session, then
                    // shows the error and returns null. Records gathered so far are not saved.
                    SetParameterAccess(communicationHelper, iednso);
                    MessageBox.Show(e.Message, "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                    communicationHelper.EndSession();
                    communicationHelper = null;
                    return null;
                }

                PCMParameterDescription[] readParameterValues = null;
                try
                {
                    // Results are used by position in the order of readParameters. The phase cases
                    // below index up to 9 or 12, so the read must return at least that many
                    // entries.
                    readParameterValues = communicationHelper.ReadParameter(iednso, readParameters, (int)Function.FC_SE);
                }
                catch (Exception e)
                {
                    SetParameterAccess(communicationHelper, iednso);
                    MessageBox.Show(e.Message, "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                    communicationHelper.EndSession();
                    communicationHelper = null;
                    return null;
                }

                int progress = 40;
                //Calculate progress to show
                progress = 50 / maxNrOfRecords;
                progress = progress * n + 40;
                RE_615Object_OnProgressMessage(this, resourceManager.GetString("GettingFaultRecord_message") + " " + n, progress);
                XmlNode dummyCopy = null;

                // Walks the template's children and overwrites each known element with this
                // record's values. Inside the switch, continue moves to the next child element, or
                // within a phase case to the next phase value; break in a default case leaves the
                // switch with the same effect.
                foreach (XmlNode faultRecordValue in faultRecordDummyNode.ChildNodes)
                {
                    switch (faultRecordValue.Name)
                    {
                        case "Time":
                            // The device value is split on spaces and dots and reassembled. A
                            // value such as "05.03.2009 10.3045" becomes "2009-03-05T10-30:45":
                            // the date parts are reversed, and the second time part is split after
                            // its first two characters.
                            string time = readParameterValues[0].Value.ToString();
                            string text="";
                            try
                            {
                                string[] timeTemp1 = time.Split(' ')[0].Split('.');
                                string[] timeTemp2 = time.Split(' ')[1].Split('.');
                                text = timeTemp1[2] + "-" + timeTemp1[1] + "-" + timeTemp1[0] + "T";
                                text += timeTemp2[0] + "-" + timeTemp2[1].Substring(0,2) + ":" + timeTemp2[1].Substring(2);
                            }
                            catch (Exception e)
                            {
                                PCMToolMessage faultRecordTimeFormatMessage = new PCMToolMessage("IED had invalid datetime format in fault record. " + e.Message,Category.Error);
                                // Any parsing failure, such as a value with no space, no dot in
                                // the time part, or a second time part shorter than two
                                // characters, writes this fixed timestamp instead. A single bad
                                // time therefore does not stop the export.
                                text="2008-1-1T00:00:00-00:00";
                            }
                            faultRecordValue.InnerXml = text;
                            continue;
                        case "Duration":
                            // Duration is left as it was in the template, so every generated
                            // record carries the value from the loaded file.
                            continue;
                        case "PhaseA":
                            // Phase values come from fixed positions of readParameterValues, which
                            // must match the list layout chosen above for the same variant.
                            foreach (XmlNode phaseValue in faultRecordValue.ChildNodes)
                            {
                                //Calculate single busbar
                                if (serialTypeSel.Equals("D") && busBarConfig.Equals("A"))
                                {
                                    // For "D" with "A", only MaxDiffCurrent, MaxBiasCurrent and
                                    // MinBiasCurrent are filled, from indexes 1 to 3. DiffCurrent
                                    // or BiasCurrent elements in the template stay as loaded.
                                    switch (phaseValue.Name)
                                    {
                                        case "MaxDiffCurrent":
                                            // Each value is multiplied by 100 and written with at
                                            // most three decimals and a "." separator: 0.123456
                                            // becomes "12.346", 1.5 becomes "150" and 0.000004
                                            // becomes "0". A value that arrives as text is parsed
                                            // with "." as the decimal separator.
                                            valueToAjust = Convert.ToDouble(readParameterValues[1].Value, myNumberFormatInfo);
                                            phaseValue.InnerXml = string.Format(myNumberFormatInfo, "{0:0.###}", valueToAjust * 100);
                                            continue;
                                        case "MaxBiasCurrent":
                                            valueToAjust = Convert.ToDouble(readParameterValues[2].Value, myNumberFormatInfo);
                                            phaseValue.InnerXml = string.Format(myNumberFormatInfo, "{0:0.###}", valueToAjust * 100);
                                            continue;
                                        case "MinBiasCurrent":
                                            valueToAjust = Convert.ToDouble(readParameterValues[3].Value, myNumberFormatInfo);
                                            phaseValue.InnerXml = string.Format(myNumberFormatInfo, "{0:0.###}", valueToAjust * 100);
                                            continue;
                                        default:
                                            // An unknown child of a phase element keeps its
                                            // content, and the loop continues with the next one.
                                            PCMToolMessage invalidXmlFormatMessage = new PCMToolMessage("Invalid XML format in setting groups in LD file!", Category.Error);
                                            break;
                                    }
                                }
                                //multiple busbar
                                else
                                {
                                    // The thirteen-name layout gives phase A the values at indexes
                                    // 1 to 4, in the order MaxDiffCurrent, MaxBiasCurrent,
                                    // DiffCurrent, BiasCurrent. A MinBiasCurrent element here
                                    // falls to the default case and keeps its content.
                                    switch (phaseValue.Name)
                                    {
                                        case "MaxDiffCurrent":
                                            valueToAjust = Convert.ToDouble(readParameterValues[1].Value, myNumberFormatInfo);
                                            phaseValue.InnerXml = string.Format(myNumberFormatInfo, "{0:0.###}", valueToAjust * 100);
                                            continue;
                                        case "MaxBiasCurrent":
                                            valueToAjust = Convert.ToDouble(readParameterValues[2].Value, myNumberFormatInfo);
                                            phaseValue.InnerXml = string.Format(myNumberFormatInfo, "{0:0.###}", valueToAjust * 100);
                                            continue;
                                        case "DiffCurrent":
                                            valueToAjust = Convert.ToDouble(readParameterValues[3].Value, myNumberFormatInfo);
                                            phaseValue.InnerXml = string.Format(myNumberFormatInfo, "{0:0.###}", valueToAjust * 100);
                                            continue;
                                        case "BiasCurrent":
                                            valueToAjust = Convert.ToDouble(readParameterValues[4].Value, myNumberFormatInfo);
                                            phaseValue.InnerXml = string.Format(myNumberFormatInfo, "{0:0.###}", valueToAjust * 100);
                                            continue;
                                        default:
                                            PCMToolMessage invalidXmlFormatMessage = new PCMToolMessage("Invalid XML format in setting groups in LD file!", Category.Error);
                                            break;
                                    }

                                }
                            }
                            continue;
                        case "PhaseB":
                            foreach (XmlNode phaseValue in faultRecordValue.ChildNodes)
                            {
                                if (serialTypeSel.Equals("D") && busBarConfig.Equals("A"))
                                {
                                    switch (phaseValue.Name)
                                    {
                                        case "MaxDiffCurrent":
                                            // Phase B takes the next three positions, 4 to 6, in
                                            // the same element order as phase A.
                                            valueToAjust = Convert.ToDouble(readParameterValues[4].Value, myNumberFormatInfo);
                                            phaseValue.InnerXml = string.Format(myNumberFormatInfo, "{0:0.###}", valueToAjust * 100);
                                            continue;
                                        case "MaxBiasCurrent":
                                            valueToAjust = Convert.ToDouble(readParameterValues[5].Value, myNumberFormatInfo);
                                            phaseValue.InnerXml = string.Format(myNumberFormatInfo, "{0:0.###}", valueToAjust * 100);
                                            continue;
                                        case "MinBiasCurrent":
                                            valueToAjust = Convert.ToDouble(readParameterValues[6].Value, myNumberFormatInfo);
                                            phaseValue.InnerXml = string.Format(myNumberFormatInfo, "{0:0.###}", valueToAjust * 100);
                                            continue;
                                        default:
                                            PCMToolMessage invalidXmlFormatMessage = new PCMToolMessage("Invalid XML format in setting groups in LD file!", Category.Error);
                                            break;
                                    }
                                }
                                else
                                {
                                    switch (phaseValue.Name)
                                    {
                                        case "MaxDiffCurrent":
                                            // In the thirteen-name layout, phase B uses indexes 5
                                            // to 8.
                                            valueToAjust = Convert.ToDouble(readParameterValues[5].Value, myNumberFormatInfo);
                                            phaseValue.InnerXml = string.Format(myNumberFormatInfo, "{0:0.###}", valueToAjust * 100);
                                            continue;
                                        case "MaxBiasCurrent":
                                            valueToAjust = Convert.ToDouble(readParameterValues[6].Value, myNumberFormatInfo);
                                            phaseValue.InnerXml = string.Format(myNumberFormatInfo, "{0:0.###}", valueToAjust * 100);
                                            continue;
                                        case "DiffCurrent":
                                            valueToAjust = Convert.ToDouble(readParameterValues[7].Value, myNumberFormatInfo);
                                            phaseValue.InnerXml = string.Format(myNumberFormatInfo, "{0:0.###}", valueToAjust * 100);
                                            continue;
                                        case "BiasCurrent":
                                            valueToAjust = Convert.ToDouble(readParameterValues[8].Value, myNumberFormatInfo);
                                            phaseValue.InnerXml = string.Format(myNumberFormatInfo, "{0:0.###}", valueToAjust * 100);
                                            continue;
                                        default:
                                            PCMToolMessage invalidXmlFormatMessage = new PCMToolMessage("Invalid XML format in setting groups in LD file!", Category.Error);
                                            break;
                                    }
                                }
                            }
                            continue;
                        case "PhaseC":
                            foreach (XmlNode phaseValue in faultRecordValue.ChildNodes)
                            {
                                if (serialTypeSel.Equals("D") && busBarConfig.Equals("A"))
                                {
                                    switch (phaseValue.Name)
                                    {
                                        case "MaxDiffCurrent":
                                            // Phase C takes the last three positions, 7 to 9, so
                                            // the ten-name read must be complete.
                                            valueToAjust = Convert.ToDouble(readParameterValues[7].Value, myNumberFormatInfo);
                                            phaseValue.InnerXml = string.Format(myNumberFormatInfo, "{0:0.###}", valueToAjust * 100);
                                            continue;
                                        case "MaxBiasCurrent":
                                            valueToAjust = Convert.ToDouble(readParameterValues[8].Value, myNumberFormatInfo);
                                            phaseValue.InnerXml = string.Format(myNumberFormatInfo, "{0:0.###}", valueToAjust * 100);
                                            continue;
                                        case "MinBiasCurrent":
                                            valueToAjust = Convert.ToDouble(readParameterValues[9].Value, myNumberFormatInfo);
                                            phaseValue.InnerXml = string.Format(myNumberFormatInfo, "{0:0.###}", valueToAjust * 100);
                                            continue;
                                        default:
                                            PCMToolMessage invalidXmlFormatMessage = new PCMToolMessage("Invalid XML format in setting groups in LD file!", Category.Error);
                                            break;
                                    }
                                }
                                else
                                {
                                    switch (phaseValue.Name)
                                    {
                                        case "MaxDiffCurrent":
                                            // Phase C uses indexes 9 to 12, the last entries of
                                            // the thirteen-name list.
                                            valueToAjust = Convert.ToDouble(readParameterValues[9].Value, myNumberFormatInfo);
                                            phaseValue.InnerXml = string.Format(myNumberFormatInfo, "{0:0.###}", valueToAjust * 100);
                                            continue;
                                        case "MaxBiasCurrent":
                                            valueToAjust = Convert.ToDouble(readParameterValues[10].Value, myNumberFormatInfo);
                                            phaseValue.InnerXml = string.Format(myNumberFormatInfo, "{0:0.###}", valueToAjust * 100);
                                            continue;
                                        case "DiffCurrent":
                                            valueToAjust = Convert.ToDouble(readParameterValues[11].Value, myNumberFormatInfo);
                                            phaseValue.InnerXml = string.Format(myNumberFormatInfo, "{0:0.###}", valueToAjust * 100);
                                            continue;
                                        case "BiasCurrent":
                                            valueToAjust = Convert.ToDouble(readParameterValues[12].Value, myNumberFormatInfo);
                                            phaseValue.InnerXml = string.Format(myNumberFormatInfo, "{0:0.###}", valueToAjust * 100);
                                            continue;
                                        default:
                                            PCMToolMessage invalidXmlFormatMessage = new PCMToolMessage("Invalid XML format in setting groups in LD file!", Category.Error);
                                            break;
                                    }
                                }
                            }
                            continue;
                        default:
                            // A template child other than Time, Duration, PhaseA, PhaseB or PhaseC
                            // keeps its loaded content in every generated record.
                            PCMToolMessage invalidFaultRecordFormatMessage = new PCMToolMessage("Invalid XML format in setting groups in LD file!", Category.Error);
                            break;
                    }
                }

                //Add new fault record to document
                dummyCopy = faultRecordDummyNode.Clone();
                // Clone makes a deep copy, so each appended record keeps the values written on
                // this pass even though the template is overwritten on the next one. Records are
                // appended in read order, with n = 1 first.
                faultRecordParentNode.AppendChild(dummyCopy);
            }

            //Set selected fault record back to last fault record and end editing of setting group
            //so we can return to normal access level
            try
            {
                // After the loop, the selector is set back to 1 for every variant, including those
                // that never wrote it. CnfEdit is then written 0 to end the setting-group edit
                // started before the loop.
                PCMParameterDescription tempParameter = new PCMParameterDescription("LD0.FLTMSTA1.SelRow.Oper.ctlVal", 1);

                List<PCMParameterDescription> editedParam = new List<PCMParameterDescription>();
                editedParam.Add(tempParameter);
                bool success = communicationHelper.WriteParameter(iednso, editedParam, (int)Function.FC_SE);
                editedParam.Clear();

                //Write confirm setting group edit to cancel
                tempParameter = new PCMParameterDescription("LD0.LLN0.SGCB.CnfEdit", 0);
                editedParam.Add(tempParameter);
                // The reset and the cancel are separate write calls, issued in this order within
                // the same session.
                success = communicationHelper.WriteParameter(iednso, editedParam, (int)Function.FC_SE);
                editedParam.Clear();
            }
            catch (Exception e)
            {
                // A failure in the closing writes also discards the gathered records: the session
                // ends, the error is shown and null is returned without saving.
                communicationHelper.EndSession();
                communicationHelper = null;
                MessageBox.Show(e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
            // On the normal path, the session ends only after both closing writes have returned.
            communicationHelper.EndSession();
            communicationHelper = null;


            // After this point the device is no longer involved; only local file work remains.
            RE_615Object_OnProgressMessage(this, resourceManager.GetString("SavingLDFile_message"),95);
            //Save the document
            string filetoSave = Path.Combine(Path.Combine(iednso.Kernel.PCMDataLocation, "Differential Characteristics Tool"),
                Path.GetFileNameWithoutExtension(fileLocation) + "_LD.xml");

            // The output goes to a "Differential Characteristics Tool" folder under the data
            // location, which is created on first use. An input named "Feeder.xml" produces
            // "Feeder_LD.xml" in that folder.
            if (!Directory.Exists(Path.Combine(iednso.Kernel.PCMDataLocation, "Differential Characteristics Tool"))) Directory.CreateDirectory(Path.Combine(iednso.Kernel.PCMDataLocation, "Differential Characteristics Tool"));
            // An existing output file with the same name is deleted first, so each export replaces
            // the previous one for that input name.
            if (File.Exists(filetoSave)) File.Delete(filetoSave);
            // Save writes the whole in-memory document, including the refreshed setting values and
            // the regenerated FaultRecord list.
            ldXmlDocument.Save(filetoSave);

            RE_615Object_OnProgressMessage(this, resourceManager.GetString("Ready_message"),100);
            // The returned path points at the saved file. The handled device failures above return
            // null instead, so callers must check for it.
            return filetoSave;
        }
        #endregion;
    }
}
