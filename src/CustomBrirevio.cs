using UnityEngine;
using com.brirevio.sdk;

/// <summary>
/// The game's side of the ads: after a lost run a rewarded video offers a continue for a few
/// seconds; an offer left to run out makes an interstitial due before the next game.
/// </summary>
public class CustomBrirevio : MonoBehaviour
{
    public static CustomBrirevio i;

    public float resultTime = 5f;

    [HideInInspector]
    public bool adsEnabled;
    [HideInInspector]
    public bool canPlayVideoAd;
    [HideInInspector]
    public bool canPlayForcedAd;

    private float resultTimer;
    private System.Action onResultTimeOut;

    void Awake()
    {
        i = this;
        BrirevioSDK.GetInstance().Init(new IInitListener(delegate (UserInfo user) {
            Debug.Log("Signed in as " + user.userName);
        }, delegate (string message) {
            Debug.Log("Sign-in failed: " + message);
        }));
        adsEnabled = BrirevioSDK.GetInstance().IsAdsEnabled();
    }

    void Update()
    {
        if (!canPlayVideoAd)
        {
            return;
        }
        resultTimer -= Time.deltaTime;
        if (resultTimer <= 0)
        {
            canPlayVideoAd = false;
            canPlayForcedAd = true;
            onResultTimeOut();
        }
    }

    public void StartResultTimer(System.Action action)
    {
        onResultTimeOut = action;
        resultTimer = resultTime;
        canPlayVideoAd = true;
    }

    public void StopResultTimer()
    {
        canPlayVideoAd = false;
        BrirevioSDK.GetInstance().RewardedVideoAd(new IAdsListener(delegate { }, CommonScript.i.gameController.OnContinue));
    }

    public void PlayForcedAd()
    {
        canPlayForcedAd = false;
        BrirevioSDK.GetInstance().InterstitialAd();
    }
}
