/*
 * Shows the "vc" currency balance in a text field. It reads the balance once at Start and again on
 * each store balance-change event received while the object is enabled. Subscribing in OnEnable
 * and unsubscribing in OnDisable keeps disabled counters off the static event.
 */
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ruby counter.
/// </summary>
public class RubyCounter : MonoBehaviour
{
    /// <summary>
    /// The text which represents the ruby count.
    /// </summary>
    public Text rubyText;

    /// <summary>
    /// On enable event.
    /// </summary>
    void OnEnable()
    {
        StoreEvents.OnCurrencyBalanceChanged += onCurrencyBalanceChanged;
    }

    /// <summary>
    /// On disable event.
    /// </summary>
    void OnDisable()
    {
        StoreEvents.OnCurrencyBalanceChanged -= onCurrencyBalanceChanged;
    }

    /// <summary>
    /// Start event.
    /// </summary>
    void Start()
    {
        rubyText.text = StoreInventory.GetItemBalance ("vc").ToString ();
    }

    /// <summary>
    /// The event arguments are ignored; the balance is always re-read from the store inventory.
    /// </summary>
    void onCurrencyBalanceChanged(VirtualCurrency vc, int balance, int amountAdded)
    {
        rubyText.text = StoreInventory.GetItemBalance ("vc").ToString ();
    }
}
