/*
 * Store, ad, character, gift, wheel and sound rules of the game are checked end to end by driving
 * its scene with text commands and reading both printed output and UI state. StoreSceneTest
 * captures console output from construction on, seeds player prefs and global flags in Start, then
 * launches the scene. Run returns only the text printed by its own commands, and Restart
 * relaunches on the same saved prefs after checking that no engine exception happened.
 * StoreAdTests instead drive a separate GameProcess, so every start there gets fresh statics.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using AdManager = com.ralvetro.services.AdManager.AdManager;

// The program's scene in this process, driven by its commands; what the stand-ins print is kept.
public abstract class StoreSceneTest : EngineTest {
  /// <summary>
  /// Grows for the whole test and is never cleared; Run slices it by offset instead.
  /// </summary>
  readonly StringWriter printed = new StringWriter();
  /// <summary>
  /// Kept so Dispose can put the real console back after the constructor redirected it.
  /// </summary>
  readonly TextWriter console = Console.Out;

  protected StoreSceneTest () {
    Console.SetOut(printed);
  }

  /// <summary>
  /// Prefs are written before Launch so the scene reads them at startup; null ints writes none,
  /// seconds is written only when positive and dailyTime only when given.
  /// </summary>
  protected void Start (Dictionary<string, int> ints = null, bool offline = false, float seconds = 0f, string dailyTime = null) {
    // Set to "1" or "0" on every Start; Restart leaves it alone, so a test can change it between
    // runs.
    Environment.SetEnvironmentVariable("STUBS_OFFLINE", offline ? "1" : "0");
    foreach (var kv in ints ?? new Dictionary<string, int>()) PlayerPrefs.SetInt(kv.Key, kv.Value);
    if (seconds > 0) PlayerPrefs.SetFloat("stat_seconds", seconds);
    if (dailyTime != null) PlayerPrefs.SetString("DAILY_OFFER_TIME", dailyTime);
    // Cleared so a test never starts inside gameplay, pause or tutorial left by an earlier test in
    // this process.
    GlobalData.isInGamePlay = GlobalData.isInGameOver = GlobalData.isInPause = GlobalData.isInTutorial = false;
    Launch();
  }

  void Launch () {
    Scene.Start();
    // The half second lets the scene settle before a test looks at it.
    Run("wait 0.5");
  }

  // A restart of the program on the same data folder.
  protected void Restart () {
    // Any exception counted during the earlier run fails the test here, before the host is reset.
    Assert.Equal(0, EngineHost.ExceptionCount);
    EngineHost.Reset();
    // PlayerPrefs are not touched, so balances, purchases and settings carry into the new run.
    ResetStatics();
    Launch();
  }

  protected string Run (params string[] lines) {
    // Offset taken before the commands: if the buffer holds 120 characters and the commands print
    // 30 more, only those 30 come back.
    int from = printed.GetStringBuilder().Length;
    foreach (string line in lines) Commands.Run(line);
    return printed.ToString().Substring(from);
  }

  // A round: Play (closing the featured ad if it opens), standing still for some seconds, a tap and the fall.
  protected string Round (int seconds) {
    string p = Run("click Buttons Play", "wait 1.5");
    // Only when the featured notification opened does it get Escape, Submit and an extra second.
    if (Notification.Notify.isOpened) p += Run("key Escape", "click Notification Submit", "wait 1");
    // Stands still for the given seconds, taps, then waits five seconds for the fall and game
    // over.
    return p + Run("wait " + seconds, "tap", "wait 5");
  }

  protected static bool Active (string name) { return Commands.Find(name) != null; }
  protected static string Balance { get { return ContextMenu.Instance.UIRubyBalance.text; } }
  /// <summary>
  /// ToDictionary throws on a repeated key, so each pref may appear once.
  /// </summary>
  protected static Dictionary<string, int> Prefs (params (string, int)[] kv) { return kv.ToDictionary(p => p.Item1, p => p.Item2); }

  /// <summary>
  /// Clearing the variable keeps later tests from inheriting offline mode.
  /// </summary>
  public override void Dispose () {
    Console.SetOut(console);
    Environment.SetEnvironmentVariable("STUBS_OFFLINE", null);
    base.Dispose();
  }
}

// Ads and AdScheme's pacing, through the program as a process (fresh statics each start).
public class StoreAdTests {
  const string Interstitial = "interstitial shown";

  static string Round (GameProcess g, int seconds, bool first) {
    // The first round always dismisses the notification blindly, since this process's state can't
    // be inspected; later rounds just press Play.
    string p = first ? g.Do("click Buttons Play", "wait 1.5", "key Escape", "click Notification Submit", "wait 1") : g.Do("click Buttons Play");
    return p + g.Do("wait " + seconds, "tap", "wait 5");
  }

  [Fact]
  public void FirstInterstitialWaitsFor70SecondsOfPlay () {
    using (var g = new GameProcess()) {
      // A 60-second round brings no ad, and adding an 8-second round does.
      Assert.DoesNotContain(Interstitial, Round(g, 60, true));
      Assert.Contains(Interstitial, Round(g, 8, false));
    }
  }

  /// <summary>
  /// Rows: three 4-second rounds are too short, two 20-second rounds too few, a third 1-second
  /// round passes both needs, and one 62-second round passes alone.
  /// </summary>
  [Theory]
  [InlineData(new[] { 4, 4, 4 }, false)]
  [InlineData(new[] { 20, 20 }, false)]
  [InlineData(new[] { 20, 20, 1 }, true)]
  [InlineData(new[] { 62 }, true)]
  public void LaterInterstitialsNeed30SecondsAnd3RoundsOr60Seconds (int[] rounds, bool adAfterLast) {
    string data = GameProcess.NewDataPath();
    // With the first ad marked as served, only the pacing of later ads applies.
    GameProcess.WritePrefs(data, new Dictionary<string, int> { ["FirstAdServed"] = 1 });
    using (var g = new GameProcess(data)) {
      for (int i = 0; i < rounds.Length - 1; i++) Assert.DoesNotContain(Interstitial, Round(g, rounds[i], i == 0));
      // A single-round case is also the first round, so it gets the notification dismissal.
      Assert.Equal(adAfterLast, Round(g, rounds[rounds.Length - 1], rounds.Length == 1).Contains(Interstitial));
    }
  }

  [Fact]
  public void AdRemovalTurnsEveryAdOff () {
    string data = GameProcess.NewDataPath();
    GameProcess.WritePrefs(data, new Dictionary<string, int> { ["soomla.balance..removead"] = 1 });
    using (var g = new GameProcess(data)) {
      // Seventy-five seconds of play would pass the first-ad wait, yet no ad line or pause
      // appears.
      string printed = g.Do("click Buttons Play", "wait 75", "tap", "wait 5");
      Assert.Contains("Game Over", printed);
      Assert.DoesNotContain("[ads]", printed);
      Assert.DoesNotContain("Pause", printed);
    }
  }
}

// The ad manager, in this process.
public class StoreAdManagerRules : StoreSceneTest {
  [Fact]
  public void EachInterstitialReportsItsCloseAndASecondInitializeKeepsAdsOn () {
    Start();
    var closed = new List<string>();
    // Records the network name of each ad that reports closing.
    AdManager.OnCloseAd += (network, type) => closed.Add(network.name);
    for (int i = 0; i < 2; i++) {
      Assert.True(AdManager.ShowInterstitialAd());
      // The short wait lets the close event arrive before the next show.
      Run("wait 0.1");
    }
    Assert.Equal(new[] { "AdMobAd", "AdMobAd" }, closed);
    // A second Initialize must leave the interstitial available.
    AdManager.Initialize();
    Assert.True(AdManager.IsAvailableInterstitial());
  }
}

// Remove-ads purchase and restore, and the store's refusal through the game's IStore.
public class StoreRemoveAdTests : StoreSceneTest {
  [Fact]
  public void PurchaseIsRefusedAndRestoreFindsNothing () {
    Start();
    // The refusal prints while the progress bar shows; a second later the bar hides and the error
    // text is set.
    Assert.Contains("purchase refused", Run("click Buttons RemoveAd"));
    Assert.True(Active("ProgressBar"));
    Run("wait 1");
    Assert.False(Active("ProgressBar"));
    Assert.Equal("There was a problem during purchase! Please try again.", Notification.Notify.UIPopUpDescription.text);
    Run("click Notification Submit", "wait 1", "click Buttons RestorePurchase", "wait 1");
    Assert.Equal("Restored all items!", Notification.Notify.UIPopUpDescription.text);
    Assert.False(IStore.IsPurchased(".removead"));
    Assert.True(Active("RemoveAd"));
  }

  [Fact]
  public void BuyingWithTooFewRubiesIsRefusedWithThePopup () {
    Start(Prefs(("soomla.balance.vc", 99)));
    // Buy is called on IStore directly, not through a button; the wait lets the popup open.
    IStore.Buy("char2");
    Run("wait 1");
    Assert.False(IStore.IsPurchased("char2"));
    Assert.Equal("99", Balance);
    Assert.Equal("OOPS!", Notification.Notify.UIPopUpTitle.text);
  }
}

// Characters and PurchaseManager's selection.
public class StoreCharacterTests : StoreSceneTest {
  /// <summary>
  /// The mesh is the child named "GameObject", compared later by reference.
  /// </summary>
  static GameObject Mesh (string name) { return Commands.Find(name).transform.Find("GameObject").gameObject; }
  static bool Locked (string name) { return Commands.Find(name).GetComponent<PlayerInfo>().locker.activeSelf; }

  [Fact]
  public void LockedCharacterIsBoughtPlayedAndKept () {
    Start(Prefs(("soomla.balance.vc", 150)));
    // Buying char3 takes the balance from 150 to 50, which then can't buy char5.
    Assert.Contains("[sound] celebrate", Run("click char3 Select", "wait 1"));
    Assert.Equal("50", Balance);
    Assert.False(Locked("char3"));
    string printed = Run("click char5 Select", "wait 1");
    Assert.Contains("[sound] notEnoughRuby", printed);
    Assert.Contains("[animation] BalanceInfo isTrigger", printed);
    Assert.Equal("50", Balance);
    Assert.True(Locked("char5"));
    Restart();
    // Taken after Restart, since the scene's objects are rebuilt; the player must use this same
    // mesh.
    GameObject mesh = Mesh("char3");
    Run("click Buttons Play", "wait 0.5");
    Assert.Same(mesh, Player.Instance.playerMeshObject);
  }

  [Fact]
  public void OwnedCharacterIsChosenWithoutCharge () {
    // A char4 balance of 1 marks it owned, so selecting it neither charges nor celebrates.
    Start(Prefs(("soomla.balance.char4", 1), ("soomla.balance.vc", 100)));
    Assert.DoesNotContain("celebrate", Run("click char4 Select", "wait 1"));
    Assert.Equal("100", Balance);
    Assert.Same(Mesh("char4"), PurchaseManager.Instance.selectedPlayerMeshObject);
  }
}

// Free gifts and IncentiveService's choice of offer and its times.
public class RewardGiftTests : StoreSceneTest {
  [Fact]
  public void VideoOfferAndFacebookLikeGive25 () {
    Start();
    Assert.True(Active("WatchAdButton"));
    Assert.Contains("reward video shown", Run("click Buttons WatchAd", "wait 1"));
    Assert.Equal("25", Balance);
    Assert.True(Active("Success"));
    Assert.False(Active("WatchAdButton"));
    Assert.True(Active("FacebookLike"));
    // The like adds a second 25 on top of the video's, giving 50.
    Assert.Contains("[app] open URL https://www.facebook.com/", Run("click Buttons Like", "wait 0.5"));
    Assert.Equal("50", Balance);
    Assert.False(Active("FacebookLike"));
  }

  /// <summary>
  /// Online with 3 rounds the video button shows; offline, 3 rounds without the first gift gives
  /// 80, 2 rounds give nothing, and after the first gift a daily time 7 hours old gives 25 while 5
  /// hours gives nothing.
  /// </summary>
  [Theory]
  [InlineData(false, 3, 0, 7, "WatchAdButton", 0)]
  [InlineData(true, 3, 0, -1, "FreeOfferButton", 80)]
  [InlineData(true, 2, 0, -1, null, 0)]
  [InlineData(true, 3, 1, 7, "FreeOfferButton", 25)]
  [InlineData(true, 3, 1, 5, null, 0)]
  public void OfferFollowsVideoRoundsAndDailyTime (bool offline, int rounds, int firstTaken, int hoursAgo, string button, int gift) {
    DateTime t = DateTime.Now.AddHours(-hoursAgo);
    Start(Prefs(("stat_game_played", rounds), ("IS_BONUS_FIRST_TIME", firstTaken)), offline,
      dailyTime: hoursAgo < 0 ? null : t.Year + "_" + t.Month + "_" + t.Day + "_" + t.Hour + "_" + t.Minute + "_" + t.Second);
    // Exactly the expected button of the two is active; a null button expects neither.
    foreach (string b in new[] { "WatchAdButton", "FreeOfferButton" }) Assert.Equal(b == button, Active(b));
    if (gift == 0) return;
    Run("click Buttons FreeGift", "wait 0.5");
    Assert.Equal(gift.ToString(), Balance);
    Assert.True(Active(gift == 80 ? "Success80" : "Success"));
    // After the gift and a restart the free offer is gone.
    Restart();
    Assert.False(Active("FreeOfferButton"));
  }

  [Fact]
  public void VideoOfferKeepsTheFirstTimeAndDailyGiftsForWhenNoVideoIsThere () {
    DateTime t = DateTime.Now.AddHours(-7);
    Start(Prefs(("stat_game_played", 3)), dailyTime: t.Year + "_" + t.Month + "_" + t.Day + "_" + t.Hour + "_" + t.Minute + "_" + t.Second);
    Assert.True(Active("WatchAdButton"));
    // Offline from here on, so each Restart loses the video offer.
    Environment.SetEnvironmentVariable("STUBS_OFFLINE", "1");
    // First restart gives the first-time 80, the second adds the daily 25 for 105, so the video
    // offer used up neither.
    foreach (int gift in new[] { 80, 105 }) {
      Restart();
      Assert.True(Active("FreeOfferButton"));
      Run("click Buttons FreeGift", "wait 0.5");
      Assert.Equal(gift.ToString(), Balance);
    }
  }
}

// The fortune wheel.
public class RewardWheelTests : StoreSceneTest {
  static string WheelBalance { get { return IncentiveWheel.Instance.UIBalance.text; } }

  // Runs until the wheel stops by itself and opens its result panel (the panel's sound).
  void UntilStopped () {
    string printed = "";
    // Polls every quarter second, up to 120 times (30 seconds), for the finish sound, then waits a
    // second for the panel.
    for (int i = 0; i < 120 && !printed.Contains("wheelRotationFinish"); i++) printed += Run("wait 0.25");
    Run("wait 1");
  }

  [Fact]
  public void SpinTakes100AndAddsThePartItStopsOn () {
    Start(Prefs(("soomla.balance.vc", 100)));
    Run("click Buttons IncentiveWheel", "wait 0.5");
    Assert.False(Active("VideoForRuby"));
    // Part values are read before spinning so the result can be checked against them.
    int[] values = EngineHost.FindAll<IncentiveWheelPart>().Select(p => (int)p.value).ToArray();
    // Seed 1 makes the spin repeatable; the 100 rubies leave 0 at once.
    Assert.Contains("wheelRotation", Run("seed 1", "click IncentiveWheel RotateWheel", "wait 0.2"));
    Assert.Equal("0", WheelBalance);
    UntilStopped();
    int won = int.Parse(IncentiveWheel.Instance.UIResultValue.text);
    Assert.Contains(won, values);
    Assert.Equal(won.ToString(), WheelBalance);
    Run("click IncentiveWheel RotateAgain");
    UntilStopped();
    int again = int.Parse(IncentiveWheel.Instance.UIResultValue.text);
    Assert.Contains(again, values);
    // Spinning again costs another 100: winning 200 then 50 gives 200 - 100 + 50 = 150.
    Assert.Equal((won - 100 + again).ToString(), Balance);
  }

  [Fact]
  public void WithFewerThan100TheWheelRefusesAndOffersAVideo () {
    Start(Prefs(("soomla.balance.vc", 50)));
    Run("click Buttons IncentiveWheel", "wait 0.5");
    Assert.True(Active("VideoForRuby"));
    Assert.Contains("[sound] notEnoughRuby", Run("click IncentiveWheel RotateWheel", "wait 1"));
    // The insufficient message must have slid to x 0, within one decimal place.
    Assert.Equal(0f, Commands.Find("InsufficientMessage").transform.localPosition.x, 1);
    Assert.Equal("50", WheelBalance);
    Assert.Contains("reward video shown", Run("click IncentiveWheel ShowVideoForRuby", "wait 1"));
    // The video adds 25 to the 50 for 75.
    Assert.Equal("75", WheelBalance);
  }
}

// Sound, the side bar and the more menu.
public class RewardSoundAndMenuTests : StoreSceneTest {
  [Fact]
  public void SoundOffIsKeptAndMenusOpenAndClose () {
    Start();
    Run("click Buttons ToggleSideBar", "wait 0.5");
    Assert.True(Active("SideBarItems"));
    // Sound is toggled off before PlaySound, so nothing with a sound line prints.
    Assert.DoesNotContain("[sound]", Run("click Buttons ToggleSound", "click Buttons PlaySound"));
    Run("click Buttons ToggleSideBar", "wait 0.5");
    Assert.False(Active("SideBarItems"));
    Assert.True(Active("SideBarButton"));
    Run("click Buttons MoreMenuShow", "wait 0.5");
    Assert.True(Active("BlackLayer"));
    // The holder at x 0 means the menu slid fully in.
    Assert.Equal(0f, MoreMenuSlider.instance.moreMenuHolder.anchoredPosition.x);
    Run("click Buttons MoreMenuHide", "wait 0.5");
    Assert.False(Active("BlackLayer"));
    Restart();
    // After restart the off sprite and silent PlaySound show the setting was saved; toggling turns
    // sound on and plays the button sound.
    Assert.Same(SoundManager.Instance.soundOffSprite, ContextMenu.Instance.UISound.sprite);
    Assert.DoesNotContain("[sound]", Run("click Buttons PlaySound"));
    Assert.Contains("[sound] button", Run("click Buttons ToggleSound"));
  }
}
