/*
 * Wraps a string as tooltip content; ToolTipText returns the constructor value as given until a
 * setter call replaces it.
 */
using GrapeCity.Win.Containers;

internal class ToolTipTextWrapper : IToolTipContent
{
	private string text;

	public ToolTipTextWrapper(string text)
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
