using UnityEngine;
using UnityEngine.Purchasing;

namespace CompleteProject
{
    /// <summary>
    /// The shop's in-app purchases, beside ShopManager: the coin packs are consumables, and a
    /// completed purchase adds the pack's coins and turns ads off.
    /// </summary>
    public class Purchaser : MonoBehaviour, IStoreListener
    {
        public static string kProductIDConsumable = "coins1";

        private IStoreController storeController;

        void Start()
        {
            // ShopManager fills its product list in its own Start, which runs before this one.
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach (string product in GetComponent<ShopManager>().PurchaseConsumableProducts)
            {
                builder.AddProduct(product, ProductType.Consumable);
            }
            UnityPurchasing.Initialize(this, builder);
        }

        /// <summary>
        /// The store's price text, or null while the store has none.
        /// </summary>
        public string getPrice(string productId)
        {
            Product product = storeController == null ? null : storeController.products.WithID(productId);
            return product == null ? null : product.metadata.localizedPriceString;
        }

        public void BuyProductID(string productId)
        {
            if (storeController == null)
            {
                print("BuyProductID: the store is not initialized");
                return;
            }
            Product product = storeController.products.WithID(productId);
            if (product != null && product.availableToPurchase)
            {
                storeController.InitiatePurchase(product);
            }
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            storeController = controller;
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            print("OnInitializeFailed: " + error);
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            if (args.purchasedProduct.definition.id == kProductIDConsumable)
            {
                // ShopManager.itemValue holds the pack's coins for this callback.
                PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins") + ShopManager.itemValue);
                PlayerPrefs.SetInt("ADSdisabled", 1);
                PlayerPrefs.Save();
                MyPlayerSettings.instance.AdsDisabled = true;
            }
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            print("OnPurchaseFailed: " + product.definition.id + ", " + failureReason);
        }
    }
}
