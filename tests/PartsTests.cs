using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using com.brirevio.sdk;
using UnityEngine;
using Xunit;

public class PartsTests
{
    [Fact]
    public void TextsFollowDeviceLanguageWithCasesAndFallbacks()
    {
        // Saved so that the finally block can restore it. Later tests would otherwise start in
        // German, because tests share one process and run one at a time.
        var culture = CultureInfo.CurrentUICulture;
        try
        {
            // Set before Play.Start so that the starting game picks German from the device
            // culture.
            CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
            var game = Play.Start();
            Host.Command("back");
            var quit = game.objQuit.transform;
            Assert.Equal("Spiel Beenden?", quit.Find("question").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal("JA", quit.Find("yes").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal("Level", LocalizationManager.i.GetText("LEVEL"));

            LocalizationManager.i.init("French");
            CommonScript.i.language = (int)SystemLanguage.French;
            // Two backs close and then reopen the quit panel, and the assert below shows that
            // reopening redraws its texts in French.
            Host.Command("back");
            Host.Command("back");
            Assert.Equal("OUI", quit.Find("yes").GetComponent<UnityEngine.UI.Text>().text);
            // The restart keeps saved data yet shows German again, so the French chosen above does
            // not outlast a restart while the culture is de-DE.
            Play.Run(fresh: false);
            Assert.Equal("Halten Und Ziehen\nUm Den Turm Zu Drehen", Host.game.objTutorial.transform.Find("hint").GetComponent<UnityEngine.UI.Text>().text);
        }
        finally
        {
            CultureInfo.CurrentUICulture = culture;
        }
        // Languages without their own texts fall back to the English ones.
        LocalizationManager.i.init("Japanese");
        Assert.Equal("yes", LocalizationManager.i.GetText("YES"));
        LocalizationManager.i.init("Slovak");
        Assert.Equal("yes", LocalizationManager.i.GetText("YES"));
        // An unknown id gives an empty string. So does a manager that was never initialised.
        Assert.Equal("", LocalizationManager.i.GetText("NO_SUCH_ID"));
        Assert.Equal("", new LocalizationManager().GetText("YES"));
    }

    /// <summary>
    /// Walks the tree depth first: each child comes before its own descendants, and the parent is
    /// left out.
    /// </summary>
    static IEnumerable<Transform> All(Transform parent)
        => parent.Cast<Transform>().SelectMany(child => All(child).Prepend(child));

    [Fact]
    public void DecorativePartsMove()
    {
        Play.Start();
        PlayerPrefs.SetInt("money", 40);
        var game = Play.Run(fresh: false, seed: 4);
        var segments = game.cameraPivot.Find("segments");
        var swinging = All(segments).First(t => t.GetComponent<SegmentMove>() != null);
        var booster = All(segments).First(t => t.GetComponent<Rotate>() != null);
        float swing = swinging.eulerAngles.y, spin = booster.eulerAngles.y;
        Host.Command("wait 0.5");
        Assert.NotEqual(swing, swinging.eulerAngles.y, 1);
        // The booster turns 90 degrees in half a second. The modulo keeps the expected value in
        // eulerAngles' 0–360 range, so 300 becomes 30. The last argument compares to one decimal
        // place.
        Assert.Equal((spin + 90) % 360, booster.eulerAngles.y, 1);
        Play.LandOn("floor");
        Assert.Equal(90, All(segments).First(t => t.GetComponent<Splash>() != null).eulerAngles.x, 1);

        game = Play.Start(fresh: false);
        Host.Command("shop");
        var selected = game.btnScript[0].model.transform;
        var other = game.btnScript[1].model.transform;
        Quaternion selectedStart = selected.localRotation, otherStart = other.localRotation;
        Host.Command("wait 0.2");
        // The selected shop model must turn more than four times as far as an unselected one.
        Assert.True(Turned(selectedStart, selected.localRotation) > 4 * Turned(otherStart, other.localRotation));
        Host.Command("skin 1");
        Host.Command("confirm");
        var note = game.objNoMoney.transform;
        float y = note.position.y;
        Host.Command("wait 0.5");
        // The no-money note rises and fades; by 1.1 seconds it is hidden.
        Assert.True(note.position.y > y && game.objNoMoney.GetComponent<CanvasGroup>().alpha < 0.6f);
        Host.Command("wait 0.6");
        Assert.False(game.objNoMoney.activeSelf);
    }

    /// <summary>
    /// acos of |w| of the relative rotation is half the angle between the two. Abs treats q and -q
    /// alike, and Min stops rounding from pushing w past 1, where Acos gives NaN.
    /// </summary>
    static float Turned(Quaternion from, Quaternion to) => (float)System.Math.Acos(System.Math.Min(1, System.Math.Abs((Quaternion.Inverse(from) * to).w)));

    [Fact]
    public void SdkAnswersThroughMainThreadQueueAndBillsNothing()
    {
        Play.Start();
        var sdk = BrirevioSDK.GetInstance();
        UserInfo user = null;
        // Init answers at once, unlike the calls below.
        sdk.Init(new IInitListener(u => user = u, null));
        Assert.Equal("guest", user.userId);
        Assert.True(sdk.IsAdsEnabled());
        Assert.False(sdk.ShouldUseSDKExit());

        var answers = new List<string>();
        sdk.Pay("skin", "guest", new IPayListener(r => answers.Add("paid"), m => answers.Add("pay failed")));
        sdk.QueryInventory("guest", new IQueryListener(p => answers.Add("inventory " + p.Count), m => answers.Add("query failed")));
        sdk.ConsumePurchase("skin", "order", new IConsumeListener(() => answers.Add("consumed"), m => answers.Add("consume failed")));
        sdk.ConsumePurchase(new PurchaseInfo("inapp", "order", "skin", ""), new IConsumeListener(() => answers.Add("consumed"), m => answers.Add("consume failed twice")));
        sdk.RewardedVideoAd(new IAdsListener(() => answers.Add("loaded"), () => answers.Add("complete")));
        sdk.Push(() => answers.Add("pushed"));
        sdk.BannerAd();
        sdk.InterstitialAd();
        sdk.MoreGame();
        Assert.Empty(answers);
        Host.Frames(1);
        // The PurchaseInfo overload answers last, after the push made later.
        Assert.Equal(new[] { "pay failed", "inventory 0", "consume failed", "loaded", "complete", "pushed", "consume failed twice" }, answers);

        int run = 0;
        // While the pool thread pushes, frames keep running. One extra frame drains the rest, and
        // an exact count shows no action was lost or run twice.
        var javaThread = System.Threading.Tasks.Task.Run(() => { for (int i = 0; i < 100000; i++) sdk.Push(() => run++); });
        while (!javaThread.IsCompleted) Host.Frames(1);
        Host.Frames(1);
        Assert.Equal(100000, run);

        bool quit = false;
        System.Action onQuit = () => quit = true;
        // The handler is removed again so the quitting event keeps no reference to this test.
        Application.quitting += onQuit;
        sdk.Exit();
        Application.quitting -= onQuit;
        Assert.True(quit);
    }
}
