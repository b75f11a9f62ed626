// Stand-in for Unity IAP's store (UnityEngine.Purchasing): ConfigurationBuilder, UnityPurchasing,
// the store listener and controller. It has no prices and no payments: every product shows the
// same placeholder price, and every purchase fails as unpaid unless a test sets testPurchasesPay.
// The store answers on a later frame, as a real store answers asynchronously.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum InitializationFailureReason
    {
        PurchasingUnavailable
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        public PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    public interface IExtensionProvider
    {
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public class StandardPurchasingModule
    {
        private static readonly StandardPurchasingModule s_Instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return s_Instance;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        /// <summary>
        /// The product type is dropped here, unlike Unity IAP, whose ProductDefinition keeps it;
        /// every product is handled alike whatever type is passed.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            definitions.Add(new ProductDefinition(id));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>Stub only: when true, purchases succeed. Only a test sets it.</summary>
        public static bool testPurchasesPay = false;

        internal const string PLACEHOLDER_PRICE = "$0.99";

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Product[] products = builder.definitions
                .ConvertAll(definition => new Product(definition, new ProductMetadata(PLACEHOLDER_PRICE)))
                .ToArray();
            StoreController controller = new StoreController(listener, new ProductCollection(products));

            // Initialization here always succeeds and OnInitializeFailed is never called, whereas
            // Unity IAP can report a failure such as PurchasingUnavailable.
            StoreAnswer.Later(() => listener.OnInitialized(controller, controller));
        }
    }

    internal class StoreController : IStoreController, IExtensionProvider
    {
        private readonly IStoreListener m_Listener;

        public ProductCollection products { get; private set; }

        public StoreController(IStoreListener listener, ProductCollection products)
        {
            m_Listener = listener;
            this.products = products;
        }

        public void InitiatePurchase(string productId)
        {
            Product product = products.WithID(productId);
            bool pays = UnityPurchasing.testPurchasesPay;

            StoreAnswer.Later(() =>
            {
                // The value returned by ProcessPurchase is ignored here; in Unity IAP a Pending
                // result keeps the transaction open until it is confirmed.
                if (pays)
                    m_Listener.ProcessPurchase(new PurchaseEventArgs(product));
                else
                    m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            });
        }
    }

    /// <summary>
    /// A hidden kept object whose coroutines deliver the store's answers on the next frame.
    /// </summary>
    internal class StoreAnswer : MonoBehaviour
    {
        private static StoreAnswer s_Instance;

        public static void Later(Action answer)
        {
            if (s_Instance == null)
            {
                GameObject answerObject = new GameObject("UnityPurchasing");
                answerObject.hideFlags = HideFlags.HideInHierarchy;
                DontDestroyOnLoad(answerObject);
                s_Instance = answerObject.AddComponent<StoreAnswer>();
            }
            s_Instance.StartCoroutine(Answer(answer));
        }

        private static IEnumerator Answer(Action answer)
        {
            yield return null;
            answer();
        }
    }
}
