// Stands in for the SmartIAP in-app purchase plugin: a shipped coin-pack catalogue; purchases are unpaid unless a test sets Paid.
using System;
using System.Collections.Generic;
using StandIn;

public class SmartIAPItem
{
	public string title;
	public string description;
	public string formattedPrice;
}

public class SmartIAP
{
	static readonly SmartIAP instance = new SmartIAP();

	static SmartIAP() { Engine.Resetting += () => { instance.Paid = false; instance.items = null; instance.onPurchaseCompleted = null; }; }

	Dictionary<string, SmartIAPItem> items;
	Action<string> onPurchaseCompleted;

	public bool Paid { get; set; }

	public static SmartIAP Instance() => instance;

	public void Init(Action onProductsLoaded, Action<string> onPurchaseCompleted)
	{
		this.onPurchaseCompleted = onPurchaseCompleted;
		items = new Dictionary<string, SmartIAPItem>
		{
			["scroller.coinpacka"] = Item("Handful of Coins (Runner)", "A small pouch of coins.", "$0.99"),
			["scroller.coinpackb"] = Item("Bag of Coins (Runner)", "A bag full of coins.", "$2.99"),
			["scroller.coinpackc"] = Item("Chest of Coins (Runner)", "A heavy chest of coins.", "$4.99"),
			["scroller.coinpackd"] = Item("Vault of Coins (Runner)", "More coins than you can carry.", "$9.99"),
		};
		Engine.Output("SmartIAP: " + items.Count + " products loaded");
		if (onProductsLoaded != null) onProductsLoaded();
	}

	static SmartIAPItem Item(string title, string description, string price)
		=> new SmartIAPItem { title = title, description = description, formattedPrice = price };

	public SmartIAPItem GetItemInfo(string sku)
		=> items != null && sku != null && items.TryGetValue(sku, out SmartIAPItem item) ? item : null;

	public void Purchase(string sku, string payload)
	{
		if (!Paid)
		{
			Engine.Output("SmartIAP: purchase of " + sku + " not paid");
			return;
		}
		Engine.Output("SmartIAP: purchase of " + sku + " paid");
		if (onPurchaseCompleted != null) onPurchaseCompleted(sku);
	}
}
