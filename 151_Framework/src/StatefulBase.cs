/*
 * Abstract render element base holding one theme state, set at construction and exposed read-only.
 */
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

internal abstract class StatefulBase : RenderElement
{
	private readonly ThemeState state;
	public StatefulBase(ThemeState state)
	{
		this.state = state;
	}
	public ThemeState State
	{
		get
		{
			return this.state;
		}
	}
}
