/*
 * Wraps Unity IAP for the game's products. InitializePurchasing registers a non-consumable product
 * for each hero with an unlock cost and three consumables, then waits for the store's callbacks.
 * The Buy methods store one pending callback and hero ID and start the purchase. ProcessPurchase
 * or OnPurchaseFailed later hands that pair back through AnswerPurchase. Products, getMetadata and
 * every purchase need OnInitialized to have run first.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using external;

namespace EpicBattle
{
    /// <summary>
    /// The game's store: the unlockable heroes, more gold, one more hero slot and a level unlock.
    /// Each Buy call answers its callback (heroID, success) once the store has answered. It lives
    /// on a kept object, made on first use.
    /// </summary>
    public class CustomPurchaser : Singleton<CustomPurchaser>, IStoreListener
    {
        /// <summary>
        /// Raised from OnInitialized with the product list, so screens can show prices once the
        /// store is ready.
        /// </summary>
        public delegate void InitCompletedDelegate(ProductCollection products);
        public event InitCompletedDelegate OnInitCompleted;

        /// <summary>
        /// The hero's ID fills the placeholder; for example, hero 3 becomes com.unlock.hero3.
        /// </summary>
        private const string PRODUCT_HERO_FORMAT = "com.unlock.hero{0}";
        private const string PRODUCT_GOLD = "com.unlock.gold1";
        private const string PRODUCT_SLOT = "com.unlock.addhero";
        private const string PRODUCT_LEVEL = "com.unlock.level";

        public static CustomPurchaser Instance { get { return getInstance(); } }

        private IStoreController m_StoreController;
        /// <summary>
        /// Set while Unity IAP is starting, so a second InitializePurchasing call made in that time
        /// returns. Success and failure both clear it, so a failed start can be tried again.
        /// </summary>
        private bool m_Initializing;

        // The purchase waiting for the store's answer.
        private Action<int, bool> m_PurchaseCallback;
        /// <summary>
        /// 0 for the gold, slot and level products, which belong to no hero.
        /// </summary>
        private int m_PurchaseHeroID;

        /// <summary>
        /// Valid only after OnInitialized, since m_StoreController stays null until then.
        /// </summary>
        public ProductCollection Products { get { return m_StoreController.products; } }

        public bool IsInitialized()
        {
            return m_StoreController != null;
        }

        /// <summary>
        /// Several screens ask for the store; only the first call starts it.
        /// </summary>
        public void InitializePurchasing()
        {
            if (IsInitialized() || m_Initializing)
            {
                return;
            }
            m_Initializing = true;

            ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            // Heroes first, in the model's order, which is the order of the Epic screen's pages.
            foreach (SoldierInfoModel soldier in ModelManager.getInstance().SoldierArray)
            {
                // A hero that costs nothing to unlock gets no product.
                if (soldier.CostUnlock != 0)
                {
                    builder.AddProduct(string.Format(PRODUCT_HERO_FORMAT, soldier.ID), ProductType.NonConsumable);
                }
            }
            // These three are consumable, so each can be bought again and again.
            builder.AddProduct(PRODUCT_GOLD, ProductType.Consumable);
            builder.AddProduct(PRODUCT_SLOT, ProductType.Consumable);
            builder.AddProduct(PRODUCT_LEVEL, ProductType.Consumable);

            // Unity IAP answers later through OnInitialized or OnInitializeFailed on this object.
            UnityPurchasing.Initialize(this, builder);
        }

        public ProductMetadata getMetadata(string productID)
        {
            // Same precondition as Products: the store must have finished initializing.
            return m_StoreController.products.WithID(productID).metadata;
        }

        public void BuyHero(int heroID, Action<int, bool> callback)
        {
            BuyProduct(string.Format(PRODUCT_HERO_FORMAT, heroID), heroID, callback);
        }

        public void BuyGold(Action<int, bool> callback)
        {
            BuyProduct(PRODUCT_GOLD, 0, callback);
        }

        public void BuySlot(Action<int, bool> callback)
        {
            BuyProduct(PRODUCT_SLOT, 0, callback);
        }

        public void UnlockLevel(Action<int, bool> callback)
        {
            BuyProduct(PRODUCT_LEVEL, 0, callback);
        }

        void BuyProduct(string productID, int heroID, Action<int, bool> callback)
        {
            if (!IsInitialized())
            {
                Debug.Log("Purchase failed: store not initialized");
                // Without a store, the callback is answered at once, before BuyProduct returns.
                callback(heroID, false);
                return;
            }

            // Only one purchase is held. A Buy call made before the store answers replaces the
            // earlier callback and hero ID, and the earlier callback is then never called.
            m_PurchaseCallback = callback;
            m_PurchaseHeroID = heroID;
            m_StoreController.InitiatePurchase(productID);
        }

        void AnswerPurchase(bool success)
        {
            // The field is cleared before the call, so a callback that starts another purchase
            // keeps that new callback in place.
            Action<int, bool> callback = m_PurchaseCallback;
            m_PurchaseCallback = null;
            callback(m_PurchaseHeroID, success);
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            m_StoreController = controller;
            m_Initializing = false;

            if (OnInitCompleted != null)
            {
                OnInitCompleted(controller.products);
            }
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            m_Initializing = false;
            Debug.Log("Store initialization failed: " + error);
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            Debug.Log("Purchase succeeded: " + args.purchasedProduct.definition.id);
            AnswerPurchase(true);
            // Complete tells Unity IAP the purchase has been handled, so it is not delivered to
            // ProcessPurchase again.
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            Debug.Log("Purchase failed: " + product.definition.id + ", " + failureReason);
            AnswerPurchase(false);
        }
    }
}
