// Stand-ins for services that can't be had here: the ad SDK (Together.TGSDK), billing
// (UnityEngine.Purchasing) and leaderboards and achievements (UnityEngine.Social).
// Not the makers' code; written from what the scripts call.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Together
{
    /// <summary>Ads: once Initialize and PreloadAd have run, one is always ready; ShowAd plays it and it ends on a later frame with a reward.</summary>
    public static class TGSDK
    {
        static bool ready;
        public static Action<string> AdRewardSuccessCallback;
        public static Action<string> AdShowFailedCallback;

        public static void Initialize(string appId) => ready = false;
        public static void PreloadAd() => ready = true;
        public static bool CouldShowAd(string scene) => ready;
        public static void ShowAdScene(string scene) { }
        public static void ReportAdRejected(string scene) { }
        public static void ShowAd(string scene) => Engine.Later(() => AdRewardSuccessCallback?.Invoke(scene));
    }
}

namespace UnityEngine
{
    /// <summary>Leaderboards and achievements: takes each report and logs it.</summary>
    public static class Social
    {
        public static readonly List<string> reports = new List<string>();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            reports.Add("score " + board + " " + score);
            callback?.Invoke(true);
        }

        public static void ReportProgress(string achievement, double progress, Action<bool> callback)
        {
            reports.Add("progress " + achievement + " " + progress);
            callback?.Invoke(true);
        }
    }
}

namespace UnityEngine.Purchasing
{
    public enum InitializationFailureReason { PurchasingUnavailable }
    public enum PurchaseFailureReason { PaymentDeclined }
    public enum PurchaseProcessingResult { Complete, Pending }

    public class Product
    {
        public ProductDefinition definition;
    }

    public class ProductDefinition
    {
        public string id;
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public interface IExtensionProvider { }

    public interface IStoreController
    {
        void InitiatePurchase(string productId);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product item, PurchaseFailureReason r);
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();
    }

    /// <summary>Billing: initialization succeeds; every purchase answers unpaid unless a test's own call marked it paid.</summary>
    public static class UnityPurchasing
    {
        /// <summary>Set only by a test; Engine.Reset clears it.</summary>
        public static bool paidForTest;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) =>
            listener.OnInitialized(new Store { listener = listener }, null);

        class Store : IStoreController, IExtensionProvider
        {
            internal IStoreListener listener;

            public void InitiatePurchase(string productId)
            {
                var product = new Product { definition = new ProductDefinition { id = productId } };
                if (paidForTest) listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}
