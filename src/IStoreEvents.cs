/*
 * Connects Soomla store events to game reactions and starts the store with IStoreCredits if it is
 * not already running. When the store initializes, it applies ad removal, starts the ad service
 * with the purchase state, shows the balance, grants "char1" for free and refreshes character
 * unlocks. Ad-removal purchases show a progress bar. Success, cancel and error events hide the bar
 * and open localized popups. Restore handlers are attached at most once per run through a static
 * flag.
 */
using System;
using System.Linq.Expressions;
using Soomla.Store;
using UnityEngine;

/// <summary>
/// IStore events.
/// </summary>
public class IStoreEvents : MonoBehaviour
{
    /// <summary>
    /// Is the event initialized.
    /// </summary>
    private static bool isRestoreTransactionInitialized = false;
    /// <summary>
    /// The restore purchase action.
    /// </summary>
    private static System.Action <bool> onRestorePurchaseCompleted;
    /// <summary>
    /// The remove ad purchase action.
    /// </summary>
    private static System.Action <bool> removeAdPurchaseCompleted;

    /// <summary>
    /// Initialize.
    /// </summary>
    void Start()
    {
        // Handlers are attached before Initialize so OnSoomlaStoreInitialized can receive the
        // event that call raises.
        StoreEvents.OnSoomlaStoreInitialized += OnSoomlaStoreInitialized;
        StoreEvents.OnItemPurchaseStarted += OnItemPurchaseStarted;
        StoreEvents.OnItemPurchased += OnItemPurchased;
        StoreEvents.OnCurrencyBalanceChanged += OnCurrencyBalanceChanged;
        StoreEvents.OnMarketPurchaseCancelled += OnMarketPurchaseCancelled;
        StoreEvents.OnUnexpectedStoreError += OnUnexpectedStoreError;

        if (!SoomlaStore.Initialized)
            SoomlaStore.Initialize (new IStoreCredits ());
    }

    /// <summary>
    /// Initializes restore transaction events.
    /// </summary>
    public void InitializeRestoreTransactionEvents()
    {
        // The static flag stops repeated calls or new instances from adding duplicate handlers,
        // which would open each popup more than once.
        if (isRestoreTransactionInitialized == false)
        {
            isRestoreTransactionInitialized = true;
            StoreEvents.OnRestoreTransactionsStarted += OnRestoreTransactionsStarted;
            StoreEvents.OnRestoreTransactionsFinished += OnRestoreTransactionsFinished;
        }
    }

    void OnSoomlaStoreInitialized()
    {
        // Ad removal is applied before AdManager.Initialize receives the purchase state.
        AdScheme.CheckToRemoveAd();
        com.ralvetro.services.AdManager.AdManager.Initialize(IStore.IsPurchased(".removead"));
        ContextMenu.Instance.UIRubyBalance.text = IStore.GetBalance("vc").ToString();

		// Grants the first character as the default; the check stops a second grant on later
		// initializations.
		if (IStore.IsPurchased ("char1") == false) {
			IStore.Give ("char1", 1);
		}

        // IncentiveService and IncentiveWheel may be absent, so they are null-checked;
        // PurchaseManager is not, so it must exist when these events fire.
        if (IncentiveService.Instance != null)
        {
            IncentiveService.Instance.CheckToUnlockCharacter();
        }

		PurchaseManager.Instance.CheckItems ();
    }

    /// <summary>
    /// On item purchase started.
    /// </summary>
    /// <param name="pv">Item stats.</param>
    void OnItemPurchaseStarted(PurchasableVirtualItem pv)
	{
		// Only the ad-removal purchase shows a progress bar; the completion callback does nothing.
		if (pv.ID == ".removead")
        {
            Notification.Notify.ShowProgressBar((bool isShowing) => {});   
        }
    }

    /// <summary>
    /// On item purchased.
    /// </summary>
    /// <param name="pv">Item stats.</param>
    void OnItemPurchased(PurchasableVirtualItem pv, String s)
	{
        // The bar is hidden for every purchased item, including character purchases that never
        // showed one.
        Notification.Notify.HideProgressBar();
		if (pv.ID == ".removead")
        {
            AdScheme.CheckToRemoveAd();
            Notification.Notify.OpenPopUp(Localize.Instance.GetTextValue(Localize.GetMemberName<string>(() => Messages.congratulation)), Localize.Instance.GetTextValue(Localize.GetMemberName<string>(() => Messages.removed_all_ad)), Notification.TYPE.SUCCESS);
        }
    }

    /// <summary>
    /// On currency balance changed.
    /// </summary>
    /// <param name="vc">Virtual currency.</param>
    /// <param name="balance">Current ruby amount.</param>
    /// <param name="amountAdded">The change in rubies.</param>
    void OnCurrencyBalanceChanged(VirtualCurrency vc, int balance, int amountAdded)
    {
        // Any currency change refreshes the shop balance and re-checks unlocks, because a higher
        // balance can make characters affordable.
        PurchaseManager.Instance.UpdateBalance();
        if (IncentiveService.Instance != null)
        {
            IncentiveService.Instance.CheckToUnlockCharacter();
        }

        if (IncentiveWheel.Instance != null)
        {
            IncentiveWheel.Instance.UpdateBalance();
        }
    }

    /// <summary>
    /// On restore transaction started.
    /// </summary>
    void OnRestoreTransactionsStarted()
    {
        // The bar stays up until OnRestoreTransactionsFinished hides it.
        Notification.Notify.ShowProgressBar((bool isShowing) => {});
    }

    /// <summary>
    /// On market purchased cancelled.
    /// </summary>
    /// <param name="pv">NO_ADS purchased item.</param>
    void OnMarketPurchaseCancelled(PurchasableVirtualItem pv)
    {
        // Uses the same popup text as a store error.
        Notification.Notify.HideProgressBar();
        Notification.Notify.OpenPopUp(Localize.Instance.GetTextValue(Localize.GetMemberName<string>(() => Messages.oops)), Localize.Instance.GetTextValue(Localize.GetMemberName<string>(() => Messages.there_was_a_problem_during_purchase)), Notification.TYPE.ERROR);
    }

    /// <summary>
    /// On restore transaction finished.
    /// </summary>
    /// <param name="success">Restore success or failure.</param>
    void OnRestoreTransactionsFinished(bool success)
    {
        Notification.Notify.HideProgressBar();
        if (success)
        {
			Notification.Notify.OpenPopUp(Localize.Instance.GetTextValue(Localize.GetMemberName<string>(() => Messages.congratulation)), Localize.Instance.GetTextValue(Localize.GetMemberName<string>(() => Messages.restored_all_items)), Notification.TYPE.SUCCESS);
        }
        else
        {
            Notification.Notify.OpenPopUp(Localize.Instance.GetTextValue(Localize.GetMemberName<string>(() => Messages.oops)), Localize.Instance.GetTextValue(Localize.GetMemberName<string>(() => Messages.there_was_a_problem_during_restore_purchase)), Notification.TYPE.ERROR);
        }
        // Runs after both success and failure, so any ad-removal ownership the store reports is
        // applied either way.
        AdScheme.CheckToRemoveAd();
    }

    /// <summary>
    /// On store error.
    /// </summary>
    /// <param name="error">Error code.</param>
    void OnUnexpectedStoreError(int error)
    {
        // The error code is not used; every store error shows the same purchase-problem popup.
        Notification.Notify.HideProgressBar();
        Notification.Notify.OpenPopUp(Localize.Instance.GetTextValue(Localize.GetMemberName<string>(() => Messages.oops)), Localize.Instance.GetTextValue(Localize.GetMemberName<string>(() => Messages.there_was_a_problem_during_purchase)), Notification.TYPE.ERROR);
    }
}
