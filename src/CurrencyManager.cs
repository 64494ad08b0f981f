/*
 * The first instance to wake becomes the static instance, and it passes virtual currency gifts and
 * charges to IStore under the key "vc".
 */
using UnityEngine;

public class CurrencyManager : MonoBehaviour {
  public static CurrencyManager instance;

  void Awake () {
    if (instance == null) {
      instance = this;
    }
  }

  public void GiveVirtualCurrency (int amount) {
    IStore.Give ("vc", amount);
  }

  public void TakeVirtualCurrency (int amount) {
    IStore.Take ("vc", amount);
  }
}
