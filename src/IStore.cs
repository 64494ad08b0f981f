/*
 * Wraps Soomla store calls in static helpers keyed by item id strings. Balance reads check
 * SoomlaStore.Initialized first and fall back to false or 0. Give, Take and Buy call
 * StoreInventory directly, and Buy turns any exception into an error popup. Restore sets up
 * restore-event handling before asking the store to restore transactions.
 */
using System;
using static Notification;
using Soomla.Store;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/**
 * Handles ios and android in-app purchase
 */
public class IStore : MonoBehaviour
{
    /**
     * Returns whether product purchased
     */
    public static bool IsPurchased(string id)
    {
        // Before init this gives the same false as an item that is not owned.
        if (SoomlaStore.Initialized == false)
        {
            return false;
        }

        // Ownership means a balance of exactly 1, so a balance of 0 or 2 both return false.
        return StoreInventory.GetItemBalance(id) == 1;
    }

    /**
     * Buy product
     */
    public static void Buy(string id)
    {
        try
        {
            StoreInventory.BuyItem(id);
        }
        catch (Exception)
        {
            // The exception is swallowed here. The progress bar is hidden and a localized error
            // popup is shown instead.
            Notify.HideProgressBar();
            Notify.OpenPopUp(Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.oops)), Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.there_was_a_problem_during_purchase)), TYPE.ERROR);
        }
    }

    /**
     * Give product
     */
    public static void Give(string id, int amount)
    {
        StoreInventory.GiveItem(id, amount);
    }

    /**
     * Take product
     */
    public static void Take(string id, int amount)
    {
        StoreInventory.TakeItem(id, amount);
    }

    /**
    * Get balance of product. Calling balance before init will cause crash
    */
    public static int GetBalance(string id)
    {
        // Returning 0 before init avoids the crash, but callers cannot tell an uninitialized store
        // from an empty balance.
        if (SoomlaStore.Initialized == false)
        {
            return 0;
        }

        return StoreInventory.GetItemBalance(id);
    }

    /**
     * Restore purchases
     */
    public static void Restore()
    {
        // Runs before RestoreTransactions so that events raised by the restore find their handling
        // in place.
        _Singleton<IStoreEvents>.Instance.InitializeRestoreTransactionEvents();
        SoomlaStore.RestoreTransactions();
    }
}
