/*
 * Checks sharing, rating and analytics by playing rounds in a separate game process and matching
 * the log lines it prints. ShareRounds.Round builds one command list, a start button, closing the
 * featured ad, resuming, some taps and a long wait, and sends it in one Do call, so the returned
 * output covers the whole round. Popup reads the popup description that the game-over screen
 * leaves up.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

// Sharing, rating and analytics, run through the program's own scene.
static class ShareRounds {
  // A first Play: the featured ad opens and pauses the game; close it, resume, hop and fall.
  public static string Round (GameProcess game, string start = "click Buttons Play", int taps = 1) {
    // The start command can also be WatchRevivalAd, which revives a round from the saved last
    // score.
    var cmds = new List<string> { start, "wait 1.5", "key Escape", "click Notification Submit", "wait 1" };
    for (int i = 0; i < taps; i++) cmds.Add("tap");
    // The 8-second wait is long enough for the player to fall and the Game Over screen to appear.
    cmds.Add("wait 8");
    return game.Do(cmds.ToArray());
  }

  public static string Popup (GameProcess game) {
    return game.Text("PopUp/Description");
  }
}

public class ShareTests {
  [Fact]
  public void ShareButtonAsksStoragePermissionOnceThenSharesScreenshotWithMessage () {
    string data = GameProcess.NewDataPath();
    GameProcess.WritePrefs(data, new Dictionary<string, int> { ["key_hs"] = 12 });
    using (var game = new GameProcess(data)) {
      string first = game.Do("click Buttons Share true", "wait 1");
      // The first share asks for the storage permission before sharing.
      Assert.Contains("[android] permission android.permission.WRITE_EXTERNAL_STORAGE granted", first);
      // The message includes the best score of 12, and the screenshot is 1080x1920.
      Assert.Matches(@"\[share\] "".+"" "".* of 12! .*"" with image 1080x1920", first);
      string second = game.Do("click Buttons Share true", "wait 1");
      // Once the permission has been granted, a second share asks nothing.
      Assert.DoesNotContain("[android]", second);
      Assert.Matches(@"\[share\] "".+"" "".* of 12! .*"" with image 1080x1920", second);
    }
  }

  // A revived round carries the saved last score (60) on; only the first round of 50 or more offers the share.
  [Theory]
  [InlineData(0, true)]
  [InlineData(1, false)]
  public void FirstRoundOf50BringsSharePopupWhoseYesSharesOnFacebook (int scoredBefore, bool popup) {
    string data = GameProcess.NewDataPath();
    // The revived round carries 60 on, and the two taps can add one point, so the score ends at 60
    // or 61.
    GameProcess.WritePrefs(data, new Dictionary<string, int> { ["lastScore"] = 60, ["score_manager_is_scored"] = scoredBefore });
    using (var game = new GameProcess(data)) {
      Assert.Contains(" - Game Over", ShareRounds.Round(game, "click Buttons WatchRevivalAd", 2));
      Assert.Matches("^6[01]$", game.Text("GameOverScore"));
      // The popup appears only when score_manager_is_scored was 0 before the round.
      Assert.Equal(popup, ShareRounds.Popup(game) == "Great score! Let your buddies know about it by sharing now!");
      if (!popup) return;
      string shared = game.Do("click Notification Submit", "wait 1");
      Assert.Matches(@"\[facebook\] share link .* of 6[01]! ", shared);
      Assert.Matches(@"\[analytics\] \S+ - Score_Shared", shared);
    }
  }
}

public class RateTests {
  const string StorePage = "[app] open URL https://play.google.com/store/apps/details?id=";

  [Fact]
  public void RateButtonOpensStorePage () {
    using (var game = new GameProcess()) {
      string output = game.Do("click Buttons Rate");
      Assert.Contains(StorePage, output);
    }
  }

  // The popup comes at the end of the 30th round played, unless the player has rated already.
  [Theory]
  [InlineData(29, 0, true)]
  [InlineData(28, 0, false)]
  [InlineData(29, 1, false)]
  public void ThirtiethRoundBringsRatePopupWhoseYesOpensStorePage (int played, int rated, bool popup) {
    string data = GameProcess.NewDataPath();
    GameProcess.WritePrefs(data, new Dictionary<string, int> { ["stat_game_played"] = played, ["reviewKey"] = rated });
    using (var game = new GameProcess(data)) {
      Assert.Contains(" - Game Over", ShareRounds.Round(game));
      Assert.Equal(popup, ShareRounds.Popup(game) == "If you like the game, would you please leave a review?");
      if (!popup) return;
      string output = game.Do("click Notification Submit", "wait 1");
      Assert.Matches(@"\[facebook\] app event \S+ - Rate pop up clicked", output);
      Assert.Contains(StorePage, output);
    }
  }
}

public class AnalyticsTests {
  static void Reported (string output, params string[] screens) {
    // Each screen name must be reported as its own line ending in an empty "{}".
    foreach (string s in screens) Assert.Matches(new Regex(@"^\[analytics\] \S+ - " + s + " {}$", RegexOptions.Multiline), output);
  }

  static void AppEvent (string output, string name) {
    Assert.Matches(new Regex(@"^\[facebook\] app event \S+ - " + name + "$", RegexOptions.Multiline), output);
  }

  [Fact]
  public void ScreensGoToAnalyticsAndButtonsToFacebookAppEvents () {
    using (var game = new GameProcess()) {
      // A Do with no commands returns the start-up output, which reports the Menu screen.
      Reported(game.Do(), "Menu");
      // One round passes through Game Play, Pause (the featured ad), Game Over and back to Menu.
      Reported(ShareRounds.Round(game), "Game Play", "Pause", "Game Over", "Menu");
      Reported(game.Do("click Buttons Language", "wait 1"), "Language");
      string more = game.Do("click Buttons Back", "wait 1", "click Buttons MoreGames", "wait 1");
      Reported(more, "More Games");
      AppEvent(more, "More Games");
      AppEvent(game.Do("click Buttons Back", "wait 1", "click Buttons Rate"), "Rate button clicked");
      // The revival button alone reports the Revival Game Play screen.
      Reported(game.Do("click Buttons WatchRevivalAd"), "Revival Game Play");
    }
  }
}
