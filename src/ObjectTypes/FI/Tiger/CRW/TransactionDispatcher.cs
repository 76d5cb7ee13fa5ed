using DRAVEVIO.PCM.PCMInterfaces.Tools.CRW;

namespace DRAVEVIO.PCM.ObjectTypes.FI.Tiger.CRW
{
    /// <summary>
    /// Dispatches the REF620's read/write transactions of the host's CRW tool.
    /// </summary>
    public class TransactionDispatcher : ITransactionDispatcher
    {
    }
}
