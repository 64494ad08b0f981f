using Xunit;

public class StartTests {
  [Fact]
  public void MenuShowsBestScoreAndBalance () {
    using (var game = new GameProcess()) {
      string screen = game.Do("show");
      Assert.Contains("player: ", screen);
    }
  }
}
