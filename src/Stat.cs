/*
 * Keeps lifetime play stats in PlayerPrefs and shows them on Start: games played, total score,
 * integer average, ScoreManager's best score, and play time as h:mm:ss. Play time builds up
 * between a CountSeconds call and the next StopCountingSeconds. SetGamePlayCounts moves the round
 * number on, and SetScore uses that number so each round's score is added only once.
 */
using UnityEngine;
using UnityEngine.UI;

public class Stat : MonoBehaviour {
  public static Stat Instance;
  public Text UIGamePlayed, UITotalScore, UIAverageScore, UIBestScore, UITimeSpent;

  private const string KEY_GAME_PLAYED = "stat_game_played";
  private const string KEY_TOTAL_SCORE = "stat_total_score";
  private const string KEY_SCORED_ROUND = "stat_scored_round";
  private const string KEY_SECONDS = "stat_seconds";

  private bool isCounting;
  private float startTime;

  void Awake () {
    if (Instance == null) {
      Instance = this;
    }
  }

  void Start () {
    int played = PlayerPrefs.GetInt (KEY_GAME_PLAYED);
    int total = PlayerPrefs.GetInt (KEY_TOTAL_SCORE);
    int seconds = (int)PlayerPrefs.GetFloat (KEY_SECONDS);
    UIGamePlayed.text = played.ToString ();
    UITotalScore.text = total.ToString ();
    // This is integer division: a total of 25 over 2 games shows 12, and zero games show 0 instead
    // of dividing by zero.
    UIAverageScore.text = (played > 0 ? total / played : 0).ToString ();
    UIBestScore.text = ScoreManager.highScore.ToString ();
    // For example, 3725 seconds shows as 1:02:05.
    UITimeSpent.text = string.Format ("{0}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60);
  }

  public void CountSeconds () {
    isCounting = true;
    startTime = Time.time;
  }

  public void StopCountingSeconds () {
    // A stop without a matching start is ignored, so the same span is never added twice.
    if (!isCounting) {
      return;
    }
    isCounting = false;
    PlayerPrefs.SetFloat (KEY_SECONDS, PlayerPrefs.GetFloat (KEY_SECONDS) + Time.time - startTime);
  }

  public static void SetGamePlayCounts () {
    PlayerPrefs.SetInt (KEY_GAME_PLAYED, PlayerPrefs.GetInt (KEY_GAME_PLAYED) + 1);
  }

  // Adds the finished round's score once; later calls for the same round change nothing.
  public static void SetScore () {
    int round = PlayerPrefs.GetInt (KEY_GAME_PLAYED);
    // Nothing is added before the first SetGamePlayCounts, while the round is still 0.
    if (round == 0 || PlayerPrefs.GetInt (KEY_SCORED_ROUND) == round) {
      return;
    }
    PlayerPrefs.SetInt (KEY_SCORED_ROUND, round);
    PlayerPrefs.SetInt (KEY_TOTAL_SCORE, PlayerPrefs.GetInt (KEY_TOTAL_SCORE) + ScoreManager.score);
  }

  public static string GetTotalGamePlayed () {
    return PlayerPrefs.GetInt (KEY_GAME_PLAYED).ToString ();
  }
}
