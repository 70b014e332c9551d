/*
 * A text editor that passes mouse enter, mouse leave and focus changes, after the base handling,
 * to an ITextBoxBaseView stored in its Tag.
 */
using C1.Win.Input.Base.Views;
using C1.Win.Input.Base.Editors;
using System;

internal class TaggedTextEditor : TextEditorBase, IPlaceholderEditor
{
	private ITextBoxBaseView behavior;

	/// <summary>
	/// The cast result is cached once it is non-null, so a Tag replaced later through
	/// IPlaceholderEditor.Tag is not picked up. A Tag of another type is cast again on every
	/// access.
	/// </summary>
	private ITextBoxBaseView Behavior
	{
		get
		{
			if (behavior == null)
			{
				behavior = base.Tag as ITextBoxBaseView;
			}
			return behavior;
		}
	}

	object IPlaceholderEditor.Tag
	{
		get
		{
			return base.Tag;
		}
		set
		{
			base.Tag = value;
		}
	}

	public TaggedTextEditor()
	{
	}

	protected override void OnMouseEnter(EventArgs e)
	{
		base.OnMouseEnter(e);
		// The base handler runs first. A Tag that is not an ITextBoxBaseView makes this call throw.
		Behavior.OnMouseEnter(e);
	}

	protected override void OnMouseLeave(EventArgs e)
	{
		base.OnMouseLeave(e);
		Behavior.OnMouseLeave(e);
	}

	protected override void OnGotFocus(EventArgs e)
	{
		base.OnGotFocus(e);
		Behavior.OnGotFocus(e);
	}

	protected override void OnLostFocus(EventArgs e)
	{
		base.OnLostFocus(e);
		Behavior.OnLostFocus(e);
	}
}
