using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Billing;
using LorraVik.Core.Services;
using MvvmCross.Platform;

namespace LorraVik.Droid.Services
{
    /// <summary>
    /// Purchases through Google Play billing from the activity in front. Whatever billing answers
    /// is reported to View, which hides the purchase progress.
    /// </summary>
    public class InAppPurchaseService : IInAppPurchaseService
    {
        BillingClient mBillingClient;

        public IInAppPurchaseManagerView View { get; set; }

        /// <summary>
        /// The billing client offers no product details here, so there is nothing to report.
        /// </summary>
        public Task<bool> RequestProductsInformation(List<string> productIds)
        {
            return Task.FromResult(false);
        }

        public async Task<bool> PurchaseProduct(string productId)
        {
            Initialize();
            var paid = await mBillingClient.Purchase(Mvx.Resolve<IDroidService>().CurrentContext as Activity, productId);
            View?.CompletedTransaction(productId + (paid ? " paid" : " unpaid"));
            return paid;
        }

        /// <summary>
        /// The billing client keeps no purchase history, so there is nothing to restore.
        /// </summary>
        public Task RestorePreviousPurchases()
        {
            return Task.CompletedTask;
        }

        public void Initialize()
        {
            mBillingClient = mBillingClient ?? new BillingClient(Application.Context);
        }
    }
}
