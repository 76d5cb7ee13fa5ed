/*
 * Keeps one file-based resource manager and its directory for the IED that owns a navigator node,
 * and rebuilds both when that IED's terminology or version changes. Each public getter first
 * resolves the IED node, then calls IsReinitializationNeeded to compare the live culture and
 * version against the values stored by the last initialization. When the cache is empty or stale,
 * it runs the initialization steps in a fixed order: directory, resource manager, terminology,
 * version. The localizer tool is fetched from the kernel on first need and reused after that.
 * Failures inside the getters are turned into a PCMToolMessage and a null return, and Dispose
 * makes both getters throw.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using DRAVEVIO.PCM.Data.EnumTypes;
using DRAVEVIO.PCM.ObjectTypes.FI.Tiger.ConPackUtilities.Utils;
using DRAVEVIO.PCM.ObjectTypes.FI.Tiger.ConPackUtilities.Utils.Extensions;
using DRAVEVIO.PCM.PCMInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.Tools.Localizer;
using DRAVEVIO.PCM.Utility.Exceptions;
using DRAVEVIO.PCM.ObjectTypes.FI.Tiger.ConPackUtilities.Interfaces;
using DRAVEVIO.PCM.Utility.Logging;

namespace DRAVEVIO.PCM.ObjectTypes.FI.Tiger
{
    internal class ResourceManagerProvider : IDisposable
    {
        private System.Resources.ResourceManager _applicationResources;
        private string _applicationResourceDir;
        /// <summary>
        /// Stays null until a culture is found. IsReinitializationNeeded compares it against the
        /// live terminology.
        /// </summary>
        private Terminology? _currentTerminoly;
        /// <summary>
        /// Filled by InitializeCurrentIedVersion and compared as a plain string. While it is null,
        /// any non-null live version counts as a change.
        /// </summary>
        private string _currentIedVersion;
        private DRAVEVIO.PCM.PCMInterfaces.Tools.Localizer.IIEDConfigurationLocalization _localizer;
        private bool _disposed = false;

        /// <summary>
        /// Gets the application design resource directory.
        /// </summary>
        /// <param name="nso">The PCM navigator structure object.</param>
        /// <returns>directory where the current resource is located</returns>
        /// <exception cref="System.ArgumentNullException">With Message nso</exception>
        public string GetApplicationDesignResourceDirectory(IPCMNavigatorStructureObject nso)
        {
            // The null check runs before the disposed check, so a null argument on a disposed
            // instance throws ArgumentNullException.
            ThrowIfArgumentNullOrObjectDisposed(nso);

            try
            {
                var iedPcmNavigatorStructureObject = GetParentIed(nso);
                // Only the directory is tested for emptiness here. Initialization still rebuilds
                // the resource manager, terminology and version together.
                if (string.IsNullOrEmpty(_applicationResourceDir) || IsReinitializationNeeded(iedPcmNavigatorStructureObject))
                {
                    InitializeApplicationDesignResources(iedPcmNavigatorStructureObject);
                }
            }
            catch (Exception e)
            {
                // Clearing the directory makes the empty-string test above force a full
                // reinitialization on the next call.
                _applicationResourceDir = null;
                new PCMToolMessage(string.Format(CultureInfo.CurrentCulture,
                  "{0}: {1} {2}", MethodBase.GetCurrentMethod().Name, e.Message, e.StackTrace), Category.Exception);
            }

            return _applicationResourceDir;
        }

        private static IPCMNavigatorStructureObject GetParentIed(IPCMNavigatorStructureObject pcmNavigatorStructureObject)
        {
            // A node that is itself an IED is used directly; any other node is resolved to its IED
            // ancestor.
            if (pcmNavigatorStructureObject.Dso.DataStructureObjectType == DataStructureObjectType.IED)
                return pcmNavigatorStructureObject;

            return pcmNavigatorStructureObject.GetParent(DataStructureObjectType.IED);
        }

        /// <summary>
        /// Gets the application design resources.
        /// </summary>
        /// <param name="nso">The PCM navigator structure object.</param>
        /// <returns>Resource manager for the current Application design</returns>
        /// <exception cref="System.ArgumentNullException">With Message nso</exception>
        public System.Resources.ResourceManager GetApplicationDesignResources(IPCMNavigatorStructureObject nso)
        {
            ThrowIfArgumentNullOrObjectDisposed(nso);
            try
            {
                var iedPcmNavigatorStructureObject = GetParentIed(nso);
                if (_applicationResources == null || IsReinitializationNeeded(iedPcmNavigatorStructureObject))
                {
                    InitializeApplicationDesignResources(iedPcmNavigatorStructureObject);
                }
            }
            catch (Exception e)
            {
                // The manager is released before the field is cleared, so resources held by a
                // partly rebuilt manager are let go. Callers receive null.
                if (_applicationResources != null)
                {
                    _applicationResources.ReleaseAllResources();
                }

                _applicationResources = null;

                new PCMToolMessage(string.Format(CultureInfo.CurrentCulture,
                    "{0}: {1} {2}", MethodBase.GetCurrentMethod().Name, e.Message, e.StackTrace), Category.Exception);
            }

            return _applicationResources;
        }

        /// <summary>
        /// Initializes the application design resources.
        /// </summary>
        /// <param name="pcmNavigatorStructureObject">The PCM navigator structure object. Expected that this parameter is a IED.</param>
        private void InitializeApplicationDesignResources(IPCMNavigatorStructureObject pcmNavigatorStructureObject)
        {
            // The order matters because InitializeResourcesManager throws unless the directory is
            // already set. Terminology and version are stored last, so if an earlier step throws,
            // the old values remain and the staleness check still fires on the next call.
            InitializeResourcesManagerDirectory(pcmNavigatorStructureObject);
            InitializeResourcesManager();
            InitializeCurrentTerminology(pcmNavigatorStructureObject);
            InitializeCurrentIedVersion(pcmNavigatorStructureObject);
        }

        private void InitializeCurrentIedVersion(IPCMNavigatorStructureObject pcmNavigatorStructureObject)
        {
            // The source order here matches GetConnPackVersion (order-code info first, then the
            // broker), so the stored value and the staleness check read the same version.
            var orderCodeVersionInfo = ConPackUtilities.ConPackUtilities.GetOrderCodeVersionInfo(pcmNavigatorStructureObject);
            if (orderCodeVersionInfo != null)
            {
                _currentIedVersion = orderCodeVersionInfo.ConPack_Version;
            }
            else
            {
                var applicationDataVersionBroker = pcmNavigatorStructureObject.PCMObjectType as IApplicationDataVersionBroker;
                if (applicationDataVersionBroker == null)
                {
                    throw new InvalidOperationException("PCMObjectType does not implement IApplicationDataVersionBroker.");
                }
                _currentIedVersion = applicationDataVersionBroker.GetApplicationDataVersion(pcmNavigatorStructureObject);
            }
        }

        private void InitializeCurrentTerminology(IPCMNavigatorStructureObject pcmNavigatorStructureObject)
        {
            if (_localizer == null)
            { 
                _localizer = GetLocalizerTool(pcmNavigatorStructureObject);
            }

            PCMCultureInfo currentCulture = _localizer.GetCurrentIEDConfigurationCulture(pcmNavigatorStructureObject);
            // With no culture, the previous terminology is kept unchanged.
            if (currentCulture == null)
                return;

            _currentTerminoly = currentCulture.Terminology;
        }

        private void InitializeResourcesManagerDirectory(IPCMNavigatorStructureObject pcmNavigatorStructureObject)
        {
            var configurationFileManager = new ConfigurationFileManager(pcmNavigatorStructureObject);
            string absoluteFilePathOfResoureManagerFile = configurationFileManager.
              GetConfigurationFilePath(ConfigurationFile.SourceStructureXml);

            // Path.GetDirectoryName returns null for a root path. For example, a file at
            // C:\cfg\x.xml yields C:\cfg.
            string resourceDirectory = Path.GetDirectoryName(absoluteFilePathOfResoureManagerFile);
            if (resourceDirectory == null)
            {
                throw new Exception("Directory not found...");
            }

            _applicationResourceDir = resourceDirectory;
        }

        private void InitializeResourcesManager()
        {
            if (string.IsNullOrEmpty(_applicationResourceDir))
            {
                throw new InvalidOperationException("InitializeResourcesManager: \"_applicationResourceDir\" must be initialized before calling this method");
            }
            // The old manager is released before it is replaced, so its resource sets are not left
            // holding files.
            if (_applicationResources != null)
            {
                _applicationResources.ReleaseAllResources();
                _applicationResources = null;
            }

            // The base name "ad" makes the manager read ad.resources and culture-specific files
            // such as ad.fi.resources from the directory. The null argument selects the default
            // ResourceSet type.
            _applicationResources = System.Resources.ResourceManager.CreateFileBasedResourceManager("ad", _applicationResourceDir, null);
        }

        private bool IsReinitializationNeeded(IPCMNavigatorStructureObject pcmNavigatorStructureObject)
        {
            if (_localizer == null)
            {
                _localizer = GetLocalizerTool(pcmNavigatorStructureObject);
            }

            PCMCultureInfo currentCulture = _localizer.GetCurrentIEDConfigurationCulture(pcmNavigatorStructureObject);
            string currentIedVersion = GetConnPackVersion(pcmNavigatorStructureObject);

            // For example, a stored terminology A with a live terminology B returns true, and a
            // stored version "1.0" with a live "1.1" also returns true. When the culture is null,
            // terminology is ignored and only the version decides.
            return ((currentCulture != null &&
              _currentTerminoly != currentCulture.Terminology) ||
              currentIedVersion != _currentIedVersion);
        }


        private static string GetConnPackVersion(IPCMNavigatorStructureObject pcmNavigatorStructureObject)
        {
            var orderCodeVersionInfo = ConPackUtilities.ConPackUtilities.GetOrderCodeVersionInfo(pcmNavigatorStructureObject);
            if (orderCodeVersionInfo != null)
            {
                return orderCodeVersionInfo.ConPack_Version;
            }

            // This fallback applies only when no order-code version info exists. An object type
            // that lacks the broker interface makes this throw, and the public getters catch it.
            var applicationDataVersionBroker = pcmNavigatorStructureObject.PCMObjectType as IApplicationDataVersionBroker;
            if (applicationDataVersionBroker == null)
            {
                throw new InvalidOperationException("PCMObjectType does not implement IApplicationDataVersionBroker.");
            }

            return applicationDataVersionBroker.GetApplicationDataVersion(pcmNavigatorStructureObject);
        }

        private static IIEDConfigurationLocalization GetLocalizerTool(IPCMNavigatorStructureObject pcmNavigatorStructureObject)
        {
            // The descriptor is looked up by the name "Localizer". A missing tool or a wrong type
            // both give null here.
            var localizationTool = pcmNavigatorStructureObject.Kernel.GetToolDescriptorInstance("Localizer") as IIEDConfigurationLocalization;
            if (localizationTool == null)
            {
                throw new Exception("Could not find IIEDConfigurationLocalization tool.");
            }

            return localizationTool;
        }

        #region IDisposable Members

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The _disposed flag makes repeated Dispose calls harmless. Only the disposing path
        /// releases the manager and clears the directory.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                if (_applicationResources != null)
                {
                    _applicationResources.ReleaseAllResources();
                    _applicationResources = null;
                }

                _applicationResourceDir = null;
            }

            _disposed = true;
        }

        #endregion

        /// <summary>
        /// Shared guard for both public getters, run before any cached state is read or rebuilt.
        /// </summary>
        private void ThrowIfArgumentNullOrObjectDisposed(IPCMNavigatorStructureObject nso)
        {
            if (nso == null)
            {
                throw new ArgumentNullException("nso");
            }

            if (_disposed)
            {
                throw new ObjectDisposedException("ResourceManagerProvider");
            }
        }
    }
}
