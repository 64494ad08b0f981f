/*
 * Holds a public difficulty level on a first-come static singleton.
 */
using UnityEngine;

public class Difficulty : MonoBehaviour {
  public static Difficulty Instance;
  public int difficultyLevel = 0;

  void Awake () {
    if ( Instance == null ) {
      Instance = this;
    }
  }
}
