/*
 * Wraps an Android Java SDK for Unity. A persistent singleton component forwards init, payment,
 * inventory, consume, ad and more-games calls to three Java singletons through JNI, and
 * AndroidJavaProxy classes receive the Java callbacks. For payment, query, consume and rewarded
 * ads, the caller's listener is not handed to Java; a new proxy is, and its callbacks put closures
 * on a concurrent queue that Update empties on the main thread, where the caller's actions run.
 * The data classes copy Java result objects into strings through their getters. The CASE_TYPE enum
 * used for text casing is declared here too.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Numbering starts at 1, so LOWER is 2, UPPER 3 and UNFORMATTED 4, and default(CASE_TYPE), which
/// is 0, matches no member; SetLocalizedText sends UNFORMATTED and any unnamed value to its
/// unformatted branch.
/// </summary>
public enum CASE_TYPE
{
    UPPER_FIRST = 1,
    LOWER,
    UPPER,
    UNFORMATTED,
}

namespace com.brirevio.sdk
{
    public class BrirevioSDK : MonoBehaviour
    {
        /// <summary>
        /// Set by GetInstance; the queue is only drained while this component exists and updates.
        /// </summary>
        private static BrirevioSDK instance;

        /// <summary>
        /// Listeners enqueue from the SDK's threads while Update drains on the main thread.
        /// </summary>
        private System.Collections.Concurrent.ConcurrentQueue<System.Action> queue = new System.Collections.Concurrent.ConcurrentQueue<System.Action>();

        /// <summary>
        /// Creates the GameObject lazily on first call; DontDestroyOnLoad keeps it, and with it the
        /// Update drain, alive across scene loads.
        /// </summary>
        public static BrirevioSDK GetInstance()
        {
            if (instance == null)
            {
                var go = new GameObject("BrirevioSDK");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<BrirevioSDK>();
            }

            return instance;
        }

        /// <summary>
        /// Unlike the other calls, Init hands the caller's listener straight to Java, so its
        /// actions are not deferred through the queue.
        /// </summary>
        public void Init(IInitListener initListener)
        {
            // The using block releases the local reference to the current Unity activity once init
            // has been called.
            using (var playerObj = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity"))
            {
                sdkObj.Call("init", playerObj, initListener);
            }
        }

        public bool ShouldUseSDKExit()
        {
            // Asks the Java side whether the "exit" feature is supported.
            return sdkObj.Call<bool>("isSupport", "exit");
        }

        public void Exit()
        {
            sdkObj.Call("exit");
        }

        public void Pay(string productId, string userId, IPayListener payListener)
        {
            // The caller's listener is only captured; its action fields are read when the closure
            // runs in Update, so a field reassigned before then decides what runs, and a null
            // field there throws.
            sdkObj.Call("pay", productId, userId, new IPayListener(payResult =>
            {
                queue.Enqueue(() =>
                {
                    payListener.onPaidAction(payResult);
                });
            }, message =>
            {
                queue.Enqueue(() =>
                {
                    payListener.onPayFailedAction(message);
                });
            }));
        }

        public void QueryInventory(string userId, IQueryListener queryListener)
        {
            // The second argument is passed to Java as null.
            sdkObj.Call("queryInventory", userId, null, new IQueryListener(purchaseInfos =>
            {
                queue.Enqueue(() =>
                {
                    queryListener.onSuccessAction(purchaseInfos);
                });
            }, message =>
            {
                queue.Enqueue(() =>
                {
                    queryListener.onFailureAction(message);
                });
            }));
        }

        public void ConsumePurchase(string productId, string cpOrderId, IConsumeListener consumeListener)
        {
            sdkObj.Call("consumePurchase", productId, cpOrderId, new IConsumeListener(() =>
            {
                queue.Enqueue(() =>
                {
                    consumeListener.onSuccessAction();
                });
            }, message =>
            {
                queue.Enqueue(() =>
                {
                    consumeListener.onFailureAction(message);
                });
            }));
        }

        public void ConsumePurchase(PurchaseInfo purchaseInfo, IConsumeListener consumeListener)
        {
            // The inner overload enqueues again, but Update keeps dequeuing until the queue is
            // empty, so the caller's action still runs in the same Update as the first closure.
            ConsumePurchase(purchaseInfo.productId, purchaseInfo.cpOrderId, new IConsumeListener(() =>
            {
                queue.Enqueue(() =>
                {
                    consumeListener.onSuccessAction();
                });
            }, message =>
            {
                queue.Enqueue(() =>
                {
                    consumeListener.onFailureAction(message);
                });
            }));
        }

        public bool IsAdsEnabled()
        {
            // Ads and payments use different Java objects: this check goes to sdkObj, while the ad
            // calls below go to adsObj.
            return sdkObj.Call<bool>("isAdsEnabled");
        }

        public void BannerAd()
        {
            adsObj.Call("bannerAd");
        }

        public void InterstitialAd()
        {
            adsObj.Call("interstitialAd");
        }

        public void RewardedVideoAd(IAdsListener listener)
        {
            // Both the loaded and the completed callbacks are queued, so a rewarded video reports
            // through Update in the order Java called them.
            adsObj.Call("rewardedVideoAd", new IAdsListener(() =>
            {
                queue.Enqueue(() =>
                {
                    listener.onAdsLoadedAction();
                });
            }, () =>
            {
                queue.Enqueue(() =>
                {
                    listener.onAdsCompleteAction();
                });
            }));
        }

        public void MoreGame()
        {
            pushObj.Call("showMoregame");
        }

        /// <summary>
        /// Lets any code, from any thread, schedule work to run in this component's next Update.
        /// </summary>
        public void Push(System.Action action)
        {
            queue.Enqueue(action);
        }

        private void Update()
        {
            System.Action action;
            // Actions enqueued while draining run in the same frame; an exception thrown by an
            // action leaves Update, and the remaining items wait for the next frame.
            while (queue.TryDequeue(out action))
            {
                action.Invoke();
            }
        }

        // static readonly
        private static readonly AndroidJavaObject sdkObj = new AndroidJavaClass("com.brirevio.sdk.BrirevioSDK").CallStatic<AndroidJavaObject>("getInstance");
        /// <summary>
        /// The three Java singletons are fetched by static getInstance calls during type
        /// initialization, before any of them is first used, so this class needs the Android Java
        /// runtime.
        /// </summary>
        private static readonly AndroidJavaObject adsObj = new AndroidJavaClass("com.brirevio.sdk.plugin.BrirevioAds").CallStatic<AndroidJavaObject>("getInstance");
        private static readonly AndroidJavaObject pushObj = new AndroidJavaClass("com.brirevio.sdk.plugin.BrirevioNotification").CallStatic<AndroidJavaObject>("getInstance");
    }

    /// <summary>
    /// AndroidJavaProxy routes Java interface calls to C# methods of the same name, so onAdsLoaded
    /// and onAdsComplete must keep these exact names; a null action is skipped.
    /// </summary>
    public class IAdsListener : AndroidJavaProxy
    {
        public System.Action onAdsLoadedAction;
        public System.Action onAdsCompleteAction;

        public IAdsListener(System.Action onAdsLoadedAction, System.Action onAdsCompleteAction) : base("com.brirevio.sdk.IAdsListener")
        {
            this.onAdsLoadedAction = onAdsLoadedAction;
            this.onAdsCompleteAction = onAdsCompleteAction;
        }

        public void onAdsLoaded()
        {
            if (this.onAdsLoadedAction != null)
            {
                this.onAdsLoadedAction();
            }
        }

        public void onAdsComplete()
        {
            if (this.onAdsCompleteAction != null)
            {
                this.onAdsCompleteAction();
            }
        }
    }

    /// <summary>
    /// Same pattern for consuming a purchase: Java calls onSuccess or onFailure by name, and each
    /// forwards to its action if one is set.
    /// </summary>
    public class IConsumeListener : AndroidJavaProxy
    {
        public System.Action onSuccessAction;
        public System.Action<string> onFailureAction;

        public IConsumeListener(System.Action onSuccessAction, System.Action<string> onFailureAction) : base("com.brirevio.sdk.IConsumeListener")
        {
            this.onSuccessAction = onSuccessAction;
            this.onFailureAction = onFailureAction;
        }

        public void onSuccess()
        {
            if (this.onSuccessAction != null)
            {
                this.onSuccessAction();
            }
        }

        public void onFailure(string message)
        {
            if (this.onFailureAction != null)
            {
                this.onFailureAction(message);
            }
        }
    }

    /// <summary>
    /// The action fields are internal, so code outside this assembly can only set them through the
    /// constructor.
    /// </summary>
    public class IInitListener : AndroidJavaProxy
    {
        // 初始化成功回调内部变量
        internal System.Action<UserInfo> onInitializedAction;
        // 初始化失败回调内部变量
        internal System.Action<string> onInitializeFailedAction;

        // 初始化方法 构造体
        public IInitListener(System.Action<UserInfo> onInitializedAction, System.Action<string> onInitializeFailedAction) : base("com.brirevio.sdk.IInitListener")
        {
            this.onInitializedAction = onInitializedAction;
            this.onInitializeFailedAction = onInitializeFailedAction;
        }

        // 初始化成功回调方法
        public void onInitialized(AndroidJavaObject userInfo)
        {
            Debug.Log("[ATSDK] onInitialized");
            if (this.onInitializedAction != null)
            {
                // The Java user object is copied into a UserInfo before the action sees it.
                this.onInitializedAction(UserInfo.FromJavaObject(userInfo));
            }
        }

        // 初始化失败回调方法
        public void onInitializeFailed(string message)
        {
            Debug.Log("[ATSDK] onInitializeFailed");
            if (this.onInitializeFailedAction != null)
            {
                this.onInitializeFailedAction(message);
            }
        }
    }

    /// <summary>
    /// Each callback logs, then converts the Java result into a PayResult or passes the failure
    /// message on.
    /// </summary>
    public class IPayListener : AndroidJavaProxy
    {
        public System.Action<PayResult> onPaidAction;
        public System.Action<string> onPayFailedAction;

        public IPayListener(System.Action<PayResult> onPaidAction, System.Action<string> onPayFailedAction) : base("com.brirevio.sdk.IPayListener")
        {
            this.onPaidAction = onPaidAction;
            this.onPayFailedAction = onPayFailedAction;
        }

        public void onPaid(AndroidJavaObject payResult)
        {
            Debug.Log("[ATSDK] onPaid");
            if (this.onPaidAction != null)
            {
                this.onPaidAction(PayResult.FromJavaObject(payResult));
            }
        }

        public void onPayFailed(string message)
        {
            Debug.Log("[ATSDK] onPayFailed");
            if (this.onPayFailedAction != null)
            {
                this.onPayFailedAction(message);
            }
        }
    }

    public class IQueryListener : AndroidJavaProxy
    {
        public System.Action<List<PurchaseInfo>> onSuccessAction;
        public System.Action<string> onFailureAction;

        public IQueryListener(System.Action<List<PurchaseInfo>> onSuccessAction, System.Action<string> onFailureAction) : base("com.brirevio.sdk.IQueryListener")
        {
            this.onSuccessAction = onSuccessAction;
            this.onFailureAction = onFailureAction;
        }

        public void onSuccess(AndroidJavaObject inventoryObj)
        {
            if (this.onSuccessAction != null)
            {
                // The list is built only when a success action is set.
                var purchaseInfos = new List<PurchaseInfo>();
                // Both the inventory and its list reference are released after the loop copies
                // every element.
                using (inventoryObj)
                using (var purchaseInfosObj = inventoryObj.Call<AndroidJavaObject>("getPurchaseInfos"))
                {
                    // Size is read once, then each index is fetched and converted, and that
                    // element's reference is released; an empty Java list gives the action an
                    // empty List.
                    for (int count = purchaseInfosObj.Call<int>("size"), i = 0; i < count; i++)
                    {
                        using (var purchaseObj = purchaseInfosObj.Call<AndroidJavaObject>("get", i))
                        {
                            purchaseInfos.Add(PurchaseInfo.FromJavaObject(purchaseObj));
                        }
                    }
                }
                this.onSuccessAction(purchaseInfos);
            }
        }

        public void onFailure(string message)
        {
            if (this.onFailureAction != null)
            {
                this.onFailureAction(message);
            }
        }
    }

    /// <summary>
    /// Plain copy of a payment result; the constructor logs all four fields.
    /// </summary>
    public class PayResult
    {
        public string productId;
        public string cpOrderId;
        public string productName;
        public string extension;

        public PayResult(string productId, string cpOrderId, string productName, string extension)
        {
            this.productId = productId;
            this.cpOrderId = cpOrderId;
            this.productName = productName;
            this.extension = extension;
            Debug.Log("productId=" + productId + " cpOrderId=" + cpOrderId +
                     " productName=" + productName + " extension=" + extension);
        }

        /// <summary>
        /// Calls four Java getters and builds a new PayResult; it does not release javaObject.
        /// </summary>
        public static PayResult FromJavaObject(AndroidJavaObject javaObject)
        {
            return new PayResult(
                javaObject.Call<string>("getProductId"),
                javaObject.Call<string>("getCpOrderId"),
                javaObject.Call<string>("getProductName"),
                javaObject.Call<string>("getExtension")
            );
        }
    }

    public class PurchaseInfo
    {
        public string itemType;
        public string cpOrderId;
        public string extension;
        public string productId;

        /// <summary>
        /// Parameter order is itemType, cpOrderId, productId, extension, unlike the field order;
        /// FromJavaObject passes values in this parameter order.
        /// </summary>
        public PurchaseInfo(string itemType, string cpOrderId, string productId, string extension)
        {
            this.itemType = itemType;
            this.cpOrderId = cpOrderId;
            this.productId = productId;
            this.extension = extension;
            Debug.Log("itemType=" + itemType + " cpOrderId=" + cpOrderId + " productId=" + productId + " extension=" + extension);
        }

        public static PurchaseInfo FromJavaObject(AndroidJavaObject javaObject)
        {
            return new PurchaseInfo(
                javaObject.Call<string>("getItemType"),
                javaObject.Call<string>("getCpOrderId"),
                javaObject.Call<string>("getProductId"),
                javaObject.Call<string>("getExtension")
            );
        }
    }

    public class UserInfo
    {
        public string userId;
        public string userName;
        public string userToken;

        /// <summary>
        /// The log line includes the id and name but not userToken.
        /// </summary>
        public UserInfo(string userId, string userName, string userToken)
        {
            this.userId = userId;
            this.userName = userName;
            this.userToken = userToken;
            Debug.Log("userid=" + userId + " userName=" + userName);
        }

        public static UserInfo FromJavaObject(AndroidJavaObject javaObject)
        {
            return new UserInfo(
                javaObject.Call<string>("getUserId"),
                javaObject.Call<string>("getUserName"),
                javaObject.Call<string>("getUserToken"));
        }
    }
}
