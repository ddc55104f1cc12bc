// Stands in for Unibill (the billing plugin): Unibiller and its product and purchase types. Billing answers unpaid and at
// once: a purchase fails and a restore finds nothing, unless a test approves the next purchase first.
using System;
using System.Collections.Generic;

public enum UnibillState
{
	SUCCESS,
	CRITICAL_ERROR
}

public enum PurchaseType
{
	Consumable,
	NonConsumable
}

public class ProductDefinition
{
	public string Id { get; private set; }

	public ProductDefinition(string id, PurchaseType type)
	{
		Id = id;
	}
}

public class PurchasableItem
{
	public string Id { get; private set; }

	public PurchasableItem(string id)
	{
		Id = id;
	}
}

public class PurchaseEvent
{
	public PurchasableItem PurchasedItem { get; private set; }
	public string Receipt { get; private set; }

	public PurchaseEvent(PurchasableItem item, string receipt)
	{
		PurchasedItem = item;
		Receipt = receipt;
	}
}

public static class Unibiller
{
	public static event Action<UnibillState> onBillerReady;
	public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
	public static event Action<PurchasableItem> onPurchaseFailed;
	public static event Action<bool> onTransactionsRestored;

	static readonly Dictionary<string, PurchasableItem> items = new Dictionary<string, PurchasableItem>();
	static bool approveNext;
	static int orders;

	/// <summary>
	/// Test hook: the next purchase of a known product is paid.
	/// </summary>
	public static void ApproveNextPurchase()
	{
		approveNext = true;
	}

	/// <summary>
	/// With no products billing cannot start.
	/// </summary>
	public static void Initialise(List<ProductDefinition> products)
	{
		items.Clear();
		foreach (ProductDefinition product in products)
		{
			items[product.Id] = new PurchasableItem(product.Id);
		}
		if (onBillerReady != null)
		{
			onBillerReady(items.Count > 0 ? UnibillState.SUCCESS : UnibillState.CRITICAL_ERROR);
		}
	}

	public static void initiatePurchase(string purchasableId)
	{
		bool approved = approveNext;
		approveNext = false;
		PurchasableItem item;
		if (!items.TryGetValue(purchasableId, out item))
		{
			item = new PurchasableItem(purchasableId);
			approved = false;
		}
		if (approved && onPurchaseCompleteEvent != null)
		{
			onPurchaseCompleteEvent(new PurchaseEvent(item, GooglePlayReceipt(item.Id)));
		}
		else if (!approved && onPurchaseFailed != null)
		{
			onPurchaseFailed(item);
		}
	}

	public static void restoreTransactions()
	{
		if (onTransactionsRestored != null)
		{
			onTransactionsRestored(true);
		}
	}

	/// <summary>
	/// Google Play's shape: the purchase data as JSON text and its signature (none here).
	/// </summary>
	static string GooglePlayReceipt(string productId)
	{
		orders++;
		string json = LitJson.JsonMapper.ToJson(new Dictionary<string, string> { { "orderId", "order." + orders }, { "productId", productId } });
		return LitJson.JsonMapper.ToJson(new Dictionary<string, string> { { "json", json }, { "signature", string.Empty } });
	}
}
