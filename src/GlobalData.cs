/// <summary>
/// Process-wide static flags that GameManager and other scripts set and read to track the current
/// phase of play.
/// </summary>
public static class GlobalData {
  public static bool isToMove = true;
  public static bool isToStartMainGame = false;
  public static bool isInGamePlay = false;
  public static bool isInGameOver = false;
  public static bool isInPause = false;
  public static bool isInTutorial = false;
}
