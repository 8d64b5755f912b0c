/*
 * Runs the example scene under xUnit on the stub engine, one test at a time as the assembly
 * attribute requires, because every test shares the scene's static fields, Engine's objects,
 * PlayerPrefs.FilePath, Console.Error and FB's statics. Each test class derives from SceneTest.
 * Its constructor points PlayerPrefs at a new temporary file, redirects the log, builds the scene
 * and runs one frame, and its Dispose quits and deletes the file. Tests tap through the console
 * driver's Tap, move game time with Run and use Thread.Sleep where wall-clock time must pass.
 * Restart rebuilds on the same file to check what survives a reopen.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.iOS;
using WellaZo;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the example's scene on a PlayerPrefs file of its own, reading the engine's log.
/// </summary>
public abstract class SceneTest : IDisposable
{
    readonly StringWriter log = new StringWriter();

    protected SceneTest()
    {
        // A new file per test makes fish and unlocks start from their defaults; setting FilePath
        // also drops any values cached in memory.
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
        Console.SetError(log);
        IglooScene.Build();
        Engine.Frame(0.1f);
    }

    public void Dispose()
    {
        Engine.Quit();
        File.Delete(PlayerPrefs.FilePath);
    }

    protected static EggHatchingController Igloo => IglooScene.igloo;
    protected static string Prompt => IglooScene.prompt.messageHolder.text;
    protected static float PromptHeight => IglooScene.prompt.prompt.GetComponent<RectTransform>().sizeDelta.y;
    protected static Character Buddy(int number) => IglooScene.characters.characters[number - 1].GetComponent<Character>();
    protected string Log => log.ToString();
    protected int LogCount(string text) => Regex.Matches(Log, text).Count;

    protected static void Run(double seconds)
    {
        // Advances game time only, 0.1 s per frame, so Run(2.1) runs Math.Round(21) = 21 frames.
        // Wall-clock time barely moves, so checks that need it use Thread.Sleep instead.
        for (int i = 0; i < Math.Round(seconds * 10); i++) Engine.Frame(0.1f);
    }

    protected static void Tap(string line)
    {
        // Fails the test if the tap is refused; the frame that follows lets Update, due coroutines
        // and due invokes run.
        Assert.Null(IglooScene.Tap(line));
        Engine.Frame(0.1f);
    }

    protected static void Restart()
    {
        // Quit leaves the PlayerPrefs file in place, so the new Build reads back what was saved,
        // as when the game is closed and reopened.
        Engine.Quit();
        IglooScene.Build();
        Engine.Frame(0.1f);
    }
}

public class IglooTests : SceneTest
{
    [Fact]
    public void StartShowsTheIdleIgloo()
    {
        Assert.Equal("FIND NEW\nBUDDIES", Igloo.headTitle.text);
        Assert.Equal(new[] { "20", "20", "100" }, new[] { Igloo.hatchPriceTag.text, Igloo.hatchingPriceTag.text, Igloo.speedUpPriceTag.text });
        Assert.True(Igloo.hatchButton.gameObject.activeSelf);
        Assert.Equal("the meet button is not on screen", IglooScene.Tap("meet"));
    }

    [Fact]
    public void RecruitPaysFishAndItsTimerSurvivesARestart()
    {
        Tap("hatch");
        Assert.Equal(130, IglooScene.coins.Coins);
        var countdown = Igloo.headTitle.text;
        // Expects one hour in hh:mm:ss, allowing up to two seconds between the tap and the check.
        Assert.Matches("^(01:00:00|00:59:5[89])$", countdown);
        Assert.False(Igloo.hatchingButton.interactable);
        Assert.True(Igloo.SpeedUpFishGrp.activeSelf);
        Assert.Equal(4, Igloo.CollectedEgg);
        Igloo.AddCollectedEgg();
        Assert.Equal(5, Igloo.CollectedEgg);

        Thread.Sleep(1100);
        Engine.Frame(0.1f);
        // Strings of one fixed format compare in time order, so a later countdown such as 00:59:58
        // sorts before 00:59:59.
        Assert.True(string.CompareOrdinal(Igloo.headTitle.text, countdown) < 0);
        var hatchTime = Igloo.NextHatchTime;
        Restart();
        Assert.Equal(HatchState.Hatching, Igloo.hatchState);
        Assert.Equal(hatchTime, Igloo.NextHatchTime);
        Assert.True(Igloo.SpeedUpFishGrp.activeSelf);
    }

    [Fact]
    public void SpeedUpWithFishReadiesTheBuddyAndARestartSaysSo()
    {
        Tap("hatch");
        Tap("speedup");
        // 150 − 20 for the recruit − 100 for the speed-up leaves 30.
        Assert.Equal(30, IglooScene.coins.Coins);
        Assert.Equal("A NEW PENGUIN\nHAS ARRIVED!", Igloo.headTitle.text);
        Assert.Equal("Let’s check out!", Igloo.hatchGrpDescription.text);
        Assert.True(Igloo.hatchCompletedButton.activeSelf);
        Assert.Contains("HATCH_BY_FISH", Log);

        Restart();
        Assert.Equal(Constants.HATCH_COMPLETED, Prompt);
        // The prompt is still shown after 1.8 s and gone by 2.1 s, so it closes at about 2 s of
        // game time.
        Run(1.8);
        Assert.Equal(Constants.HATCH_COMPLETED, Prompt);
        Run(0.3);
        Assert.Empty(Prompt);
    }

    [Fact]
    public void MeetingShowsAndUnlocksOneHatchableBuddyOnce()
    {
        Tap("hatch");
        Tap("speedup");
        Tap("meet");
        Assert.True(Igloo.eggHatchGO.GetComponent<ParticleSystem>().isPlaying);
        Assert.Contains("sound: meet", Log);
        Run(2);
        var shown = IglooScene.characters.characters.Single(c => c.activeSelf);
        // These are the only buddies both locked and hatchable, since 1 and 2 start unlocked and 5
        // is not hatchable.
        Assert.Contains(shown.name, new[] { "buddy 3", "buddy 4" });
        Assert.True(shown.GetComponent<Character>().isUnlocked);
        Assert.Equal(HatchState.Idle, Igloo.hatchState);

        Igloo.GetRandomCharacter();
        Run(2);
        Assert.Equal(1, LogCount("FIRST_HATCH"));
    }

    [Fact]
    public void TooFewFishGivesAShortPromptAndTakesNothing()
    {
        // CoinManager reads initialCoins whenever no count is saved, so changing it after Build
        // still gives 30 fish; the recruit leaves 10, short of the 100-fish speed-up.
        IglooScene.coins.initialCoins = 30;
        Tap("hatch");
        Tap("speedup");
        Assert.Equal(Constants.PROMPT_NOT_ENOUGH_FISH_MSG, Prompt);
        Assert.Equal(PromptManager.smallPromptHeight, PromptHeight);
        Assert.False(IglooScene.prompt.button.activeSelf);
        Assert.Equal(10, IglooScene.coins.Coins);
        Assert.Equal(HatchState.Hatching, Igloo.hatchState);
        Run(2.1);
        Assert.Empty(Prompt);

        Tap("ad");
        Tap("meet");
        Run(2);
        Tap("hatch");
        // With 10 fish, the 20-fish recruit is refused with the igloo's own message and the state
        // stays Idle.
        Assert.Equal(Constants.PROMPT_NOT_ENOUGH_FISH_MSG_IGLOO, Prompt);
        Assert.Equal(HatchState.Idle, Igloo.hatchState);
        Assert.Equal(10, IglooScene.coins.Coins);
    }

    [Fact]
    public void InfoStaysOpenUntilClosedAndDropsOtherMessages()
    {
        Tap("info");
        Assert.Equal(Constants.PROMPT_IGLOO_INFO, Prompt);
        Assert.Equal(PromptManager.largePromptHeight, PromptHeight);
        Run(5);
        IglooScene.prompt.OnShowMessage("dropped", 2);
        Assert.Equal(Constants.PROMPT_IGLOO_INFO, Prompt);
        Tap("close");
        Assert.Empty(Prompt);
    }
}

public class AdTests : SceneTest
{
    [Fact]
    public void AnAdReadiesTheHatchOnceAndItsCooldownSurvivesARestart()
    {
        Tap("hatch");
        Assert.True(Igloo.speedUpAdsGrp.activeSelf);
        Tap("ad");
        Assert.Equal("A NEW PENGUIN\nHAS ARRIVED!", Igloo.headTitle.text);
        Assert.False(Igloo.speedUpAdsGrp.activeSelf);
        Assert.Equal(130, IglooScene.coins.Coins);
        Assert.Equal(1, LogCount("HATCH_BY_ADS"));

        Tap("meet");
        Run(2);
        Tap("hatch");
        // The ad, used once, stays hidden on the next recruit and after a restart, so its cooldown
        // is saved.
        Assert.False(Igloo.speedUpAdsGrp.activeSelf);
        Restart();
        Assert.False(Igloo.speedUpAdsGrp.activeSelf);
    }

    [Fact]
    public void TheAdComesBackAfterItsIntervalAndASecondAdCountsOnce()
    {
        // 0.01 minutes is 0.6 s; the 700 ms sleep passes it, though the 2 s of frames before did
        // not.
        Igloo.adsShowIntervalMins = 0.01;
        Tap("hatch");
        Tap("ad");
        Tap("meet");
        Run(2);
        Tap("hatch");
        Assert.False(Igloo.speedUpAdsGrp.activeSelf);
        Thread.Sleep(700);
        Engine.Frame(0.1f);
        Assert.True(Igloo.speedUpAdsGrp.activeSelf);
        Tap("ad");
        Assert.Equal(HatchState.Completed, Igloo.hatchState);
        Assert.Equal(2, LogCount("HATCH_BY_ADS"));
    }

    [Fact]
    public void WithPremiumFeaturesOffTheAdNeverShows()
    {
        IglooScene.premium.enablePremiumFeatures = false;
        Tap("hatch");
        Assert.Equal("the ad speed-up is not on screen", IglooScene.Tap("ad"));
    }
}

public class ShareTests : SceneTest
{
    [Fact]
    public void AShareSignsInThenPostsAndUnlocksTheBuddyOnShow()
    {
        // Starting signed out forces a sign-in before the share; the token is static, so it must
        // be reset here.
        AccessToken.CurrentAccessToken = null;
        Tap("share https://example.org/catch");
        Assert.True(Log.IndexOf("sign-in dialog covers the game, time scale 0") < Log.IndexOf("share dialog covers the game, time scale 0"));
        Assert.Contains("publish_actions", Log);
        Assert.Contains("share of https://example.org/igloo posted", Log);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(Constants.SHARE_COMPLETED, Prompt);
        Assert.False(Buddy(5).isUnlocked);
        // The unlock follows the prompt after about 2 s of game time.
        Run(2.1);
        Assert.True(Buddy(5).isUnlocked);

        Restart();
        Assert.True(Buddy(5).isUnlocked);
        Tap("share https://example.org/second");
        Assert.Contains("share of https://example.org/second posted", Log);
        Assert.Equal(2, LogCount("sign-in dialog"));
    }

    [Fact]
    public void ACancelledShareShowsNothingAndUnlocksNothing()
    {
        FB.CancelNextShare = true;
        Tap("share https://example.org/catch");
        Run(2.1);
        Assert.Empty(Prompt);
        Assert.False(Buddy(5).isUnlocked);
    }
}

public class SceneObjectTests : SceneTest
{
    [Fact]
    public void WaterBobsInItsRangeAndThePlaneAndSharkTurn()
    {
        var heights = IglooScene.water.mesh.vertices.Select(v => v.y).ToArray();
        float plane = IglooScene.plane.eulerAngles.y, shark = IglooScene.shark.transform.eulerAngles.y;
        Run(2);
        // Over 2 s of game time, the plane turns +10° and the shark −2°, that is 5° and −1° per
        // second.
        Assert.Equal(plane + 10, IglooScene.plane.eulerAngles.y, 0.01);
        Assert.Equal(shark - 2, IglooScene.shark.transform.eulerAngles.y, 0.01);
        var moved = IglooScene.water.mesh.vertices.Select(v => v.y).ToArray();
        Assert.All(moved, y => Assert.InRange(y, 0, 1));
        Assert.NotEqual(heights, moved);

        Tap("bite");
        Assert.Contains("shark animator: SharkBite", Log);
    }

    [Fact]
    public void EachScheduledNotificationCarriesItsTimeAndText()
    {
        Assert.Contains("notifications registered: Badge, Sound, Alert", Log);
        // The list is static and shared across tests, so earlier schedules are cleared first.
        NotificationServices.scheduledLocalNotifications.Clear();
        var time = DateTime.Now.AddHours(1);
        NotificationManager.Instance.ScheduleiOSNotification(time, Constants.PUSH_NOTIFICATION_MSG);
        NotificationManager.Instance.ScheduleiOSNotification(time.AddDays(1), "later");
        Assert.Equal(new[] { (time, Constants.PUSH_NOTIFICATION_MSG), (time.AddDays(1), "later") },
            NotificationServices.scheduledLocalNotifications.Select(n => (n.fireDate, n.alertBody)));
    }
}
