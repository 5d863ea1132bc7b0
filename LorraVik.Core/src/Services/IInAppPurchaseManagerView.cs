/*
 * Callback target set through IInAppPurchaseService.View; it receives transaction info as text.
 */
namespace LorraVik.Core.Services
{
    public interface IInAppPurchaseManagerView
    {
        void CompletedTransaction(string info);
    }
}
