/*
 * Checks rounds from start to game over, both in a separate game process driven by text commands
 * and in this process through the scene's own classes. PlayRoundTapper reads the player position
 * and platform boxes from each `show` screen with regexes, and taps only when the player stands on
 * a row and lines up with the next row's platform. Seeding and then replaying lays the same
 * staircase each run, so scores such as 3, 34 and 51 can be expected exactly. PlayRoundRuleTests
 * clears the game's static flags and score before each scene start and on Dispose, because those
 * statics outlive a single test.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Plays rounds through the program: taps when the player's x lies over the next row's platform.
static class PlayRoundTapper {
  /// <summary>
  /// One signed decimal as a capture group, so each coordinate in a pattern takes one group: the
  /// player pattern gets groups 1 to 3 (x, y, z) and a box gets 1 to 6 (its lower x, y, z, then its
  /// upper x, y, z).
  /// </summary>
  const string N = @"(-?[\d.]+)";
  /// <summary>
  /// Invariant culture keeps "." as the decimal point whatever the machine's locale is.
  /// </summary>
  static float F (Group g) { return float.Parse(g.Value, CultureInfo.InvariantCulture); }

  // A repeatable staircase: the seed, then the scene laid again.
  public static void Seed (GameProcess game, int seed) {
    // The seed is set before Replay lays the scene again, so the staircase that gets built follows
    // this seed.
    game.Do("seed " + seed, "click Buttons Replay", "wait 0.5");
  }

  // Taps until the round's score reaches the target (then returns the screen) or the round ends.
  public static string Play (GameProcess game, int target, List<string> printed = null) {
    // The 5000 passes only bound the loop; if neither the target nor the end of the round comes
    // first, the method falls through and returns "".
    for (int i = 0; i < 5000; i++) {
      string s = game.Do("show");
      // In multiline mode this drops every line that does not start with "[", so printed gathers
      // the bracketed log lines (such as "[sound] ruby") and not whole screens.
      if (printed != null) printed.Add(Regex.Replace(s, @"^[^\[].*\n", "", RegexOptions.Multiline));
      // Group 4 is the optional " fallen" suffix; groups 1 to 3 are the player's x, y and z.
      Match p = Regex.Match(s, @"^player: \(" + N + ", " + N + ", " + N + @"\)( fallen)?", RegexOptions.Multiline);
      Match score = Regex.Match(s, @"GamePlayScore: (\d+)");
      // Stops on three cases: the score line is gone (the game-play screen has left), the player
      // has fallen, or the score has reached the target.
      if (!score.Success || p.Groups[4].Success || int.Parse(score.Groups[1].Value) >= target) return s;
      float x = F(p.Groups[1]), z = F(p.Groups[3]);
      // Acts only when z sits on a multiple of the 1.5 row spacing, that is with the player
      // resting on a row rather than mid-hop: z = 3.0 gives a remainder of 0 and goes on, while z
      // = 3.7 gives 0.7 and the loop looks again.
      if (System.Math.Abs(z % 1.5f) > 0.01f) continue;
      // Looks for a layer-8 box whose z range holds z + 1.5 (the next row) and whose x range,
      // narrowed by 0.3 on each side, holds the player's x. For a box from x −1.8 to 1.8 and a
      // player at x 1.6, the test 1.6 < 1.5 fails, so there is no tap and the next screen is read.
      foreach (Match b in Regex.Matches(s, @"Platform: layer 8 box \(" + N + ", " + N + ", " + N + @"\) to \(" + N + ", " + N + ", " + N + @"\)"))
        if (F(b.Groups[3]) < z + 1.5f && z + 1.5f < F(b.Groups[6]) && F(b.Groups[1]) + 0.3f < x && x < F(b.Groups[4]) - 0.3f) {
          // The wait after the tap gives the hop time to play out before the next `show` is read.
          string o = game.Do("tap", "wait 0.9");
          // The "tap" prefix lets callers count taps by StartsWith("tap"), as the boost check
          // does.
          if (printed != null) printed.Add("tap\n" + o);
          // At most one tap per screen read; the position is read again before the next one.
          break;
        }
    }
    return "";
  }

  // The first Play of a run: the featured ad opens and pauses the game; Escape closes the ad, the popup resumes.
  public static void FirstPlay (GameProcess game) {
    // The same steps that RoundScoresEndsOnFallAndBestLastsAfterRestart checks one by one, run
    // here without assertions.
    game.Do("click Buttons Play", "wait 1.5", "key Escape", "click Notification Submit", "wait 0.5");
  }
}

/// <summary>
/// Each test runs its own game process, and most first write prefs into a fresh data folder so the
/// game starts from known saved values.
/// </summary>
public class PlayRoundJobTests {
  [Fact]
  public void StartShowsBestScoreBalanceFirstCharacterAndBanner () {
    string data = GameProcess.NewDataPath();
    // These keys set the saved best score and the ruby balance, which the asserts below read back
    // as 7 and 12.
    GameProcess.WritePrefs(data, new Dictionary<string, int> { ["key_hs"] = 7, ["soomla.balance.vc"] = 12 });
    using (var game = new GameProcess(data)) {
      string screen = game.Do("show");
      Assert.Contains("[ads] AdMob banner shown", screen);
      Assert.Contains("BestScore: 7", screen);
      Assert.Equal(12, int.Parse(game.Text("RubyBalance")));
      // The first character has no locker, while the second shows a price of 100.
      Assert.DoesNotContain("char1/Locker", screen);
      Assert.Contains("char2/Locker/Price: 100", screen);
    }
  }

  [Fact]
  public void RoundScoresEndsOnFallAndBestLastsAfterRestart () {
    string data = GameProcess.NewDataPath();
    using (var game = new GameProcess(data)) {
      PlayRoundTapper.Seed(game, 9);
      // The first Play of a run opens the featured ad, with the PAUSED popup under it.
      string first = game.Do("click Buttons Play", "wait 1.5", "show");
      Assert.Contains("FeaturedAdImage: image", first);
      Assert.Contains("PopUp/Title: PAUSED", first);
      // Escape closes only the ad; the pause popup stays until Submit resumes the game.
      string closed = game.Do("key Escape", "show");
      Assert.DoesNotContain("FeaturedAdImage", closed);
      Assert.Contains("PopUp/Title: PAUSED", closed);
      Assert.Contains("Game Play", game.Do("click Notification Submit", "wait 0.5"));
      Assert.Contains("GamePlayScore: 3", PlayRoundTapper.Play(game, 3));
      // Once the target is reached no more taps are sent, so the player falls, and the 3-second
      // wait lets the Game Over screen come up.
      string over = game.Do("wait 3", "show");
      Assert.Contains("Game Over", over);
      Assert.Contains("GameOverScore: 3", over);
      Assert.Contains("BestScore: 3", over);
      // A lower round keeps the best.
      game.Do("click Buttons Play", "wait 0.7", "tap", "wait 4");
      Assert.Equal("1", game.Text("GameOverScore"));
      Assert.Equal("3", game.Text("BestScore"));
    }
    // A new process on the same data folder must read the best score of 3 back from disk.
    using (var game = new GameProcess(data))
      Assert.Equal("3", game.Text("BestScore"));
  }

  [Fact]
  public void RubiesAddOneEachBoostCarriesAheadObstacleEndsRound () {
    string data = GameProcess.NewDataPath();
    GameProcess.WritePrefs(data, new Dictionary<string, int> { ["soomla.balance.vc"] = 5 });
    using (var game = new GameProcess(data)) {
      PlayRoundTapper.Seed(game, 9);
      PlayRoundTapper.FirstPlay(game);
      Assert.Equal("5", game.Text("GamePlay/RubyCount"));
      // Row by row until the first ruby: the game-play screen's count shows it at once.
      var printed = new List<string>();
      string screen = "";
      // Raises the target one row at a time, so Play returns after every new point; the loop stops
      // at the first ruby sound (or at row 100) with screen holding the screen of that row.
      for (int row = 1; row < 100 && !string.Join("", printed).Contains("[sound] ruby"); row++)
        screen = PlayRoundTapper.Play(game, row, printed);
      // The trailing "\n" makes the count match exactly: 6 would otherwise also match a count of
      // 60.
      Assert.Contains("GamePlay/RubyCount: " + (5 + Regex.Matches(string.Join("", printed), @"\[sound\] ruby").Count) + "\n", screen);
      // A target of 1000 is not reached, so this plays on until the round ends.
      PlayRoundTapper.Play(game, 1000, printed);
      // The extra wait collects the sounds that come after the last screen read, such as those of
      // the fall.
      string all = string.Join("", printed) + game.Do("wait 3");
      Assert.Contains("[sound] destroy", all);
      Assert.Contains("[sound] jump", all);
      // The boost cell's hop scores the rows it passes over, with no tap of their own.
      Assert.True(int.Parse(game.Text("GameOverScore")) > printed.FindAll(o => o.StartsWith("tap")).Count);
      // The balance must be the starting 5 plus one for each ruby sound in the round.
      int rubies = Regex.Matches(all, @"\[sound\] ruby").Count;
      Assert.True(rubies > 1);
      Assert.Equal(5 + rubies, int.Parse(game.Text("RubyBalance")));
    }
  }

  [Fact]
  public void PauseByEscapeOrBackgroundFreezesAndResumes () {
    using (var game = new GameProcess()) {
      PlayRoundTapper.Seed(game, 9);
      // Pause and resume outside game play print nothing.
      Assert.Equal("", game.Do("pause", "resume"));
      PlayRoundTapper.FirstPlay(game);
      game.Do("tap", "wait 0.3");
      // Escape and the background pause must both freeze the round and be resumed by the same
      // Submit.
      foreach (string pause in new[] { "key Escape", "pause" }) {
        Assert.Contains("PopUp/Title: PAUSED", game.Do(pause, "show"));
        string player = game.Text("player");
        game.Do("wait 1");
        // After a second of pause the player's reported position has not changed.
        Assert.Equal(player, game.Text("player"));
        Assert.Contains("Game Play", game.Do("click Notification Submit", "wait 0.5"));
        // After resuming, the position differs, so the round is running again.
        Assert.NotEqual(player, game.Text("player"));
      }
    }
  }

  [Fact]
  public void BackClosesPopupLeavesPanelAndQuitsFromMenu () {
    using (var game = new GameProcess()) {
      // On the menu the first Escape opens the EXIT popup and the second closes it.
      Assert.Contains("PopUp/Title: EXIT", game.Do("key Escape", "wait 0.5", "show"));
      Assert.DoesNotContain("PopUp/Title", game.Do("key Escape", "wait 0.5", "show"));
      Assert.Contains("UILabel: STATS", game.Do("click Buttons Stat", "wait 0.5", "show"));
      // Escape from the stats panel goes back to the menu; the 2-second wait covers the change of
      // screen.
      string menu = game.Do("key Escape", "wait 2", "show");
      Assert.DoesNotContain("STATS", menu);
      Assert.Contains("HomeMenu/Play/tap: TAP", menu);
      // Escape opens EXIT again and Submit quits; after that the screen has no player line.
      string quit = game.Do("key Escape", "wait 0.5", "click Notification Submit", "wait 1", "show");
      Assert.DoesNotContain("player:", quit);
    }
  }

  [Fact]
  public void ExpertRevivalPopupRevivesAndPlaysTheVideoAfter () {
    string data = GameProcess.NewDataPath();
    // With a best of 52, a score of 51 is above 50 and at least 90% of 52 (46.8), so it meets the
    // expert revival rule tested further down. FirstAdServed skips the wait for the first
    // full-screen ad.
    GameProcess.WritePrefs(data, new Dictionary<string, int> { ["key_hs"] = 52, ["FirstAdServed"] = 1, ["score_manager_is_scored"] = 1 });
    using (var game = new GameProcess(data)) {
      PlayRoundTapper.Seed(game, 12);
      PlayRoundTapper.FirstPlay(game);
      Assert.Contains("GamePlayScore: 51", PlayRoundTapper.Play(game, 51));
      string menu = game.Do("wait 3", "show");
      Assert.Contains("GameOverScore: 51", menu);
      Assert.Contains("PopUp/Button1/Text: RESUME", menu);
      // Submit on the RESUME popup revives the round at its score of 51, with no reward video yet.
      string revived = game.Do("click Notification Submit", "wait 1", "show");
      Assert.Contains("Revival Game Play", revived);
      Assert.Contains("GamePlayScore: 51", revived);
      Assert.DoesNotContain("reward", revived);
      // The reward video comes only once the revived round has ended.
      string after = game.Do("tap", "wait 1", "tap", "wait 5");
      Assert.Contains("Game Over", after);
      Assert.Contains("reward video shown", after);
    }
  }

  [Fact]
  public void PeriodicRoundShowsResumeButtonThatRevives () {
    string data = GameProcess.NewDataPath();
    // With a best of 100, the score of 34 this seed reaches is below 90, so there is no expert
    // offer, but 34 reaches the periodic threshold of 30.
    GameProcess.WritePrefs(data, new Dictionary<string, int> { ["key_hs"] = 100, ["FirstAdServed"] = 1, ["score_manager_is_scored"] = 1 });
    using (var game = new GameProcess(data)) {
      PlayRoundTapper.Seed(game, 9);
      PlayRoundTapper.FirstPlay(game);
      // During play the ResumeVideoButton object is not active.
      Assert.Contains("no active object ResumeVideoButton", game.Do("click ResumeVideoButton Show"));
      PlayRoundTapper.Play(game, 1000);
      string menu = game.Do("wait 3", "show");
      Assert.Contains("GameOverScore: 34", menu);
      Assert.DoesNotContain("PopUp/Title", menu);
      // The error message changes from no active object to no Show method, so the button is active
      // once the round has ended.
      Assert.Contains("no method Show on ResumeVideoButton", game.Do("click ResumeVideoButton Show"));
      string revived = game.Do("click Buttons WatchRevivalAd", "wait 1", "show");
      Assert.Contains("Revival Game Play", revived);
      Assert.Contains("GamePlayScore: 34", revived);
    }
  }
}

// The rules the rounds and revival offers rest on, run on the whole scene in this process.
public class PlayRoundRuleTests : EngineTest {
  // The game's statics outlive a test: each starts and ends from the first start's values.
  static void ResetStatics () {
    // Restores the flag values seen at the first start; isToMove starts true while the other flags
    // start false.
    GlobalData.isInGamePlay = GlobalData.isInGameOver = GlobalData.isInPause = GlobalData.isInTutorial = false;
    GlobalData.isToMove = true;
    ScoreManager.score = 0;
  }

  public override void Dispose () {
    ResetStatics();
    base.Dispose();
  }

  static void StartScene () {
    ResetStatics();
    // The two frames let the scene's start-up code run before the test reads or drives it.
    Scene.Start();
    Frames(2);
  }

  // Play, then the pause of a first Play (the featured ad) resumed, and one tap onto row 1.
  static void PlayOntoRowOne () {
    Commands.Run("click Buttons Play");
    Commands.Run("wait 1.5");
    // Only a first Play pauses the game with the featured ad, so Submit is clicked only when time
    // is frozen.
    if (Time.timeScale == 0) Commands.Run("click Notification Submit");
    Commands.Run("wait 0.5");
    Assert.Equal(0, ScoreManager.score);
    Commands.Run("tap");
    // The second of waiting lets the hop land on row 1 before the caller asserts anything.
    Commands.Run("wait 1");
  }

  [Theory]
  [InlineData(200, 170, false)]
  [InlineData(0, 50, false)]
  [InlineData(0, 51, true)]
  public void ExpertRevivalNeedsAbove50AndAbove90PercentOfBest (int best, int score, bool expected) {
    StartScene();
    // The best is set after the scene starts; the rule reads it at the moment it is called.
    PlayerPrefs.SetInt("key_hs", best);
    Assert.Equal(expected, AdScheme.Instance.DoesMeetExpertRevivalCondition(score));
  }

  [Fact]
  public void RevivalNeedsAVideoAndPeriodicStartsAt30 () {
    StartScene();
    Assert.False(AdScheme.Instance.DoesMeetPeriodicRevivalCondition(29));
    Assert.True(AdScheme.Instance.DoesMeetPeriodicRevivalCondition(30));
    // With this key set there is no video to offer, so neither periodic nor expert revival is met,
    // even at scores that passed before.
    PlayerPrefs.SetInt("soomla.balance..removead", 1);
    Assert.False(AdScheme.Instance.DoesMeetPeriodicRevivalCondition(30));
    Assert.False(AdScheme.Instance.DoesMeetExpertRevivalCondition(100));
  }

  [Fact]
  public void AdTypeWaitsForTheFirstAdThenExpertInterstitialPeriodic () {
    StartScene();
    // Before any first ad has been served, no ad type is chosen, even for a score of 100.
    Assert.Equal(FullScreenAdType.NONE, AdScheme.Instance.DetermineAdTypeToShow(100));
    Assert.False(PlayerPrefs.HasKey("FirstAdServed"));
    GlobalData.isInGamePlay = true;
    Seconds(71);
    // After this stretch of game-play time, 40 gets an interstitial, and the call records
    // FirstAdServed.
    Assert.Equal(FullScreenAdType.INTERSTITIAL, AdScheme.Instance.DetermineAdTypeToShow(40));
    Assert.True(PlayerPrefs.HasKey("FirstAdServed"));
    Assert.Equal(FullScreenAdType.REWARDED_EXPERT_REVIVAL, AdScheme.Instance.DetermineAdTypeToShow(100));
    // After ResetCounter, the same 40 gets the periodic revival instead of an interstitial, while
    // 10 (below 30) gets nothing.
    AdScheme.Instance.ResetCounter();
    Assert.Equal(FullScreenAdType.REWARDED_PERIODIC_REVIVAL, AdScheme.Instance.DetermineAdTypeToShow(40));
    Assert.Equal(FullScreenAdType.NONE, AdScheme.Instance.DetermineAdTypeToShow(10));
  }

  [Fact]
  public void ScoresOnlyOncePerNewRow () {
    StartScene();
    // A second spent on the menu adds no points.
    Seconds(1);
    Assert.Equal(0, ScoreManager.score);
    PlayOntoRowOne();
    Assert.Equal(1, ScoreManager.score);
    // Staying on row 1 does not score it again.
    Seconds(0.2f);
    Assert.Equal(1, ScoreManager.score);
  }

  [Theory]
  [InlineData(0f, false)]
  [InlineData(5.5f, true)]
  [InlineData(6.5f, true)]
  public void FallsOverTheEmptyStripOrOutsideTheXRange (float x, bool fallen) {
    StartScene();
    PlayOntoRowOne();
    Transform player = Player.Instance.transform;
    // Only x changes; the player stays on row 1 at the same height and depth.
    player.position = new Vector3(x, player.position.y, player.position.z);
    Frames(1);
    Assert.Equal(fallen, Player.Instance.isFallen);
    // Game play ends about a second after a fall and stays on when there is none.
    Seconds(1.05f);
    Assert.Equal(fallen, !GlobalData.isInGamePlay);
  }

  [Fact]
  public void BoostHopsThreeRowsInItsOwnShortTime () {
    StartScene();
    PlayOntoRowOne();
    Transform player = Player.Instance.transform;
    // The ray straight down finds the platform under the player, which then receives the boost
    // cell.
    Physics.Raycast(player.position, Vector3.down, out RaycastHit hit, 10f, Player.Instance.platformCollisionLayerMask.value);
    // Rows 2 to 4 under the hop, as the staircase lays them after a boost cell.
    Transform landing = null;
    for (int row = 2; row <= 4; row++) {
      landing = Object.Instantiate(PlatformManager.Instance.platformPrefab).transform;
      // Rows sit 1.5 apart in both y and z, the spacing the tapper assumes.
      landing.position = new Vector3(player.position.x, 1.5f * row, 1.5f * row);
      landing.localScale = new Vector3(3.6f, 0.5f, 1.5f);
    }
    BoostPlayer boost = Object.Instantiate(PlatformManager.Instance.boostPrefab).GetComponent<BoostPlayer>();
    boost.transform.position = player.position;
    // The boost's target is the last row placed, row 4.
    boost.nextPlatform = landing;
    hit.collider.GetComponent<Platform>().boostCell = boost;
    float z = player.position.z;
    Seconds(Player.Instance.boostJumpDuration + 0.05f);
    // Three rows of 1.5 each move z forward by 4.5, checked to 3 decimal places.
    Assert.Equal(z + 4.5f, player.position.z, 3);
    Assert.False(Player.Instance.isFallen);
  }

  [Fact]
  public void FallingObstacleHopsInGameTimeSoAPauseHoldsIt () {
    StartScene();
    FallingObstacle obstacle = Object.Instantiate(PlatformManager.Instance.obstaclePrefab).GetComponent<FallingObstacle>();
    // The obstacle is tied to the initial platform, marked as a shown step, and started from z 20.
    obstacle.firstPlatform = obstacle.spawnedPlatform = PlatformManager.Instance.initialPlatform.GetComponent<Platform>();
    obstacle.firstPlatform.isStep = obstacle.firstPlatform.isShown = true;
    obstacle.initialPosition = new Vector3(0f, 10f, 20f);
    obstacle.gameObject.SetActive(true);
    Seconds(0.8f);
    Vector3 held = obstacle.transform.position;
    // Within 0.8 seconds of game time the obstacle has moved toward lower z.
    Assert.True(held.z < 20f);
    // With the time scale at 0 the obstacle must not move at all.
    Time.timeScale = 0;
    Seconds(0.5f);
    Assert.Equal(held, obstacle.transform.position);
  }

  [Fact]
  public void HazardEndsTheRoundWithoutAFall () {
    StartScene();
    PlayOntoRowOne();
    GameObject hazard = Object.Instantiate(PlatformManager.Instance.hazardPrefab);
    hazard.SetActive(true);
    // The hazard is placed right on the player to trigger contact.
    hazard.transform.position = Player.Instance.transform.position;
    Frames(2);
    Assert.True(GlobalData.isInGameOver);
    // A hazard hides the player's mesh but does not count as a fall.
    Assert.False(Player.Instance.playerMeshObject.activeSelf);
    Assert.False(Player.Instance.isFallen);
    Seconds(1.1f);
    Assert.False(GlobalData.isInGamePlay);
    // The round's score of 1 is saved as lastScore.
    Assert.Equal(1, PlayerPrefs.GetInt("lastScore"));
  }
}
