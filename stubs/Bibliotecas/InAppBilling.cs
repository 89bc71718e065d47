// Stand-in for Plugin.InAppBilling, the store's billing service. It answers unpaid: there are no
// products and no purchases, and a purchase gives nothing back, unless a test's own call fills
// Products, Purchases or PaidProducts.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.InAppBilling.Abstractions;

namespace Plugin.InAppBilling.Abstractions
{
    public enum ItemType { InAppPurchase }

    public enum PurchaseError
    {
        BillingUnavailable, DeveloperError, ItemUnavailable, GeneralError, UserCancelled, AppStoreUnavailable,
        PaymentNotAllowed, PaymentInvalid, InvalidProduct, ProductRequestFailed, RestoreFailed, ServiceUnavailable,
        AlreadyOwned, NotOwned
    }

    public class InAppBillingPurchaseException : Exception
    {
        public PurchaseError PurchaseError { get; }
        public InAppBillingPurchaseException(PurchaseError error) : base(error.ToString()) { PurchaseError = error; }
    }

    public class InAppBillingPurchase
    {
        public string ProductId { get; set; }
        public string PurchaseToken { get; set; }
    }

    public class InAppBillingProduct
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string ProductId { get; set; }
        public string LocalizedPrice { get; set; }
    }

    public interface IInAppBilling
    {
        bool InTestingMode { get; set; }
        Task<bool> ConnectAsync();
        Task DisconnectAsync();
        Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds);
        Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType);
        Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string payload, object verifyPurchase = null);
        Task<InAppBillingPurchase> ConsumePurchaseAsync(string productId, string purchaseToken);
    }
}

namespace Plugin.InAppBilling
{
    public static class CrossInAppBilling
    {
        /// <summary>
        /// Current is typed as BillingStandIn, not as IInAppBilling like the plugin's
        /// CrossInAppBilling.Current, so a test can reach Products, Purchases and PaidProducts
        /// through it.
        /// </summary>
        public static BillingStandIn Current { get; } = new BillingStandIn();
    }

    public class BillingStandIn : IInAppBilling
    {
        /// <summary>Products the store sells; empty unless a test adds some.</summary>
        public List<InAppBillingProduct> Products { get; } = new List<InAppBillingProduct>();

        /// <summary>Purchases the store account holds; empty unless a test adds some or pays one.</summary>
        public List<InAppBillingPurchase> Purchases { get; } = new List<InAppBillingPurchase>();

        /// <summary>Products whose purchase a test has paid; every other purchase gives nothing.</summary>
        public HashSet<string> PaidProducts { get; } = new HashSet<string>();

        public bool InTestingMode { get; set; }

        /// <summary>
        /// This always connects, while the plugin's connection to the store service can fail and
        /// return false.
        /// </summary>
        public Task<bool> ConnectAsync() => Task.FromResult(true);

        public Task DisconnectAsync() => Task.CompletedTask;

        public Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds)
        {
            lock (Products) return Task.FromResult<IEnumerable<InAppBillingProduct>>(Products.Where(p => productIds.Contains(p.ProductId)).ToList());
        }

        public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType)
        {
            lock (Products) return Task.FromResult<IEnumerable<InAppBillingPurchase>>(Purchases.ToList());
        }

        public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string payload, object verifyPurchase = null)
        {
            lock (Products)
            {
                // The plugin opens the store's purchase flow, but here a purchase succeeds only
                // for a product marked in PaidProducts. Removing the mark lets each mark pay for
                // one purchase, so a second call for the same product gives null.
                if (!PaidProducts.Remove(productId)) return Task.FromResult<InAppBillingPurchase>(null);
                var compra = new InAppBillingPurchase { ProductId = productId, PurchaseToken = Guid.NewGuid().ToString("N") };
                Purchases.Add(compra);
                return Task.FromResult(compra);
            }
        }

        public Task<InAppBillingPurchase> ConsumePurchaseAsync(string productId, string purchaseToken)
        {
            lock (Products)
            {
                var compra = Purchases.FirstOrDefault(p => p.ProductId == productId && p.PurchaseToken == purchaseToken);
                if (compra == null) throw new InAppBillingPurchaseException(PurchaseError.NotOwned);
                Purchases.Remove(compra);
                return Task.FromResult(compra);
            }
        }
    }
}
