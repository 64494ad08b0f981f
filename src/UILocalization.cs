/*
 * Fills this GameObject's Text from Localize using the GameObject's name as key, at Start and
 * after each scene load; a missing key gives empty text.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILocalization : MonoBehaviour {

  void Start () {
    if(Localize.Instance != null){
      gameObject.GetComponent<Text> ().text = Localize.Instance.GetTextValue (gameObject.name);

    }
  }

  void OnLevelWasLoaded() {
    if(Localize.Instance != null){
      gameObject.GetComponent<Text> ().text = Localize.Instance.GetTextValue (gameObject.name);
    }
  }
}
