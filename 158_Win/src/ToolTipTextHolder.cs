/*
 * Stores one mutable string as tooltip content, which ToolTipText reads and replaces without any
 * change, null included.
 */
using GrapeCity.Win.Containers;

internal class ToolTipTextHolder : IToolTipContent
{
	private string text;

	public ToolTipTextHolder(string text)
	{
		this.text = text;
	}

	public string ToolTipText
	{
		get
		{
			return this.text;
		}
		set
		{
			this.text = value;
		}
	}
}
