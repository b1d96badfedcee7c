// Plain stand-in for VoxelBusters Native Plugins: billing answers unpaid (only a test's own call may set a purchase
// to succeed); the cloud store keeps its values in the JSON file named by the setting CLOUD_FILE.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace VoxelBusters.NativePlugins
{
    public class BillingProduct
    {
        public string ProductIdentifier { get; set; }
        public string LocalizedPrice { get; set; }
        public string Name { get; set; }
    }

    public enum eBillingTransactionState { PURCHASED, FAILED, RESTORED }

    public class BillingTransaction
    {
        public string ProductIdentifier { get; internal set; }
        public eBillingTransactionState TransactionState { get; internal set; }
        public string Error { get; internal set; }
    }

    public class Billing
    {
        /// <summary>Set only by a test's own call: the next purchases succeed. Otherwise every purchase is unpaid.</summary>
        public bool TestPurchasesSucceed;
        public event Action<BillingProduct[], string> DidFinishProductsRequestEvent;
        public event Action<BillingTransaction> DidFinishTransactionEvent;
        public event Action<BillingTransaction[], string> DidFinishRestoringPurchasesEvent;

        /// <summary>
        /// Answers at once with the products it was given, putting "-" where a price is missing,
        /// where the plugin asks the platform store for them.
        /// </summary>
        public void RequestForBillingProducts(BillingProduct[] products)
        {
            foreach (var p in products) if (p.LocalizedPrice == null) p.LocalizedPrice = "-";
            DidFinishProductsRequestEvent?.Invoke(products, null);
        }

        public void BuyProduct(BillingProduct product)
        {
            bool paid = TestPurchasesSucceed;
            DidFinishTransactionEvent?.Invoke(new BillingTransaction
            {
                ProductIdentifier = product.ProductIdentifier,
                TransactionState = paid ? eBillingTransactionState.PURCHASED : eBillingTransactionState.FAILED,
                Error = paid ? null : "unpaid"
            });
        }

        public void RestorePurchases() { DidFinishRestoringPurchasesEvent?.Invoke(new BillingTransaction[0], null); }
    }

    public class CloudServices
    {
        private static string FilePath
        {
            get { return Environment.GetEnvironmentVariable("CLOUD_FILE") is string s && s.Length > 0 ? s : "cloud.json"; }
        }

        /// <summary>
        /// Has an empty body here. Values are not synced with the platform's cloud store: each get
        /// and set reads the whole file again.
        /// </summary>
        public void Initialise() { }

        private static Dictionary<string, string> Read()
        {
            return File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
        }

        public void SetString(string key, string value)
        {
            var d = Read();
            d[key] = value;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(d));
        }

        public string GetString(string key) { return Read().TryGetValue(key, out var v) ? v : null; }
    }
}

public static class NPBinding
{
    public static readonly VoxelBusters.NativePlugins.Billing Billing = new VoxelBusters.NativePlugins.Billing();
    public static readonly VoxelBusters.NativePlugins.CloudServices CloudServices = new VoxelBusters.NativePlugins.CloudServices();
}
