/*
 * Defines the store catalogue that Soomla is started with. It holds one currency "vc", a lifetime
 * ad-removal good bought with real money, and fourteen lifetime characters that each cost 100
 * "vc". The item IDs here are the strings other code looks up (".removead", "vc", "char1"). The
 * catalogue objects are static fields, so every getter call returns the same instances.
 */
using UnityEngine;
using Soomla.Store;

public class IStoreCredits : IStoreAssets
{
	/** Static Final Members **/
	public static VirtualCurrency VIRTUAL_CURRENCY = new VirtualCurrency (
		"Crrency",												// Name
		string.Empty,   										// Description
		"vc"             										// Item ID
	);

	/// <summary>
	/// A lifetime good stays owned once bought; the market product ID differs from the item ID
	/// ".removead" that the rest of the code checks.
	/// </summary>
	public static VirtualGood NO_ADS_LTVG = new LifetimeVG(
		"No Ads", 												// Name
		"No More Ads!", 										// Description
		".removead", 											// Item ID
		new PurchaseWithMarket("com.ralvetro.qubely.removead", 0.99)
	);

	// Characters
	public static VirtualGood CHAR_1 = new LifetimeVG (
		"Character", 										// Name
		string.Empty,									    // Description
		"char1", 											// Item ID
		new PurchaseWithVirtualItem("vc", 100)
	);

	/// <summary>
	/// Each character entry differs only in its ID; all of them cost 100 of "vc" and have the same
	/// display name.
	/// </summary>
	public static VirtualGood CHAR_2 = new LifetimeVG (
		"Character", 										// Name
		string.Empty,									    // Description
		"char2", 											// Item ID
		new PurchaseWithVirtualItem("vc", 100)
	);

	public static VirtualGood CHAR_3 = new LifetimeVG (
		"Character", 										// Name
		string.Empty,									    // Description
		"char3", 											// Item ID
		new PurchaseWithVirtualItem("vc", 100)
	);

	public static VirtualGood CHAR_4 = new LifetimeVG (
		"Character", 										// Name
		string.Empty,									    // Description
		"char4", 											// Item ID
		new PurchaseWithVirtualItem("vc", 100)
	);

	public static VirtualGood CHAR_5 = new LifetimeVG (
		"Character", 										// Name
		string.Empty,									    // Description
		"char5", 											// Item ID
		new PurchaseWithVirtualItem("vc", 100)
	);

	public static VirtualGood CHAR_6 = new LifetimeVG (
		"Character", 										// Name
		string.Empty,									    // Description
		"char6", 											// Item ID
		new PurchaseWithVirtualItem("vc", 100)
	);

	public static VirtualGood CHAR_7 = new LifetimeVG (
		"Character", 										// Name
		string.Empty,									    // Description
		"char7", 											// Item ID
		new PurchaseWithVirtualItem("vc", 100)
	);

	public static VirtualGood CHAR_8 = new LifetimeVG (
		"Character", 										// Name
		string.Empty,									    // Description
		"char8", 											// Item ID
		new PurchaseWithVirtualItem("vc", 100)
	);

	public static VirtualGood CHAR_9 = new LifetimeVG (
		"Character", 										// Name
		string.Empty,									    // Description
		"char9", 											// Item ID
		new PurchaseWithVirtualItem("vc", 100)
	);

	public static VirtualGood CHAR_10 = new LifetimeVG (
		"Character", 										// Name
		string.Empty,									    // Description
		"char10", 											// Item ID
		new PurchaseWithVirtualItem("vc", 100)
	);

	public static VirtualGood CHAR_11 = new LifetimeVG (
		"Character", 										// Name
		string.Empty,									    // Description
		"char11", 											// Item ID
		new PurchaseWithVirtualItem("vc", 100)
	);

	public static VirtualGood CHAR_12 = new LifetimeVG (
		"Character", 										// Name
		string.Empty,									    // Description
		"char12", 											// Item ID
		new PurchaseWithVirtualItem("vc", 100)
	);

	public static VirtualGood CHAR_13 = new LifetimeVG (
		"Character", 										// Name
		string.Empty,									    // Description
		"char13", 											// Item ID
		new PurchaseWithVirtualItem("vc", 100)
	);

	public static VirtualGood CHAR_14 = new LifetimeVG (
		"Character", 										// Name
		string.Empty,									    // Description
		"char14", 											// Item ID
		new PurchaseWithVirtualItem("vc", 100)
	);

	/** IStoreAssets Methods **/

	public int GetVersion()
	{
		// Catalogue version reported to Soomla through IStoreAssets.
		return 2;
	}

	public VirtualCurrency[] GetCurrencies()
	{
		// "vc" is the only currency, and every character price is paid in it.
		return new VirtualCurrency[]{VIRTUAL_CURRENCY};
	}

	public VirtualGood[] GetGoods() {
		// A good must appear in this array for the store to know its ID, so a new character also
		// needs adding here.
		return new VirtualGood[] {NO_ADS_LTVG, CHAR_1, CHAR_2, CHAR_3, CHAR_4, CHAR_5, CHAR_6, CHAR_7, CHAR_8, CHAR_9, CHAR_10, CHAR_11, CHAR_12, CHAR_13, CHAR_14
		};
	}

	/// <summary>
	/// No currency packs are defined, so "vc" cannot be bought with real money through this
	/// catalogue.
	/// </summary>
	public VirtualCurrencyPack[] GetCurrencyPacks() {
		return new VirtualCurrencyPack[] {
		};
	}

	/// <summary>
	/// No categories are defined.
	/// </summary>
	public VirtualCategory[] GetCategories() {
		return new VirtualCategory[] {
		};
	}
}
