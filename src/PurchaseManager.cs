/*
 * Tracks which character prefabs are locked or owned through IStore, keeps the last chosen
 * character's name in PlayerPrefs, and scrolls the selection panel to it. On Start every prefab's
 * locker is shown, then hidden again for each one IStore reports as purchased, and the panel
 * slides to the saved character. Select and UnlockRandomCharacter buy through IStore and save the
 * new choice. OnPlayerSelect, hooked to ScrollRectSnap by InitCharacters, sets the shared
 * selectedPlayerMeshObject, as Unlock also does.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PurchaseManager : MonoBehaviour {
	const string LAST_PLAYER_TAG = "p_LastPlayer";
	public static PurchaseManager Instance;
	public GameObject[] itemPrefabs;
	List<int> randomCharacterUniquelist = new List<int>();
	public GameObject balanceInfoParent, removeAd;
	public GameObject selectedPlayerMeshObject;
	int retryCounter;

	void Awake() {
		if (Instance == null)
			Instance = this;
	}

	void Start() {
		CheckItems();
		CheckToHideRemoveAd();
	}

	public void CheckToHideRemoveAd() {
		if (IStore.IsPurchased(".removead"))
			removeAd.SetActive(false);
	}
	//Loop through each items
	public void CheckItems() {
		// Locking every prefab first means only purchased ones end with a hidden locker; Unlock
		// also moves selectedPlayerMeshObject, so after the loop it points at the last purchased
		// prefab.
		for (int i = 0; i < itemPrefabs.Length; i++) {
			PlayerInfo playerInfo = itemPrefabs[i].GetComponent<PlayerInfo>();
			Lock(playerInfo);

			if (IStore.IsPurchased(itemPrefabs[i].name)) {
				Unlock(playerInfo);
			}
		}

		SetLastSavedPlayer((bool isSet) => {

		});
	}

	public void InitCharacters(ScrollRectSnap scrollRectSnap) {
		scrollRectSnap.OnSelect += this.OnPlayerSelect;
	}

	void OnPlayerSelect(GameObject playerObj) {
		if (!GlobalData.isInGamePlay) {
			// A character is usable if it is named char1, is purchased, or its locker is already
			// hidden; otherwise the selection is cleared to null.
			if (playerObj.name == "char1" || IStore.IsPurchased(playerObj.name) || !playerObj.GetComponent<PlayerInfo>().locker.activeSelf) {
				Player.Instance.isCharacter = playerObj.GetComponent<PlayerInfo>().isCharacter;
				Player.Instance.destroyEffect.startColor = playerObj.GetComponent<PlayerInfo>().destroyColor;
				selectedPlayerMeshObject = playerObj.transform.Find("GameObject").gameObject;
				SaveLastPlayerName(playerObj.name);
			} else {
				selectedPlayerMeshObject = null;
			}
		}
	}

	void Spawn(GameObject item) {

	}

	public void UpdateBalance() {
		ContextMenu.Instance.UIRubyBalance.text = IStore.GetBalance("vc").ToString();
	}

	void SaveLastPlayerName(PlayerInfo playerInfo) {
		Player.Instance.isCharacter = playerInfo.isCharacter;
		Player.Instance.destroyEffect.startColor = playerInfo.destroyColor;
		PlayerPrefs.SetString(LAST_PLAYER_TAG, playerInfo.gameObject.name);
	}

	void SaveLastPlayerName(string playerName) {
		PlayerPrefs.SetString(LAST_PLAYER_TAG, playerName);
	}

	string GetLastPlayerName() {
		// With nothing stored yet, the first prefab's name becomes the default, so a non-empty
		// array always yields a name.
		if (itemPrefabs.Length > 0 && PlayerPrefs.GetString(LAST_PLAYER_TAG) == string.Empty)
			PlayerPrefs.SetString(LAST_PLAYER_TAG, itemPrefabs[0].gameObject.name);
		return PlayerPrefs.GetString(LAST_PLAYER_TAG);
	}

	void SetLastSavedPlayer(System.Action<bool> isSet) {
		string playerName = GetLastPlayerName();
		int length = itemPrefabs.Length;
		Vector3 position = new Vector3();

		// Only the first matching prefab is used; if none matches, no coroutine starts and isSet
		// is never called.
		for (int i = 0; i < length; i++) {
			if (itemPrefabs[i].name == playerName) {
				Vector3 targetPosition = itemPrefabs[i].transform.localPosition;
				Vector3 panelPosition = GameManager.Instance.scrollRectSnap.scrollPanel.gameObject.transform.localPosition;
				// Negating the item's local x centres it: an item at x = 300 moves the panel to x
				// = -300, keeping the panel's y and z.
				position = new Vector3(-targetPosition.x, panelPosition.y, panelPosition.z);

				StartCoroutine(SettingPlayer(position, (bool isDone) => {
					isSet(true);
				}));

				break;
			}
		}
	}

	IEnumerator SettingPlayer(Vector3 targetPosition, System.Action<bool> isDone) {
		yield return StartCoroutine(Actions.MoveTo(GameManager.Instance.scrollRectSnap.scrollPanel.gameObject, targetPosition, 0.3f));

		yield return PV.P5;

		isDone(true);
	}

	public void Select(PlayerInfo info) {
		Vector3 targetPosition = info.gameObject.transform.localPosition;
		Vector3 panelPosition = GameManager.Instance.scrollRectSnap.scrollPanel.gameObject.transform.localPosition;
		Vector3 position = new Vector3(-targetPosition.x, panelPosition.y, panelPosition.z);

		// The scroll starts before the purchase check, so the panel moves to the item even when
		// buying fails.
		StartCoroutine(SettingPlayer(position, (bool isDone) => { }));

		if (IStore.IsPurchased(info.gameObject.name)) {
			Unlock(info);
			SaveLastPlayerName(info);
		} else {
			if (IStore.GetBalance("vc") >= 100) {
				IStore.Buy(info.gameObject.name);
				Unlock(info);
				SaveLastPlayerName(info);
				SoundManager.Instance.PlaySound(SoundManager.Instance.celebrate);
			} else {
				TriggerToNotEnoughCurrency();
			}
		}
	}

	/// <summary>
	/// The first call only plays the not-enough-currency feedback; the second resets the counter,
	/// scrolls to the saved character, then calls GameManager.DoPlay(false).
	/// </summary>
	public void Retry() {
		retryCounter++;
		if (retryCounter > 1) {
			retryCounter = 0;
			SetLastSavedPlayer((bool isSet) => {
				GameManager.Instance.DoPlay(false);
			});
		} else {
			TriggerToNotEnoughCurrency();
		}
	}

	public void TriggerToNotEnoughCurrency() {
		SoundManager.Instance.PlaySound(SoundManager.Instance.notEnoughRuby);
		balanceInfoParent.GetComponent<Animator>().SetTrigger("isTrigger");
	}

	public GameObject UnlockRandomCharacter() {
		bool done = false;
		// Draws indices until one is unpurchased and not index 0, then buys it, saves it as the
		// last player and returns it.
		while (!done) {
			int rand = GameBehaviour.UniqueRandomNumber(itemPrefabs.Length, randomCharacterUniquelist);
			GameObject item = itemPrefabs[rand];
			if (!IStore.IsPurchased(item.name) && rand != 0) {
				IStore.Buy(item.name);
				SaveLastPlayerName(item.GetComponent<PlayerInfo>());
				done = true;
				return item;
			}
		}

		return null;
	}

	public bool IsCharactersAvailable() {
		for (int i = 0; i < itemPrefabs.Length; i++) {
			GameObject item = itemPrefabs[i];
			if (!IStore.IsPurchased(item.name))
				return true;
		}
		return false;
	}

	void Unlock(PlayerInfo info) {
		selectedPlayerMeshObject = info.gameObject.transform.Find("GameObject").gameObject;
		info.locker.SetActive(false);
	}

	void Lock(PlayerInfo info) {
		info.locker.SetActive(true);
	}
}
