// Stand-in for the Windows Runtime's Windows.Services.Store (the Microsoft Store). An app-store stand-in: it holds no add-on
// and no active licence, and a purchase request ends unpurchased, unless a test's own call sets AddOns, AddOnLicenses or PurchaseStatus.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Windows.Services.Store
{
    public class StoreContext
    {
        static readonly StoreContext current = new StoreContext();

        public static StoreContext GetDefault()
        {
            return current;
        }

        public Dictionary<string, StoreProduct> AddOns { get; } = new Dictionary<string, StoreProduct>();

        public Dictionary<string, StoreLicense> AddOnLicenses { get; } = new Dictionary<string, StoreLicense>();

        public StorePurchaseStatus PurchaseStatus { get; set; } = StorePurchaseStatus.NotPurchased;

        public Task<StoreProductQueryResult> GetAssociatedStoreProductsAsync(IEnumerable<string> productKinds)
        {
            // ExtendedError is never set here, so the query never reports failure; the Store API
            // sets it when a query fails.
            var products = AddOns.Values.Where(v => productKinds.Contains(v.ProductKind)).ToDictionary(v => v.StoreId);
            return Task.FromResult(new StoreProductQueryResult() { Products = products });
        }

        public Task<StoreAppLicense> GetAppLicenseAsync()
        {
            return Task.FromResult(new StoreAppLicense() { AddOnLicenses = new Dictionary<string, StoreLicense>(AddOnLicenses) });
        }

        public Task<StorePurchaseResult> RequestPurchaseAsync(string storeId)
        {
            var status = AddOns.ContainsKey(storeId) ? PurchaseStatus : StorePurchaseStatus.ServerError;
            return Task.FromResult(new StorePurchaseResult() { Status = status });
        }
    }

    public class StoreProduct
    {
        public string StoreId { get; set; }
        public string Title { get; set; }
        public string ProductKind { get; set; }
        public StorePrice Price { get; set; }
    }

    public class StorePrice
    {
        public string FormattedPrice { get; set; }
    }

    public class StoreProductQueryResult
    {
        public IReadOnlyDictionary<string, StoreProduct> Products { get; set; }
        public Exception ExtendedError { get; set; }
    }

    public class StoreAppLicense
    {
        public IReadOnlyDictionary<string, StoreLicense> AddOnLicenses { get; set; }
    }

    public class StoreLicense
    {
        public bool IsActive { get; set; }
        public DateTimeOffset ExpirationDate { get; set; }
    }

    public class StorePurchaseResult
    {
        public StorePurchaseStatus Status { get; set; }
    }

    /// <summary>
    /// Lacks the Store's AlreadyPurchased and NetworkError members, so neither outcome can occur
    /// here.
    /// </summary>
    public enum StorePurchaseStatus
    {
        Succeeded,
        NotPurchased,
        ServerError
    }
}
