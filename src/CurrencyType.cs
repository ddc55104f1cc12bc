/// <summary>
/// Kinds of in-game currency the game distinguishes.
/// </summary>
public enum CurrencyType
{
	Gold,
	Vip
}
