/*
 * Connects the shop to the store plug-in. Awake subscribes to three Billing events, and OnDestroy
 * removes the same three. RequestBillingProducts asks for the product IDs, and a reply without an
 * error fills ProductsList. BuyProductID records the ShopData and raises IsDoingPurchase.
 * OnTransactionFinished then either grants that item through ShopManager or shows a failure box,
 * and clears the flag in both cases. A restore only reports success or failure in a message box.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;

/// <summary>
/// Scene singleton wrapping the store (NPBinding.Billing): the product list, purchases and restores. A paid
/// purchase is granted through the shop.
/// </summary>
public class InAppPurchaseManager : MonoBehaviour
{
    /// <summary>
    /// The product requests are built in this order, one BillingProduct for each ID.
    /// </summary>
    private static readonly string[] ProductIDs =
        { "bmr.diamond_1k", "bmr.diamond_4k", "bmr.diamond_15k", "bmr.gold_2x", "bmr.soul_2x", "bmr.refine_2x", "bmr.diamond_2x" };

    private static InAppPurchaseManager instance;
    public static InAppPurchaseManager Instance { get { return instance; } }

    /// <summary>True while a purchase runs.</summary>
    public static bool IsDoingPurchase = false;

    public bool isInitProductsList = false;
    /// <summary>
    /// The list starts as an empty array rather than null. Until a product request succeeds,
    /// Array.Find in BuyProductID simply finds nothing.
    /// </summary>
    public BillingProduct[] ProductsList = new BillingProduct[0];

    private ShopData purchaseData;

    void Awake()
    {
        instance = this;
        IsDoingPurchase = false;
        NPBinding.Billing.DidFinishProductsRequestEvent += OnProductsRequested;
        NPBinding.Billing.DidFinishTransactionEvent += OnTransactionFinished;
        NPBinding.Billing.DidFinishRestoringPurchasesEvent += OnRestoreFinished;
    }

    void OnDestroy()
    {
        NPBinding.Billing.DidFinishProductsRequestEvent -= OnProductsRequested;
        NPBinding.Billing.DidFinishTransactionEvent -= OnTransactionFinished;
        NPBinding.Billing.DidFinishRestoringPurchasesEvent -= OnRestoreFinished;
        instance = null;
    }

    public void RequestBillingProducts()
    {
        BillingProduct[] products = new BillingProduct[ProductIDs.Length];
        for (int i = 0; i < products.Length; i++)
            products[i] = new BillingProduct { ProductIdentifier = ProductIDs[i] };

        NPBinding.Billing.RequestForBillingProducts(products);
    }

    public void RequestRestore()
    {
        NPBinding.Billing.RestorePurchases();
    }

    public void BuyProductID(string _productID, ShopData _data)
    {
        IsDoingPurchase = true;
        purchaseData = _data;

        // A product missing from the received list still gets bought, as a new BillingProduct that
        // carries only the identifier.
        BillingProduct product = System.Array.Find(ProductsList, p => p.ProductIdentifier == _productID)
            ?? new BillingProduct { ProductIdentifier = _productID };

        NPBinding.Billing.BuyProduct(product);
    }

    private void OnProductsRequested(BillingProduct[] _products, string _error)
    {
        // On an error reply, ProductsList keeps its previous contents and isInitProductsList is
        // left unchanged.
        if (_error != null) return;

        ProductsList = _products;
        isInitProductsList = true;
    }

    private void OnTransactionFinished(BillingTransaction _transaction)
    {
        // The pending item is taken and cleared first. A later transaction event with no new
        // BuyProductID then finds null and shows the failure message instead of granting anything
        // again.
        ShopData data = purchaseData;
        purchaseData = null;

        // The item is granted only when the state is PURCHASED and a ShopData was recorded. Every
        // other state, or a missing item, ends in the failure box.
        if (_transaction.TransactionState == eBillingTransactionState.PURCHASED && data != null)
            ShopManager.Instance.GetShopItem(ref data);
        else
            UI_MsgWindow.Instance.ShowMsgBox_OK(DB.DB_TextData["#fail_purchase"], null, 500, 400);

        IsDoingPurchase = false;
    }

    private void OnRestoreFinished(BillingTransaction[] _transactions, string _error)
    {
        UI_MsgWindow.Instance.ShowMsgBox_OK(DB.DB_TextData[_error == null ? "#msg_restore_done" : "#fail_purchase"], null, 500, 400);
    }
}
