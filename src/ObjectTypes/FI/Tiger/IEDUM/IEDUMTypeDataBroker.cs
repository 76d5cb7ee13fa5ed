using DRAVEVIO.PCM.PCMInterfaces.Tools.IEDUM;

namespace DRAVEVIO.PCM.ObjectTypes.FI.Tiger.IEDUM
{
    /// <summary>
    /// Hands the REF620's type data to the host's IED update manager.
    /// </summary>
    public class IEDUMTypeDataBroker : IIEDUMTypeDataBroker
    {
    }
}
