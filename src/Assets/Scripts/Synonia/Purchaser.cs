/*
 * Sells the paid skins through Unity IAP. Awake registers every product id as non-consumable and
 * starts initialization. OnInitialized later stores the controller and extensions that every buy,
 * restore and metadata call needs, so calls made before then only log or return null. A completed
 * purchase is matched to a skin id by its position in the product list, recorded as owned, saved
 * and then announced to listeners.
 */
using System;
using net.priririx.lines2k;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Assets.Scripts.Synonia
{
    /// <summary>
    /// The game's store over Unity IAP: the six paid skins, skins 3 to 8 in this order. A
    /// completed purchase marks its skin as owned and raises OnBuySkinCompleted.
    /// </summary>
    public class Purchaser : MonoBehaviour, IStoreListener
    {
        /// <summary>
        /// Skin id of the first product id; a product's skin id is this value plus its array index.
        /// </summary>
        private const int FirstPaidSkinId = 3;

        /// <summary>
        /// Order matters: index i unlocks skin FirstPaidSkinId + i, so reordering the ids changes
        /// which skin a purchase grants.
        /// </summary>
        private static readonly string[] SkinProductIds =
        {
            "com.norsano.twodots.talkbubble",
            "com.norsano.twodots.lonecabin",
            "com.norsano.twodots.mountain",
            "com.norsano.twodots.romantic",
            "com.norsano.twodots.skywithoutmen",
            "com.norsano.twodots.winter"
        };

        private IStoreController storeController;
        private IExtensionProvider storeExtensionProvider;

        public event Action<string> OnBuySkinCompleted;
        public event Action<bool> OnRestorePurchasesComplete;

        private void Awake()
        {
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach (var productId in SkinProductIds)
                builder.AddProduct(productId, ProductType.NonConsumable);
            UnityPurchasing.Initialize(this, builder);
        }

        public void BuyTalkingBubblesSkin() { BuyProductId(SkinProductIds[0]); }
        public void BuyLoneCabinSkin() { BuyProductId(SkinProductIds[1]); }
        public void BuyMountainSkin() { BuyProductId(SkinProductIds[2]); }
        public void BuyRomanticSkin() { BuyProductId(SkinProductIds[3]); }
        public void BuySkyWithoutMenSkin() { BuyProductId(SkinProductIds[4]); }
        public void BuyWinterSkin() { BuyProductId(SkinProductIds[5]); }

        /// <summary>
        /// Null while the store is not initialized or does not know the product.
        /// </summary>
        public ProductMetadata GetMetadataByProductId(string productId)
        {
            if (storeController == null)
                return null;
            var product = storeController.products.WithID(productId);
            return product != null ? product.metadata : null;
        }

        public void RestorePurchases()
        {
            if (storeExtensionProvider == null)
            {
                Debug.Log("RestorePurchases FAIL. Not initialized.");
                return;
            }
            // Only the Google Play extension is used; when the store answers, its result flag is
            // forwarded to OnRestorePurchasesComplete listeners.
            storeExtensionProvider.GetExtension<IGooglePlayStoreExtensions>().RestoreTransactions(result =>
            {
                if (OnRestorePurchasesComplete != null)
                    OnRestorePurchasesComplete(result);
            });
        }

        private void BuyProductId(string productId)
        {
            if (storeController == null)
            {
                Debug.Log("BuyProductID FAIL. Not initialized.");
                return;
            }
            // The outcome arrives later, through ProcessPurchase or OnPurchaseFailed.
            storeController.InitiatePurchase(productId);
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            // Until these are set, buying, restoring and metadata lookups do nothing.
            storeController = controller;
            storeExtensionProvider = extensions;
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            var productId = e.purchasedProduct.definition.id;
            // Example: the third id gives index 2, so skin 3 + 2 = 5 under key Skin_5. An id not
            // in the list gives -1 and changes nothing.
            var index = Array.IndexOf(SkinProductIds, productId);
            if (index >= 0)
            {
                // The SkinValues indexer writes the 1 straight to PlayerPrefs, and Save flushes it
                // before listeners react.
                ResourceManager.Instance.ShopSkinValues[ResourceManager.SkinValues.Key(FirstPaidSkinId + index)] = 1;
                ResourceManager.Instance.Save();
                if (OnBuySkinCompleted != null)
                    OnBuySkinCompleted(productId);
            }
            // Complete is returned for every product, listed or not, which tells the store that
            // the transaction is finished.
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            Debug.Log("OnPurchaseFailed: " + product.definition.id + ", " + failureReason);
        }
    }
}
