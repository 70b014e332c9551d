/*
 * Validates a control's text against a character format pattern. Each instance creates and owns
 * one CharFormatValidator. The Format property stores its pattern directly on that validator, and
 * Validate passes the target control's current text to the validator's format check and returns
 * that result.
 */
using GrapeCity.Win.Spread.InputMan.CellType.Design;
using GrapeCity.Win.Views;
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Text;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    internal class CharFormat : Validator<Control>.ValidateItem
	{
		private CharFormatValidator _validator;

		public CharFormat()
		{
			_validator = new CharFormatValidator(this);
		}

		[Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.EditorFormatTypeEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(UITypeEditor))]
        [DefaultValue("")]
        [SRDescription("CharFormat.Format")]
		public string Format
		{
			get { return _validator.Format; }
			set
			{
				// Writes only when the pattern changes, so reassigning the same string leaves the
				// validator alone.
				if (value != _validator.Format)
					_validator.Format = value;
			}
		}

		protected override bool Validate()
		{
			this.CheckTarget();
			return this._validator.CheckFormat(this.Target.Text);
		}

		internal override String GetDefaultInvalidMessage()
		{
			return SR.GetString("CharFormat.DefaultInvalidMessage");
		}
    }
}
