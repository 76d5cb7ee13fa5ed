using System;
using System.Diagnostics;
using DRAVEVIO.PCM.PCMInterfaces;

namespace DRAVEVIO.PCM.ObjectTypes.FI.Tiger
{
    /// <summary>
    /// This class is used to get the version number of the Application data file that is using. This version number
    /// is then used to generate paths to the application data files. The logic is based by assumption that if an NSO is
    /// selected in the COM600 product then the application data was imported to that NSO.
    /// </summary>
    class ApplicationDataVersionProvider
    {
        private string _appDataVersion;
        /// <summary>
        /// Guid of the IED NSO that the stored version belongs to. It is null until
        /// SetApplicationDataVersion is first called.
        /// </summary>
        private Guid? _iedNsoGuid;
        /// <summary>
        /// This method determines whether the application data is associated with currently selected IED.
        /// If the selected IED is not the one for which the call to <seealso ref="SetApplicationDataVersion" /> was made
        /// then <see langword="null"/> is returned. The way technical keys are written, same application data file
        /// could be used for different application options - to support this behavior we also need to check the current selected NSO.
        /// </summary>
        /// <param name="iedNso"></param>
        /// <returns></returns>
        public string GetApplicationDataVersion(IPCMNavigatorStructureObject iedNso)
        {
            if (iedNso == null) { throw new ArgumentNullException("iedNso"); }
            ThrowIfNotRunningSab(iedNso);
            // A version is bound to exactly one NSO. Asking before any set, or with a different
            // NSO, gives null rather than another NSO's version.
            if (!_iedNsoGuid.HasValue || _iedNsoGuid.Value != iedNso.GuidValue) 
            { 
                return null; 
            }
            return _appDataVersion;
        }

        /// <summary>
        /// Conditional("DEBUG") removes every call to this method, including the argument
        /// evaluation, from non-DEBUG builds, so the product family check only runs in debug
        /// builds.
        /// </summary>
        [Conditional("DEBUG")]
        private static void ThrowIfNotRunningSab(IPCMNavigatorStructureObject iedNso)
        {
            if (iedNso.Kernel.ProductFamilyCode != "COM600")
            {
                throw new InvalidOperationException(string.Format("Product \"{0}\" is not supported.", iedNso.Kernel.ProductFamilyCode));
            }
        }

        /// <summary>
        /// This method sets the application data version for the <see cref="IECObject"/>
        /// found under the selected NSO. 
        /// </summary>
        /// <param name="appDataVersion">The version of the Application data file that the product will
        /// be based on. Note that originally (FAS600 and alike) product there were two sets of application
        /// data files, one that was based on product options and the other one that was based on IED options.
        /// The later has no version number (since nothing has been changed).</param>
        public void SetApplicationDataVersion(IPCMNavigatorStructureObject iedNso, string appDataVersion)
        {
            if (iedNso == null)
            {
                throw new ArgumentNullException("iedNso");
            }

            // Rejecting empty versions means the stored value is never empty, so a null from
            // GetApplicationDataVersion always means "not set for this NSO".
            if (string.IsNullOrEmpty(appDataVersion))
            {
                throw new ArgumentException("appDataVersion");
            }
            ThrowIfNotRunningSab(iedNso);
            // Only the last NSO and version pair is kept. Setting for a second NSO makes the first
            // one return null.
            _iedNsoGuid = iedNso.GuidValue;
            _appDataVersion = appDataVersion;
        }
    }
}
