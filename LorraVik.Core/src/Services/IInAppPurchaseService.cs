using System.Collections.Generic;
using System.Threading.Tasks;

namespace LorraVik.Core.Services
{
    /// <summary>
    /// Store purchase contract. Product queries and purchases report success as a bool, and
    /// completed transactions reach the View callback.
    /// </summary>
    public interface IInAppPurchaseService
    {
        IInAppPurchaseManagerView View { get; set; }

        Task<bool> RequestProductsInformation(List<string> productIds);

        Task<bool> PurchaseProduct(string productId);

        Task RestorePreviousPurchases();

        void Initialize();

    }
}
