/*
 * Holds the active language and its texts. The first instance's Awake fills the supported-language
 * list and takes the language saved in PlayerPrefs, or else the system language if supported, or
 * else English, and loads it. ChangeLanguage saves the choice, loads
 * Resources/Languages/<language> as text and splits each non-empty line at its first comma into
 * key and value. GetTextValue returns empty on a missing key, while GetTextWithVariableKey throws.
 * SaveDefaultLanguage writes the Messages fields as lines of the same format to a CSV under
 * persistentDataPath.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;
using System.Reflection;
using System.Text;
using System.Linq.Expressions;

public class Localize : MonoBehaviour {
  public enum Languages {
    English,  //start with 0
    Chinese,
    Portuguese,
    Indonesian,
    Korean,
    Italian,
    Dutch,
    German,
    Urdu,
    Japanese,
    Spanish,
    Swedish,
    Russian,
    Hebrew,
    Turkish,
    Vietnamese,
    Arabic,
    Romanian,
    Polish,
    Greek,
    French,
  };

  /// <summary>
  /// Static so it can be read before Instance exists, as LanguagePage does.
  /// </summary>
  public static string currentLanguage = Languages.English.ToString();
  private const string LANGUAGE_KEY = "LOCALIZE_KEY";
  public static Localize Instance;
  private bool isSaved;
  private List<string> availableLanguages = new List<string>();
  private List<string[]> keyValuePair = new List<string[]>();
  private Dictionary<string, string> currentLanguageKeyPair = new Dictionary<string, string>();

  private void Awake() {
    Init();
  }

  private void Init() {
    // Only the first instance fills the lists and loads texts; later instances do not replace
    // Instance.
    if (Instance == null) {
      InitAvailableLanguages();
      Instance = this;
      if (!isSaved) {
        isSaved = true;
        // GetString returns an empty string for an absent key, which counts as no saved choice.
        currentLanguage = PlayerPrefs.GetString(LANGUAGE_KEY) == string.Empty ? GetAvailableLanguage() : PlayerPrefs.GetString(LANGUAGE_KEY);
        ChangeLanguage(currentLanguage);
      }

    }
  }

  private string GetAvailableLanguage() {
    // A system language whose enum name is not in the list falls back to English.
    return availableLanguages.Contains(Application.systemLanguage.ToString()) ? Application.systemLanguage.ToString() : Languages.English.ToString();
  }

  private void InitAvailableLanguages() {
    availableLanguages.Add(Languages.English.ToString());
    availableLanguages.Add(Languages.Chinese.ToString());
    availableLanguages.Add(Languages.Portuguese.ToString());
    availableLanguages.Add(Languages.Indonesian.ToString());
    availableLanguages.Add(Languages.Korean.ToString());
    availableLanguages.Add(Languages.Italian.ToString());
    availableLanguages.Add(Languages.Dutch.ToString());
    availableLanguages.Add(Languages.German.ToString());
    availableLanguages.Add(Languages.Urdu.ToString());
    availableLanguages.Add(Languages.Japanese.ToString());
    availableLanguages.Add(Languages.Spanish.ToString());
    availableLanguages.Add(Languages.Swedish.ToString());
    availableLanguages.Add(Languages.Russian.ToString());
    availableLanguages.Add(Languages.Hebrew.ToString());
    availableLanguages.Add(Languages.Turkish.ToString());
    availableLanguages.Add(Languages.Vietnamese.ToString());
    availableLanguages.Add(Languages.Arabic.ToString());
    availableLanguages.Add(Languages.Romanian.ToString());
    availableLanguages.Add(Languages.Polish.ToString());
    availableLanguages.Add(Languages.Greek.ToString());
    availableLanguages.Add(Languages.French.ToString());




  }

	private void SaveDefaultLanguage() {
		string[] pair;
		// GetValue(null) reads the fields as static; each becomes a "name,value" row.
		for (int i = 0; i < typeof(Messages).GetFields().Length; i++) {
			FieldInfo field = typeof(Messages).GetFields()[i];
			pair = new string[] { field.Name, field.GetValue(null).ToString() };
			keyValuePair.Add(pair);
		}

		string[][] output = new string[keyValuePair.Count][];
		for (int i = 0; i < output.Length; i++) {
			output[i] = keyValuePair[i];
		}
		int length = output.GetLength(0);
		string delimiter = ",";

		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < length; i++) {
			sb.AppendLine(string.Join(delimiter, output[i]));
		}

		string filePath = GetPath();
		// CreateText overwrites an existing file; WriteLine adds a trailing newline, leaving a
		// blank last line that RemoveEmptyEntries drops on reading.
		StreamWriter outStream = File.CreateText(filePath);
		outStream.WriteLine(sb);
		outStream.Close();
    
    ChangeLanguage(currentLanguage);
	}
  
 

  public void ChangeLanguage(string languageKey) {
    currentLanguageKeyPair.Clear();
    currentLanguage = languageKey;
    PlayerPrefs.SetString(LANGUAGE_KEY, currentLanguage);
    // Lines are split on Environment.NewLine with empty lines removed, e.g. "ok,OK", a newline and
    // "no,NO" give two entries.
    string[] keyPairs = new string[GetAllText().Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).Length];
    for (int i = 0; i < keyPairs.Length; i++) {
      keyPairs[i] = GetAllText().Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries)[i];
    }
    for (int i = 0; i < keyPairs.Length; i++) {
      string a = keyPairs[i];
      // Limiting the split to 2 keeps commas inside values, e.g. "if_you_like_this_game,If you
      // like the game, would..." keeps the whole sentence. A line without a comma leaves one
      // element, q[1] throws and that line is skipped; a duplicate key makes Add throw
      // ArgumentException, which is not caught.
      string[] q = a.Split(new char[] { ',' }, 2);
      try {
        currentLanguageKeyPair.Add(q[0], q[1]);
      } catch (IndexOutOfRangeException uoore) {
        Console.Write(uoore);
      }


    }
  }

  /// <summary>
  /// Throws KeyNotFoundException when the key is absent.
  /// </summary>
  public string GetTextWithVariableKey(string key) {
    return currentLanguageKeyPair[key];
  }

  public string GetTextValue(string key) {
    return (currentLanguageKeyPair.ContainsKey(key)) ? currentLanguageKeyPair[key] : string.Empty;
  }

  public static string GetVariablesName(string variable) {
    return GetMemberName(() => variable);
  }

  /// <summary>
  /// The lambda body must be a member access, e.g. () =&gt; Messages.ok gives "ok"; any other body
  /// makes the cast throw InvalidCastException.
  /// </summary>
  public static string GetMemberName<T>(Expression<Func<T>> memberExpression) {
    MemberExpression expressionBody = (MemberExpression)memberExpression.Body;
    return expressionBody.Member.Name;
  }

  /// <summary>
  /// A missing resource loads as null, reading .text throws, and the empty result leaves the
  /// dictionary empty.
  /// </summary>
  private string GetAllText() {
    try {
      return ((TextAsset)Resources.Load("Languages/" + currentLanguage)).text;
    } catch {
      return string.Empty;
    }
  }

  /// <summary>
  /// For example, French gives French.csv in the persistent data folder.
  /// </summary>
  private string GetPath() {
    return Path.Combine(Application.persistentDataPath, currentLanguage + ".csv");
  }
}
