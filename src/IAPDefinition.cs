using System;

[Serializable]
public class IAPDefinition 
{
	/// <summary>
	/// id is the game's own key, and sku is the store product identifier.
	/// </summary>
	public string id;
	public string sku;
	public IAPType type; // needed to enable purchasing when a non-consumable is already bought
	public float referencePrice;
	public enum IAPType {
		Consumable,
		NonConsumable
	}
	
	public override string ToString()
	{
		return string.Format("[IAPDefinition: id={0}, sku={1}, type={2}]", id, sku, type);
	}
}
