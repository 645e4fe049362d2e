// Stand-in for Unity's Android bridge and for the Java classes the game reaches through it: the
// device locale and the Brirevio SDK's Android side (sign-in, ads, billing). No store is reached:
// billing answers unpaid, ads are shown as log lines.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine.JavaStandIns;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal readonly object target;
        internal AndroidJavaObject(object target) { this.target = target; }

        public void Call(string methodName, params object[] args) { Invoke(target, target.GetType(), methodName, args); }
        public T Call<T>(string methodName, params object[] args) => Wrap<T>(Invoke(target, target.GetType(), methodName, args));
        /// <summary>
        /// Does nothing here; Unity's Dispose releases the Java reference.
        /// </summary>
        public void Dispose() { }

        internal static object Invoke(object on, Type type, string methodName, object[] args)
        {
            // The first method with this name and argument count is taken, whatever the argument
            // types; Unity picks the Java method by its signature.
            var method = type.GetMethods().First(m => m.Name == methodName && m.GetParameters().Length == args.Length);
            return method.Invoke(on, args.Select(a => a is AndroidJavaObject o ? o.target : a).ToArray());
        }

        internal static T Wrap<T>(object value) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(value) : (T)value;
    }

    /// <summary>A Java class that this stand-in doesn't know throws, as off Android.</summary>
    public class AndroidJavaClass : AndroidJavaObject
    {
        static readonly Dictionary<string, Type> classes = new Dictionary<string, Type>
        {
            { "com.unity3d.player.UnityPlayer", typeof(UnityPlayer) },
            { "com.brirevio.sdk.BrirevioSDK", typeof(Sdk) },
            { "com.brirevio.sdk.plugin.BrirevioAds", typeof(Ads) },
            { "com.brirevio.sdk.plugin.BrirevioNotification", typeof(Notification) },
            { "java.util.Locale", typeof(Locale) },
        };

        readonly Type type;

        public AndroidJavaClass(string className) : base(null)
        {
            if (!classes.TryGetValue(className.Replace('/', '.'), out type))
                throw new Exception("java.lang.ClassNotFoundException: " + className);
        }

        public T CallStatic<T>(string methodName, params object[] args) => Wrap<T>(Invoke(null, type, methodName, args));
        public T GetStatic<T>(string fieldName) => Wrap<T>(type.GetField(fieldName).GetValue(null));
    }

    /// <summary>The Java side calls its methods by name.</summary>
    public class AndroidJavaProxy
    {
        public AndroidJavaProxy(string javaInterface) { }

        public virtual object Invoke(string methodName, object[] args)
            => GetType().GetMethod(methodName).Invoke(this, args.Select(a => a == null || a is string ? a : new AndroidJavaObject(a)).ToArray());
    }
}

namespace UnityEngine.JavaStandIns
{
    class UnityPlayer
    {
        public static object currentActivity = new object();
    }

    class Locale
    {
        public static Locale US = new Locale(new CultureInfo("en-US"));
        readonly CultureInfo culture;
        Locale(CultureInfo culture) { this.culture = culture; }
        public static Locale getDefault() => new Locale(CultureInfo.CurrentUICulture);
        /// <summary>
        /// inLocale is ignored here; Java names the language in inLocale.
        /// </summary>
        public string getDisplayLanguage(Locale inLocale) => Application.LanguageName(culture);
    }

    class Sdk
    {
        static readonly Sdk instance = new Sdk();
        public static Sdk getInstance() => instance;

        /// <summary>Signs in a guest.</summary>
        public void init(object activity, AndroidJavaProxy listener) { listener.Invoke("onInitialized", new object[] { new User() }); }
        public bool isSupport(string feature) => false;
        public void exit() { Application.Quit(); }
        public bool isAdsEnabled() => true;

        public void pay(string productId, string userId, AndroidJavaProxy listener)
        {
            listener.Invoke("onPayFailed", new object[] { "no store on this device: " + productId + " is not paid" });
        }

        public void queryInventory(string userId, object extra, AndroidJavaProxy listener)
        {
            listener.Invoke("onSuccess", new object[] { new Inventory() });
        }

        public void consumePurchase(string productId, string cpOrderId, AndroidJavaProxy listener)
        {
            listener.Invoke("onFailure", new object[] { "no purchase of " + productId + " to consume" });
        }
    }

    class User
    {
        public string getUserId() => "guest";
        public string getUserName() => "Guest";
        public string getUserToken() => "";
    }

    class Inventory
    {
        public JavaList getPurchaseInfos() => new JavaList();
    }

    class JavaList
    {
        readonly List<object> items = new List<object>();
        public int size() => items.Count;
        public object get(int index) => items[index];
    }

    class Ads
    {
        static readonly Ads instance = new Ads();
        public static Ads getInstance() => instance;
        public void bannerAd() { Debug.Log("[ad] banner"); }
        public void interstitialAd() { Debug.Log("[ad] interstitial"); }

        public void rewardedVideoAd(AndroidJavaProxy listener)
        {
            Debug.Log("[ad] rewarded video");
            listener.Invoke("onAdsLoaded", new object[0]);
            listener.Invoke("onAdsComplete", new object[0]);
        }
    }

    class Notification
    {
        static readonly Notification instance = new Notification();
        public static Notification getInstance() => instance;
        public void showMoregame() { Debug.Log("[sdk] more games"); }
    }
}
