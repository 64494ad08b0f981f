/*
 * Language picker page in which each button's GameObject name is a language key. Tapping a button
 * switches Localize to that language, refreshes the title and gives the tapped button's BG image
 * the selected sprite and all other buttons the deselected one. It then plays a short scale pulse.
 * On Start it reports analytics and highlights the button whose name equals the current language.
 */
using UnityEngine;
using UnityEngine.UI;
using ExtensionMethods;
using System.Collections;

/// <summary>
/// With this attribute Start can run in the editor, where the static currentLanguage keeps its
/// English default unless Localize has run.
/// </summary>
[ExecuteInEditMode]
public class LanguagePage : MonoBehaviour {
  public GameObject parent;
  public Text languageTitle;
  public Sprite selectedLanguageButtonSprite;
  public Sprite deselectedLanguageButtonSprite;
  public GameObject[] buttons;

  private void Start() {
    AnalyticsService.Report(AnalyticsService.LANGUAGE_SCENE);
    SelectAndDeselect(Localize.currentLanguage);
  }

  /// <summary>
  /// The button's name is passed straight on as the language key, so it must match a Languages name
  /// and a resource file.
  /// </summary>
  public void ChangeLanguage(GameObject g) {
    Localize.Instance.ChangeLanguage(g.name);
    languageTitle.text = Localize.Instance.GetTextValue("language");
    SelectAndDeselect(g);
    ShowAnimation(g);
  }

  /// <summary>
  /// Each button needs a child named BG with an Image; otherwise Find returns null and the next
  /// access throws.
  /// </summary>
  private void SelectAndDeselect(GameObject selectedButton) {
    for (int i = 0; i < buttons.Length; i++) {
      GameObject b = buttons[i];
      if (selectedButton == b) {
        Image bg = b.transform.Find("BG").gameObject.GetComponent<Image>();
        bg.sprite = selectedLanguageButtonSprite;
      } else {
        Image bg = b.transform.Find("BG").gameObject.GetComponent<Image>();
        bg.sprite = deselectedLanguageButtonSprite;
      }
    }
  }

  public void ReloadPage() {
    Navigation.Instance.LoadLevel(0);
  }

  private void SelectAndDeselect(string selectedButtonName) {
    for (int i = 0; i < buttons.Length; i++) {
      GameObject b = buttons[i];
      if (selectedButtonName == b.name) {
        Image bg = b.transform.Find("BG").gameObject.GetComponent<Image>();
        bg.sprite = selectedLanguageButtonSprite;
      } else {
        Image bg = b.transform.Find("BG").gameObject.GetComponent<Image>();
        bg.sprite = deselectedLanguageButtonSprite;
      }
    }
  }

  private void ShowAnimation(GameObject obj) {
    StartCoroutine(ShowingAnim(obj));
  }
  /// <summary>
  /// Two 0.1-second phases scale 1 to 1.1 and back; the loops end before p reaches exactly 1, so
  /// the scale is set to one afterwards.
  /// </summary>
  IEnumerator ShowingAnim(GameObject obj) {
    for (float t = 0f; t <= 0.1f; t += Time.deltaTime) {
      float p = t / 0.1f;
      obj.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 1.1f, p);
      yield return null;
    }
    for (float t = 0f; t <= 0.1f; t += Time.deltaTime) {
      float p = t / 0.1f;
      obj.transform.localScale = Vector3.Lerp(Vector3.one * 1.1f, Vector3.one, p);
      yield return null;
    }
    obj.transform.localScale = Vector3.one;
  }
}
