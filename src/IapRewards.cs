using System.Collections.Generic;

/// <summary>
/// What an IAP gave, in the shape Swrve takes: name => { "type", "amount" }.
/// </summary>
public class IapRewards : Dictionary<string, Dictionary<string, string>>
{
	public void AddItem(string name, int amount)
	{
		Add(name, "item", amount);
	}

	public void AddCurrency(string name, int amount)
	{
		Add(name, "currency", amount);
	}

	private void Add(string name, string type, int amount)
	{
		this[name] = new Dictionary<string, string> { { "type", type }, { "amount", amount.ToString() } };
	}
}
