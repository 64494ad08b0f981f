/*
 * Checks languages, localization, stats, the more-games panel, house ads, Facebook and Play Games.
 * Some tests drive a separate game process by text commands; others run the scene in this process
 * and use reflection to set private fields or call private methods. SocialGamesServer serves the
 * games-server stub folder with Python's http.server on a free local port and collects the request
 * log from its stderr, so a test can check what the game downloaded. SocialHelp reads UI text in
 * process and pulls values out of `show` screens.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

static class SocialHelp {
  public static string Text (string path) {
    return Commands.Find(path).GetComponent<Text>().text;
  }

  public static string[] All (string screen, string pathEnd) {
    // Returns every value printed after a path ending in pathEnd, in screen order, with any
    // trailing "\r" trimmed.
    return Regex.Matches(screen, "/" + Regex.Escape(pathEnd) + ": (.*)$", RegexOptions.Multiline).Select(m => m.Groups[1].Value.TrimEnd('\r')).ToArray();
  }

  public static void GrantStorage (string dataPath) {
    // Grants the storage permission through the data folder before the game starts, so no
    // permission prompt comes up.
    File.WriteAllText(Path.Combine(dataPath, "android-permissions.txt"), "android.permission.WRITE_EXTERNAL_STORAGE\n");
  }
}

// Languages, through the scene in this process (the marked button is a sprite, which `show` leaves out).
public class SocialLanguageTests : EngineTest {
  static string Mark (string language) {
    // Reads the sprite name of the language's background image, which marks whether that language
    // is selected.
    return Commands.Find("Canvas/LanguagePanel/" + language + "/BG").GetComponent<Image>().sprite.name;
  }

  [Fact]
  public void ChoiceRetitlesPanelReloadsMenuAndLastsAfterRestart () {
    Scene.Start();
    Commands.Run("click Buttons Language");
    Assert.Equal("selected", Mark("English"));
    Assert.Equal("deselected", Mark("French"));
    Commands.Run("click LanguagePanel ChangeLanguage French");
    Assert.Equal("LANGUE", SocialHelp.Text("Canvas/LanguagePanel/language"));
    Assert.Equal("selected", Mark("French"));
    Assert.Equal("deselected", Mark("English"));
    // After the reload, the 2-second wait lets the menu come back in French.
    Commands.Run("click LanguagePanel ReloadPage");
    Seconds(2);
    Assert.Equal("TOUCHE", SocialHelp.Text("Canvas/HomeMenu/Play/tap"));
    Assert.Equal("MEILLEUR SCORE", SocialHelp.Text("Canvas/HomeMenu/TopItems/BestScoreBG/best_score"));
    // The whole switch must run without a logged exception.
    Assert.Equal(0, EngineHost.ExceptionCount);

    // The host is reset and the scene started again on the same data, so French must be read back
    // from saved state.
    EngineHost.Reset();  // a restart on the same data folder
    ResetStatics();
    Scene.Start();
    Assert.Equal("TOUCHE", SocialHelp.Text("Canvas/HomeMenu/Play/tap"));
    Commands.Run("click Buttons Language");
    Assert.Equal("selected", Mark("French"));
  }
}

public class SocialLocalizeRules : EngineTest {
  [Theory]
  [InlineData("English", "if_you_like_this_game", "If you like the game, would you please leave a review?")]
  [InlineData("Klingon", "best_score", "")]
  public void ReadsKeyAndTextUpToTheFirstComma (string language, string key, string expected) {
    Localize localize = new GameObject("Localize").AddComponent<Localize>();
    // An unknown language yields empty text; GetTextWithVariableKey is compared only when there is
    // text to match.
    localize.ChangeLanguage(language);
    Assert.Equal(expected, localize.GetTextValue(key));
    if (expected != "") Assert.Equal(expected, localize.GetTextWithVariableKey(key));
  }
}

// Stats.
public class SocialStatTests {
  [Fact]
  public void PanelCountsTheRoundsPlayed () {
    string data = GameProcess.NewDataPath();
    GameProcess.WritePrefs(data, new Dictionary<string, int> {
      ["stat_game_played"] = 3, ["stat_total_score"] = 20, ["key_hs"] = 9, ["soomla.balance..removead"] = 1 });
    using (var game = new GameProcess(data)) {
      game.Do("click Buttons Play", "wait 0.5", "tap", "tap", "wait 6");  // one hop (1 point), then off the edge
      string screen = game.Do("click Buttons Stat", "show");
      // 3 saved rounds plus this one make 4; 20 plus the 1 point make 21; 21 / 4 = 5.25, shown as
      // 5.
      Assert.Contains("StatPanel/GamePlayed: 4\n", screen);
      Assert.Contains("StatPanel/TotalScore: 21\n", screen);
      Assert.Contains("StatPanel/AverageScore: 5\n", screen);
      Assert.Contains("StatPanel/BestScore: 9\n", screen);
      // Only a few seconds were played, so the time shown is between 1 and 9 seconds.
      Assert.Matches(@"StatPanel/TimeSpent: 0:00:0[1-9]\n", screen);
    }
  }
}

// stubs/games-server on a free port, with the requests it logged.
sealed class SocialGamesServer : IDisposable {
  public readonly int Port;
  readonly Process process;
  readonly StringBuilder log = new StringBuilder();

  public SocialGamesServer () {
    // Binding to port 0 lets the system pick a free port, which is read and released for the
    // server to take.
    var probe = new TcpListener(IPAddress.Loopback, 0);
    probe.Start();
    Port = ((IPEndPoint)probe.LocalEndpoint).Port;
    probe.Stop();
    string dir = AppContext.BaseDirectory;
    while (!Directory.Exists(Path.Combine(dir, "stubs", "games-server"))) dir = Path.GetDirectoryName(dir.TrimEnd('/'));
    // "-u" turns off Python's output buffering so each request line reaches the log as it happens.
    var info = new ProcessStartInfo("python3", "-u -m http.server " + Port + " --bind 127.0.0.1 --directory " + Path.Combine(dir, "stubs", "games-server")) {
      RedirectStandardError = true, RedirectStandardOutput = true, UseShellExecute = false
    };
    process = Process.Start(info);
    // http.server writes its request lines to stderr; the callback runs on another thread, so the
    // log is locked.
    process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (log) log.AppendLine(e.Data); };
    process.BeginErrorReadLine();
    // Waits up to about 5 seconds (100 tries of 50 ms) for the server to accept connections,
    // returning at the first success.
    for (int i = 0; i < 100; i++) {
      try { using (new TcpClient("127.0.0.1", Port)) return; } catch (SocketException) { Thread.Sleep(50); }
    }
  }

  // The requests so far: a request of its own marks the end, as the log comes in late.
  public string TakeLog () {
    // A request to /end marks the end of the log; a failed request is ignored and only leaves the
    // marker missing.
    try { using (var client = new System.Net.Http.HttpClient()) client.GetAsync("http://127.0.0.1:" + Port + "/end").Wait(); } catch (AggregateException) { }
    for (int i = 0; i < 100; i++) {
      // Returns and clears the log, so each call sees only the requests made since the previous
      // call.
      lock (log) if (log.ToString().Contains("GET /end ")) { string s = log.ToString(); log.Clear(); return s; }
      Thread.Sleep(30);
    }
    // Gives "" if the marker does not arrive within about 3 seconds.
    return "";
  }

  public void Dispose () {
    process.Kill();
    process.WaitForExit();
  }
}

// More games and the featured ad.
public class SocialMoreGamesTests {
  [Fact]
  public void PanelListsPreloadedAdsThenTheServersAndNextRunReadsDisk () {
    string data = GameProcess.NewDataPath();
    SocialHelp.GrantStorage(data);
    using (var server = new SocialGamesServer()) {
      using (var game = new GameProcess(data, wwwBase: "http://127.0.0.1:" + server.Port)) {
        // Opens the panel, prints it, then clicks the first house-ad item and the first games
        // cell.
        string first = game.Do("click Buttons MoreGames", "show", "click MoreGameUiItem(Clone) OnPointerClick tap", "click GamesCell(Clone) Open");
        // Before any download the panel lists the three preloaded ads, each with a 64x64 image.
        Assert.Equal(new[] { "image 64x64", "image 64x64", "image 64x64" }, SocialHelp.All(first, "HouseAds/MoreGameUiItem(Clone)"));
        Assert.Equal(3, SocialHelp.All(first, "Grid/GamesCell(Clone)").Length);
        // Both clicks open the first game's page.
        Assert.Equal(2, Regex.Matches(first, @"\[app\] open URL https://example.com/android/com.example.game1").Count);

        // After 6 seconds the server's list has replaced the preloaded one: two house ads, and
        // both clicks now open a different game.
        string later = game.Do("wait 6", "click Buttons Back", "wait 1.5", "click Buttons MoreGames", "show",
          "click MoreGameUiItem(Clone) OnPointerClick tap", "click GamesCell(Clone) Open");
        Assert.Equal(2, SocialHelp.All(later, "HouseAds/MoreGameUiItem(Clone)").Length);
        Assert.Equal(3, SocialHelp.All(later, "Grid/GamesCell(Clone)").Length);
        Assert.Equal(2, Regex.Matches(later, @"open URL https://play.example/store/apps/details\?id=com.example.blockhopper").Count);
      }
      // The list and its images are written under the data folder during the first run.
      Assert.True(File.Exists(Path.Combine(data, "_MoreGames/games.json")));
      Assert.All(new[] { "game1", "game2", "game3" }, g => Assert.True(File.Exists(Path.Combine(data, "_MoreGames/_ActiveDir", g + ".png"))));
      string images = Path.Combine(data, "Pelravel/HouseAd/HouseAd/DownloadedImages");
      Assert.Equal(new[] { "com.example.blockhopper.png", "com.example.blockhopper_featured.png", "com.example.tilerunner.png" },
        Directory.GetFiles(images).Select(Path.GetFileName).OrderBy(f => f, StringComparer.Ordinal));
      Assert.Contains("GET /images/housead/com.example.tilerunner.png", server.TakeLog());

      // A second run on the same data still asks the api, but loads the images from disk instead
      // of downloading them.
      using (var game = new GameProcess(data, wwwBase: "http://127.0.0.1:" + server.Port)) {
        string screen = game.Do("wait 6", "click Buttons Play", "wait 0.5", "show");
        Assert.Contains("FeaturedAdImage: image 96x160", screen);
        string log = server.TakeLog();
        Assert.Contains("GET /api?buildId=com.example.game", log);
        Assert.DoesNotContain("/images/", log);
      }
    }
  }
}

public class SocialHouseAdRules : EngineTest {
  [Fact]
  public void PreloadedListKeepsEachAdAndFeaturedPickNeverRepeatsTheLast () {
    // Adding the component fills the static preloaded lists.
    new GameObject("HouseAd").AddComponent<HouseAd>();
    Assert.Equal(new[] { "game1", "game2", "game3" },
      HouseAd.allPerfectPreloadedHouseAd.Select(a => a.getUrlBasedOnPlatform.Replace("https://example.com/android/com.example.", "")));
    HouseAdInfo[] featured = HouseAd.allPerfectPreloadedFeaturedAd;
    // The two featured ads are told apart by their updated values.
    Assert.Equal(new[] { 1700000000, 1700100000 }, featured.Select(a => a.updated));
    Assert.All(featured, a => Assert.NotNull(a.featuredAdInfo.texture));

    HouseAdInfo last;
    // Repeated picks from two ads never give the same ad twice in a row.
    Assert.True(HouseAd.GetRandomFeaturedAd(featured, out last));
    for (int i = 0; i < 6; i++) {
      Assert.True(HouseAd.GetRandomFeaturedAd(featured, out HouseAdInfo next));
      Assert.NotEqual(last.updated, next.updated);
      last = next;
    }
    // With a single choice, the pick may repeat the last ad.
    Assert.True(HouseAd.GetRandomFeaturedAd(new[] { last }, out HouseAdInfo only));
    Assert.Equal(last.updated, only.updated);
    Assert.True(HouseAd.GetRandomFeaturedAd(new[] { last, last }, out HouseAdInfo same));  // both were shown last
    Assert.Equal(last.updated, same.updated);
    // An empty array gives false.
    Assert.False(HouseAd.GetRandomFeaturedAd(new HouseAdInfo[0], out _));
  }

  [Fact]
  public void FeaturedAdIsKeptWhenItsHouseAdImageFails () {
    HouseAd houseAd = new GameObject("HouseAd").AddComponent<HouseAd>();
    string dir = GameProcess.NewDataPath() + "/";
    File.WriteAllBytes(dir + "featured.png", new Texture2D(96, 160).EncodeToPNG());
    // Points the private persistentPath at a fresh folder that holds only the featured image.
    typeof(HouseAd).GetField("persistentPath", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(houseAd, dir);
    // A single ad whose house-ad image file does not exist while its featured image does.
    string json = "[true, [[\"g\", \"ios\", \"android\", \"file://" + dir + "none.png\", \"file://" + dir + "featured.png\", true, 5]]]";
    houseAd.StartCoroutine((System.Collections.IEnumerator)typeof(HouseAd).GetMethod("LoadHouseAdInfo", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(houseAd, new object[] { json }));
    Frames(2);
    // The failed house-ad image drops the ad from the house-ad list but keeps it as a featured ad.
    Assert.Empty(HouseAd.allPerfectHouseAd);
    HouseAdInfo featured = Assert.Single(HouseAd.allPerfectFeaturedAd);
    Assert.Equal("android", featured.getUrlBasedOnPlatform);
    Assert.Equal(96, featured.featuredAdInfo.texture.width);
  }
}

// Facebook.
public class SocialFacebookTests {
  static int Rubies (GameProcess game) {
    return int.Parse(game.Text("BalanceInfo/RubyBalance"));
  }

  [Fact]
  public void LoginScoresGiftsRequestsFightAndLogout () {
    string data = GameProcess.NewDataPath();
    GameProcess.WritePrefs(data, new Dictionary<string, int> { ["lastScore"] = 400 });
    using (var game = new GameProcess(data)) {
      game.Do("click Buttons LoginToFB", "wait 6");
      Assert.Equal(50, Rubies(game));  // 25 for the first login, 25 from Bella's gift
      string screen = game.Do("show");
      Assert.Contains("GiftPopup(Clone)/UserName: Bella Example", screen);
      Assert.DoesNotContain("Ruby25", screen);
      // The player's own row reads You and comes fourth.
      Assert.Equal(new[] { "Bella Example", "Chris Demo", "Dana Test", "You" }, SocialHelp.All(screen, "FBScrollRow(Clone)/UserName"));
      Assert.Equal(new[] { "1", "2", "3", "4" }, SocialHelp.All(screen, "FBScrollRow(Clone)/Rank"));
      Assert.Equal("SCORE    50", SocialHelp.All(screen, "FBScrollRow(Clone)/ScoreText")[3]);

      // The fight view ranks the player second.
      screen = game.Do("click FBActionHandler ShowFightUI true", "show");
      Assert.Contains("Rank1Name: Dana Test\n", screen);
      Assert.Contains("Rank2Name: You\n", screen);

      Assert.Contains("[facebook] share link", game.Do("click Buttons FacebookWowShare"));
      Assert.Contains("[facebook] app request \"INVITE\"", game.Do("click FBActionHandler Invite"));
      // Sending a gift costs 25 rubies, taking the balance from 50 down to 25.
      Assert.Contains("(send YOUR_GIFT_OBJECT_ID)", game.Do("click FBManager SendGift", "wait 3"));
      Assert.Equal(25, Rubies(game));

      // A revived round carries the saved 400 on; the menu after it sends the new best score.
      ShareRounds.Round(game, "click Buttons WatchRevivalAd", taps: 2);
      screen = game.Do("show");
      Assert.Equal("You", SocialHelp.All(screen, "FBScrollRow(Clone)/UserName")[0]);
      string best = SocialHelp.All(screen, "BestScoreBG/BestScore")[0];
      // The revived round starts from the saved 400, so the new best is at least 400 and heads the
      // list.
      Assert.True(int.Parse(best) >= 400);
      Assert.Equal("SCORE    " + best, SocialHelp.All(screen, "FBScrollRow(Clone)/ScoreText")[0]);
      string challenge = game.Do("click FBActionHandler Challenges");
      Assert.Contains(" of " + best + "! ", challenge);
      // The challenge carries the best score both in its text and in its data.
      Assert.Contains("{\"challenge_score\":" + best + "}", challenge);

      screen = game.Do("click Buttons LogOutFromFB", "show");
      Assert.Contains("[facebook] logged out", screen);
      Assert.Contains("FBLoginButton/connect", screen);
      Assert.DoesNotContain("FBScrollRow", screen);
      game.Do("click Buttons LoginToFB", "wait 1");
      Assert.Equal(25, Rubies(game));  // no second first-login gift
    }
    // Offline, login shows the OOPS popup and grants no rubies.
    using (var game = new GameProcess(offline: true)) {
      game.Do("click Buttons LoginToFB");
      Assert.Equal("OOPS!", game.Text("PopUp/Title"));
      Assert.StartsWith("There was a problem connecting to the network", game.Text("PopUp/Description"));
      Assert.Equal(0, Rubies(game));
    }
  }
}

public class SocialFacebookRules : EngineTest {
  [Theory]
  [InlineData("a score of 100! Go", 11, "9", "a score of 9! Go")]
  [InlineData("score 10", 6, "42", "score 42")]  // the cut stops at the end of the text
  public void Replace100PutsTheScoreInPlace (string text, int index, string score, string expected) {
    Assert.Equal(expected, FacebookManager.Instance.Replace100(text, index, 3, score));
  }

  [Theory]
  [InlineData(50, 50, FB_EVENTS.SCORE_SEND_FAILED, false)]  // the player's stored score is 50
  [InlineData(51, 51, FB_EVENTS.SCORE_SEND_SUCCESS, false)]
  [InlineData(1, 1, FB_EVENTS.SCORE_SEND_SUCCESS, true)]  // the player never posted a score
  public void SendScorePostsOnlyAHigherScore (int sent, int stored, FB_EVENTS expected, bool noScore) {
    var events = new List<FB_EVENTS>();
    // Collects every event the handler raises during the send.
    FBActionHandler.fbEventHandler += events.Add;
    FB.LogInWithReadPermissions(new List<string> { "public_profile" });
    // Reflection reaches the Graph's private users table to delete the player's score.
    if (noScore) {  // as the Graph stand-in keeps a player without a score
      object graph = typeof(FB).GetProperty("Graph", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
      var users = (Dictionary<string, object>)graph.GetType().GetField("users", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(graph);
      ((Dictionary<string, object>)users["100001"]).Remove("score");
    }
    FacebookManager.Instance.ID = "100001";
    FacebookManager.Instance.SendScore(sent);
    // Exactly one event is raised: failure when the sent score does not beat the stored one,
    // success otherwise.
    Assert.Equal(new[] { expected }, events);
    Assert.Equal("100001", FacebookManager.Instance.ID);
    int now = 0;
    // Reads the score back: it stays 50 after a failed send and becomes the sent value after a
    // successful one.
    FB.API("/me/scores", HttpMethod.GET, r => now = SimpleJSON.JSON.Parse(r.RawResult)["data"][0]["score"].AsInt);
    Assert.Equal(stored, now);
  }
}

public class SocialFriendRowRules : EngineTest {
  static Dictionary<string, object> Entry (string id, string name, int score) {
    return new Dictionary<string, object> { ["score"] = score, ["user"] = new Dictionary<string, object> { ["id"] = id, ["name"] = name } };
  }

  static DataFB[] Rows () {
    Transform list = FBActionHandler.Instance.FBScrollViewList.transform;
    // The rows come back in the list's child order.
    return Enumerable.Range(0, list.childCount).Select(i => list.GetChild(i).GetComponent<DataFB>()).ToArray();
  }

  [Fact]
  public void RowsRankInListOrderWithThePlayerAsYouAndFriendsWithoutScoreAfter () {
    Scene.Start();
    FacebookManager fm = FacebookManager.Instance;
    FBActionHandler handler = FBActionHandler.Instance;
    // ID "2" makes the second entry the player, so that row is labelled You.
    fm.ID = "2";
    fm.scoresList = new List<object> { Entry("1", "Ann", 90), Entry("2", "Me", 40), Entry("3", "Cy", 0) };
    handler.LoadScorePanel();
    Frames(1);
    DataFB[] rows = Rows();
    Assert.Equal(new[] { "Ann", "You", "Cy" }, rows.Select(r => r.userName.text));
    Assert.Equal(new[] { "1", "2", "3" }, rows.Select(r => r.rank.text));
    // A score of 0 shows an empty score text.
    Assert.Equal(new[] { "SCORE    90", "SCORE    40", "" }, rows.Select(r => r.scoreText.text));
    // The player's own row has invite and logout buttons but no gift or challenge buttons, while a
    // friend's row has a gift button.
    Assert.False(rows[1].sendGiftButton.activeSelf || rows[1].challengeButton.activeSelf);
    Assert.True(rows[1].inviteButton.activeSelf && rows[1].logoutButton.activeSelf);
    Assert.True(rows[0].sendGiftButton.activeSelf);

    // The friend already in the scores list is not added again; the new friend is appended with
    // rank 4 and no score.
    fm.friendList = new List<object> { new Dictionary<string, object> { ["id"] = "4", ["name"] = "Dee" },
      new Dictionary<string, object> { ["id"] = "1", ["name"] = "Ann" } };
    handler.LoadFriends();
    rows = Rows();
    Assert.Equal(new[] { "Ann", "You", "Cy", "Dee" }, rows.Select(r => r.userName.text));
    Assert.Equal("4", rows[3].rank.text);
    Assert.Equal("", rows[3].scoreText.text);

    // Reloading the score panel rebuilds it from the scores list alone, which drops the appended
    // friend row.
    handler.LoadScorePanel();
    Frames(1);
    Assert.Equal(3, Rows().Length);
  }
}

// Play Games.
public class SocialPlayGamesTests {
  [Fact]
  public void SignInLeaderboardAchievementsAndOfflineError () {
    string data = GameProcess.NewDataPath();
    GameProcess.WritePrefs(data, new Dictionary<string, int> { ["key_hs"] = 7 });
    using (var game = new GameProcess(data)) {
      // Sign-in happens at start-up, and the leaderboard gets the saved best of 7.
      Assert.Contains("[playgames] signed in", game.Do("show"));
      Assert.Contains("[playgames] leaderboards: YOUR_LEADERBOARD_ID 7", game.Do("click Buttons Leaderboard"));
      Assert.Contains("[playgames] achievements: none", game.Do("click Buttons Achievement"));
      // Five score increases unlock the achievement for 5, which then shows as 100%.
      string output = game.Do(Enumerable.Repeat("click ScoreManager IncreaseScore", 5).Append("click Buttons Achievement").ToArray());
      Assert.Contains("[playgames] achievement unlocked YOUR_ACHIEVEMENT_ID_5", output);
      Assert.Contains("[playgames] achievements: YOUR_ACHIEVEMENT_ID_5 100%", output);
    }
    // Offline, the leaderboard button prints no Play Games lines and shows the OOPS popup.
    using (var game = new GameProcess(offline: true)) {
      string output = game.Do("click Buttons Leaderboard", "show");
      Assert.DoesNotContain("[playgames]", output);
      Assert.Contains("PopUp/Title: OOPS!", output);
    }
  }
}
