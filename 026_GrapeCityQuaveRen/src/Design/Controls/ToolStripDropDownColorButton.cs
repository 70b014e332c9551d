/*
 * Toolbar drop-down button that holds a Color and lets the user pick a new one through a
 * ColorEditor. The editor comes from an IColorEditorService on the host when one is registered and
 * is created locally otherwise.
 */
using GrapeCity.QuaveRen.Design.Services;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.Controls
{
	internal class ToolStripDropDownColorButton : ToolStripDropDownButtonEx
	{
		#region Private Fields
		private readonly ColorEditor _colorEditor;
		private Color _value;
		#endregion Private Fields

		#region Constructors
		public ToolStripDropDownColorButton(IServiceProvider host)
		{
			this._value = Color.FromKnownColor(KnownColor.ControlDark);
			var colorEdService = host.GetService(typeof(IColorEditorService)) as IColorEditorService;

			_colorEditor = colorEdService == null ? new ColorEditor() : colorEdService.Editor;
			this.ShowDropDownArrow = false;
		}
		#endregion Constructors

		protected override Size DefaultSize
		{
			get
			{
				return new Size(20, 22);
			}
		}

		protected override object SelectValue()
		{
			// The editor's result is cast to Color and stored, so it becomes the start value for
			// the next edit.
			_value = (Color)_colorEditor.EditValue(this, this._value);
			return _value;
		}

		internal override object Value
		{
			get
			{
				return this._value;
			}
			set
			{
				// A null value is ignored and the last color is kept; any value that is not a
				// Color makes the cast throw.
				if (value == null)
					return;

				_value = (Color)value;
			}
		}
	}
}
