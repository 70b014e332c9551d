/*
 * Alternate text for an EditorView owner, which CheckCondition allows only when this text is set,
 * the owner permits alternate text and the owner's own text is empty. Changing Text or ForeColor
 * repaints the owner, and an empty ForeColor falls back to the owner's color.
 */
using System;
using System.Drawing;

namespace GrapeCity.Win.Views
{
	internal class TextBoxNullAlternateText :
		AbstractAlternateText
	{
		private EditorView _owner;

		// Methods

		public TextBoxNullAlternateText(EditorView owner)
		{
			// The owner is required because every property setter and CheckCondition use it.
			if (owner == null)
			{
				throw new ArgumentNullException("owner");
			}
			this._owner = owner;
		}

		// Properties

		internal EditorView Owner
		{
			get
			{
				return this._owner;
			}
		}

		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				if (base.Text != value)
				{
					base.Text = value;
					Owner.Refresh();
				}
			}
		}

		public override Color ForeColor
		{
			get
			{
				if (base.ForeColor == Color.Empty)
				{
					return this.Owner.ForeColor;
				}
				return base.ForeColor;
			}
			set
			{
				if (base.ForeColor != value)
				{
					base.ForeColor = value;
					Owner.Refresh();
				}
			}
		}


		// Methods
		public override bool CheckCondition()
		{
			if (string.IsNullOrEmpty(this.Text))
				return false;

			if (!Owner.CanShowAlternateText)
				return false;

			if (!string.IsNullOrEmpty(Owner.Text))
				return false;

			return true;
		}

	}

}
