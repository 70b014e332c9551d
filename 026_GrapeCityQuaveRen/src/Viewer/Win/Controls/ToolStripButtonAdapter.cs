/*
 * Adapts a ToolStripButton through two callbacks: on each click the getter reads a value from the
 * button and it is reported; incoming values go to the setter. No other button change is reported.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Tools;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
	/// <summary>
	/// Represents an adapter of the <see cref="ToolStripButton"/> control.
	/// </summary>
	internal sealed class ToolStripButtonAdapter<T> : ControlAdapter<T>
	{
		private readonly ToolStripButton _button;
		private readonly Func<ToolStripButton, T> _getValue;
		private readonly Action<T> _setValue;

		public ToolStripButtonAdapter(ToolStripButton button, Func<ToolStripButton, T> getValue, Action<T> setValue)
		{
			_getValue = getValue;
			_setValue = setValue;
			_button = button;
			_button.Click += OnBtnClick;
		}

		private void OnBtnClick(object sender, System.EventArgs e)
		{
			OnContentChanged(_getValue(_button));
		}

		protected override void SetValueImpl(T value)
		{
			_setValue(value);
		}

		public override void Dispose()
		{
			_button.Click -= OnBtnClick;
		}
	}
}
