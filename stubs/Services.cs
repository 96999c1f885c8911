// Stand-ins for services that can't be had here: the ad SDK (Together.TGSDK), billing
// (UnityEngine.Purchasing) and leaderboards and achievements (UnityEngine.Social).
// Not the makers' code; written from what the scripts call.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Together
{
    /// <summary>Ads: one is ready after Initialize and PreloadAd; ShowAd plays it and it ends on a later frame with a reward.</summary>
    public static class TGSDK
    {
        static bool ready;
        public static Action<string> AdRewardSuccessCallback;
        public static Action<string> AdShowFailedCallback;
        /// <summary>What the game told the SDK, in order.</summary>
        public static readonly List<string> calls = new List<string>();

        public static void Initialize(string appId) { ready = false; calls.Add("Initialize " + appId); }
        public static void PreloadAd() => ready = true;
        public static bool CouldShowAd(string scene) => ready;
        public static void ShowAdScene(string scene) => calls.Add("ShowAdScene " + scene);
        public static void ReportAdRejected(string scene) => calls.Add("ReportAdRejected " + scene);

        public static void ShowAd(string scene)
        {
            ready = false;
            calls.Add("ShowAd " + scene);
            Engine.Later(() => AdRewardSuccessCallback?.Invoke(scene));
        }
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

    /// <summary>Billing: initialization succeeds; every purchase answers unpaid unless a test itself marks its product paid.</summary>
    public static class UnityPurchasing
    {
        /// <summary>Products a test has marked paid; empty otherwise.</summary>
        public static readonly HashSet<string> paidForTest = new HashSet<string>();

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) =>
            listener.OnInitialized(new Store { listener = listener }, null);

        class Store : IStoreController, IExtensionProvider
        {
            internal IStoreListener listener;

            public void InitiatePurchase(string productId)
            {
                var product = new Product { id = productId };
                if (paidForTest.Contains(productId)) listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}
