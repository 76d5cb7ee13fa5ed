using DRAVEVIO.PCM.PCMInterfaces.Tools.IEDUM;

namespace DRAVEVIO.PCM.ObjectTypes.FI.Tiger.IEDUM
{
    /// <summary>
    /// Dispatches the REF620's requests of the host's IED update manager.
    /// </summary>
    public class IEDUMDispatcher : IIEDUMDispatcher
    {
    }
}
