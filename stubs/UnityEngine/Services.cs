// Stand-ins for the services the scripts call: Social (a local user that authenticates, with
// scores and progress stored in memory), Unity IAP (initialises with the builder's products and
// answers every purchase unpaid), Advertisement, Analytics, the Android bridge (a device with a
// package list), JsonUtility and WWW.EscapeURL. None of them reaches a server.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    internal static class Services
    {
        internal static void Reset()
        {
            Social.Reset();
            Purchasing.UnityPurchasing.initialized = false;
            Advertisements.Advertisement.shown = 0;
            Analytics.Analytics.events.Clear();
            AndroidJavaObject.galleryInserts.Clear();
            NativeShare.shared.Clear();
            Physics.Reset();
        }
    }

    public static class Social
    {
        internal static readonly LocalUser user = new LocalUser();
        public static readonly Dictionary<string, double> progress = new Dictionary<string, double>();
        public static readonly Dictionary<string, Dictionary<string, long>> boards = new Dictionary<string, Dictionary<string, long>>();
        public static ISocialPlatform Active { get { return Platform.instance; } }
        public static ILocalUser localUser { get { return user; } }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Social.progress[achievementID] = progress;
            callback?.Invoke(true);
        }
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!boards.ContainsKey(board)) boards[board] = new Dictionary<string, long>();
            boards[board][user.id] = Math.Max(score, boards[board].TryGetValue(user.id, out long old) ? old : long.MinValue);
            callback?.Invoke(true);
        }
        // Answers the board's scores best first, rank counted from 0.
        public static void LoadScores(string leaderboardID, Action<IScore[]> callback)
        {
            var scores = boards.TryGetValue(leaderboardID, out var board) ? board.OrderByDescending(s => s.Value).ToList() : new List<KeyValuePair<string, long>>();
            callback?.Invoke(scores.Select((s, i) => (IScore)new Score { userID = s.Key, value = s.Value, rank = i }).ToArray());
        }
        internal static void Reset() { user.authenticated = false; progress.Clear(); boards.Clear(); }

        class Platform : ISocialPlatform { internal static readonly Platform instance = new Platform(); }
        class Score : IScore
        {
            public string userID { get; set; }
            public long value { get; set; }
            public int rank { get; set; }
        }
        internal class LocalUser : ILocalUser
        {
            public bool authenticated { get; internal set; }
            public UserState state { get { return UserState.Online; } }
            public string id { get { return "standin-player"; } }
            public string userName { get { return "Player"; } }
            public void Authenticate(Action<bool> callback) { authenticated = true; callback?.Invoke(true); }
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        internal static readonly List<string> galleryInserts = new List<string>();
        public static IReadOnlyList<string> GalleryInserts { get { return galleryInserts; } }
        protected readonly string className;
        public AndroidJavaObject(string className) { this.className = className; }
        /// <summary>
        /// Dispose does nothing here; Unity's releases the underlying Java reference.
        /// </summary>
        public void Dispose() { }

        // A device: the activity hands out its content resolver and package manager; the package
        // manager knows the packages in StandIn.InstalledPackages and throws for the others.
        public T Call<T>(string methodName, params object[] args)
        {
            switch (className + "." + methodName)
            {
                case "activity.getContentResolver": return (T)(object)new AndroidJavaObject("contentResolver");
                case "activity.getPackageManager": return (T)(object)new AndroidJavaObject("packageManager");
                case "packageManager.getApplicationInfo":
                    // A missing package throws a plain Exception that only names the Java
                    // exception in its message, so a catch for AndroidJavaException will not see
                    // it, unlike on a Unity device.
                    if (!StandIn.InstalledPackages.Contains((string)args[0])) throw new Exception("android.content.pm.PackageManager$NameNotFoundException: " + args[0]);
                    return (T)(object)new AndroidJavaObject("applicationInfo");
            }
            throw new Exception("no such Java method: " + className + "." + methodName);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
        public T GetStatic<T>(string fieldName)
        {
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity") return (T)(object)new AndroidJavaObject("activity");
            throw new Exception("no such Java field: " + className + "." + fieldName);
        }
        public T CallStatic<T>(string methodName, params object[] args)
        {
            if (className == "android.provider.MediaStore$Images$Media" && methodName == "insertImage")
            {
                galleryInserts.Add((string)args[1]);
                return (T)(object)("content://media/external/images/media/" + galleryInserts.Count);
            }
            throw new Exception("no such Java method: " + className + "." + methodName);
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        /// <summary>
        /// System.Text.Json fills public fields and public settable properties but skips private
        /// fields marked [SerializeField], which Unity's JsonUtility fills.
        /// </summary>
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
    }

    public class WWW
    {
        public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public enum UserState { Online, Offline, Playing, Busy }
    public interface ISocialPlatform { }
    public interface ILocalUser
    {
        bool authenticated { get; }
        UserState state { get; }
        string id { get; }
        string userName { get; }
        void Authenticate(Action<bool> callback);
    }
    public interface IScore
    {
        string userID { get; }
        long value { get; }
        int rank { get; }
    }
}

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        internal static int shown;
        public static int ShownCount { get { return shown; } }
        /// <summary>
        /// Ads are always ready and Show only counts; nothing loads or plays, whereas Unity Ads
        /// reports not ready until an ad has loaded.
        /// </summary>
        public static bool IsReady() { return true; }
        public static void Show() { shown++; }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }
    public static class Analytics
    {
        internal static readonly List<(string, IDictionary<string, object>)> events = new List<(string, IDictionary<string, object>)>();
        public static IReadOnlyList<(string, IDictionary<string, object>)> Events { get { return events; } }
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            events.Add((customEventName, new Dictionary<string, object>(eventData)));
            // Every event is accepted with Ok here, with no limits on count or size as in Unity
            // Analytics.
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule { }
}

namespace UnityEngine.Purchasing
{
    using UnityEngine.Purchasing.Extension;

    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new Product(new ProductDefinition(id, type)));
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }
        public ProductDefinition(string id, ProductType type) { this.id = storeSpecificId = id; this.type = type; }
    }
    public class ProductMetadata { public string localizedPriceString { get; internal set; } }
    public class Product
    {
        public ProductDefinition definition { get; }
        // No store answers with prices here, so there are no price strings.
        public ProductMetadata metadata { get; } = new ProductMetadata();
        public bool availableToPurchase { get { return true; } }
        public Product(ProductDefinition definition) { this.definition = definition; }
    }
    public class ProductCollection
    {
        readonly List<Product> all;
        internal ProductCollection(List<Product> all) { this.all = all; }
        public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
    }
    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
    }

    public interface IExtensionProvider { }
    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }
    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public static class UnityPurchasing
    {
        internal static bool initialized;
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            initialized = true;
            // OnInitialized runs before Initialize returns; Unity IAP calls it later,
            // asynchronously, so state set after calling Initialize is not yet there when the
            // callback runs here.
            listener.OnInitialized(new Store(listener, builder.products), new Extensions());
        }

        // The store answers every purchase unpaid.
        class Store : IStoreController
        {
            readonly IStoreListener listener;
            public ProductCollection products { get; }
            internal Store(IStoreListener listener, List<Product> all) { this.listener = listener; products = new ProductCollection(all); }
            public void InitiatePurchase(Product product) { listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); }
        }
        class Extensions : IExtensionProvider { }
    }
}
