/*
 * Passes a builder to an IAppendable's AppendTo and returns its result.
 */
using System.Text;

public static class StringBuilderExtensions
{
	public static StringBuilder AppendExtended(this StringBuilder builder, IAppendable appendable)
	{
		return appendable.AppendTo(builder);
	}
}
