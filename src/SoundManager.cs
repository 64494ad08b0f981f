/*
 * Plays effects and background music only while sound is on, storing the setting in PlayerPrefs
 * where 0 means on, and swaps the sound button sprite to match.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {
	const string IS_SOUND = "isSound";
	public static SoundManager Instance;
	public AudioSource bgSound, button, ruby, destroy, gameOver, jump, normalJumpjump, score, celebrate, notEnoughRuby, wheelRotation, wheelRotationFinish, wheelRotationHook, wheelStopRotation, notification, videoWatched;
	public Sprite soundOnSprite, soundOffSprite;
	public static bool isSound;

	void Awake() {
		if (Instance == null)
			Instance = this;
	}

	void Start() {		
		CheckSound();
	}

	/// <summary>
	/// Rechecks the stored setting one second after a scene loads.
	/// </summary>
	void OnLevelWasLoaded() {
		Invoke("CheckSound", 1);
	}

	public void CheckSound() {		
		if (PlayerPrefs.GetInt(IS_SOUND) == 0) {
			isSound = true;
			ContextMenu.Instance.UISound.sprite = soundOnSprite;
			PlayBGSound();
		} else {
			isSound = false;
			ContextMenu.Instance.UISound.sprite = soundOffSprite;
			bgSound.Stop();			
		}
	}

	public void PlayBGSound() {
		if(!bgSound.isPlaying)
			bgSound.Play();
	}

	/// <summary>
	/// Flips the setting, writes 1 for off or 0 for on, updates the sprite and music, then reports
	/// the new state through the callback.
	/// </summary>
	public void ToggleSound(System.Action<bool> isSoundOn) {
		if (isSound) {
			isSound = false;
			PlayerPrefs.SetInt(IS_SOUND, 1);
			ContextMenu.Instance.UISound.sprite = soundOffSprite;
			bgSound.Stop();
			isSoundOn(false);
		} else {
			isSound = true;
			bgSound.Play();
			PlayerPrefs.SetInt(IS_SOUND, 0);
			ContextMenu.Instance.UISound.sprite = soundOnSprite;
			isSoundOn(true);
		}
	}

	public void PlaySound(AudioSource audio) {
		if (isSound && audio != null) {
			audio.Play();
		}
	}
}
