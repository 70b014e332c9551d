/*
 * Shows two unlabeled editors side by side, bound to the component's "PageBreakAtStart" and
 * "PageBreakAtEnd" properties. The constructor builds both editors once, and ResetComponent later
 * rebinds them to another object. Layout is computed lazily: OnLayout clears the cached size,
 * DoLayout places the two columns and caches the resulting height, and GetDesiredSize returns that
 * cache. The _isInitialized flag keeps DoLayout from touching the editors until both exist.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;
using DataGridEx = GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.DataGridEx;
using DesignParameterCollection = GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Proxies.DesignParameterCollection;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
	internal sealed class PageBreakAtEditor : DesignerActionContainer
	{
		private object _component;
		private TypedValueEditor _typedValuePageBreakAtStart;
		private TypedValueEditor _typedValuePageBreakAtEnd;

		private bool _isInitialized;

		public PageBreakAtEditor(IServiceProvider serviceProvider)
			: this(serviceProvider, null)
		{
		}

		public PageBreakAtEditor(IServiceProvider serviceProvider, object component)
			: base(serviceProvider, false)
		{
			// A null component is replaced with a plain new object(), so the editors always
			// receive a non-null component. ResetComponent can bind them to a real one later.
			if (component == null)
			{
				component = new object();
			}
			this._component = component;
			InitializeComponent();
		}

		/// <summary>
		/// Resets all object dependences on component.
		/// </summary>
		/// <param name="component">Component to connect to.</param>
		public void ResetComponent(object component)
		{
			// Rebinds the existing editors by replacing their ComponentProperty instead of
			// creating new controls, so the child controls and their order stay the same.
			this._component = component;
		    _typedValuePageBreakAtStart.ComponentProperty = ComponentProperty.Create(_component, "PageBreakAtStart");
			_typedValuePageBreakAtEnd.ComponentProperty = ComponentProperty.Create(_component, "PageBreakAtEnd");

		}

		private void InitializeComponent()
		{
			_isInitialized = false;
		    _typedValuePageBreakAtStart = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, CommonSmartPanel.PageBreakAtStart, _component, "PageBreakAtStart");
			_typedValuePageBreakAtEnd = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, CommonSmartPanel.PageBreakAtEnd, _component, "PageBreakAtEnd");
            using (new SuspendLayoutTransaction(this))
            {
                Controls.Clear();
                Controls.Add(_typedValuePageBreakAtStart);
                Controls.Add(_typedValuePageBreakAtEnd);
            }

			_isInitialized = true;
		}
		private Size _cachedSize = Size.Empty;
		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			// Every layout pass invalidates the cache, so DoLayout recomputes positions for the
			// current ClientSize.
			_cachedSize = Size.Empty;
			DoLayout();
		}

		private Size DoLayout()
		{
			// Recomputes only when both editors exist and the cache was cleared. Otherwise it
			// returns the cached size, which is Size.Empty before initialization.
			if (_isInitialized && _cachedSize.IsEmpty)
			{
				using (new SuspendLayoutTransaction(this, true))
				{
					// Example: with ClientSize.Width 300, indention 10 and gutter 6, each column
					// is (290 / 2) - 3 = 142 pixels wide, and the end editor starts at 10 + 142 +
					// 6 = 158.
					int indention = LayoutUtils.GetIndention(ControlRendering, _typedValuePageBreakAtStart);
					int gutter = LayoutUtils.GetGutter(
						this.ControlRendering, _typedValuePageBreakAtStart, _typedValuePageBreakAtEnd);

					// The top-level editor has no margin.  Calculate the width of each child.
					int columnWidth = ((ClientSize.Width - indention) / 2) - (gutter / 2);

					int nextY = 0;

					_typedValuePageBreakAtStart.SetBounds(indention, nextY, columnWidth, _typedValuePageBreakAtStart.Height);

					// Layout the columns.
					_typedValuePageBreakAtEnd.SetBounds(
						_typedValuePageBreakAtStart.Right + gutter, nextY, columnWidth, 0,
						BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
					// The end editor keeps its own height because only X, Y and Width were
					// specified. Its bottom becomes the desired height.
					nextY = _typedValuePageBreakAtEnd.Bottom;

					_cachedSize = new Size(ClientSize.Width, nextY);
				}
			}
			return _cachedSize;
		}

		/// <summary>
		/// availableSize is not used; the result is always the cached or freshly computed layout
		/// size.
		/// </summary>
		public override Size GetDesiredSize(Size availableSize)
		{
			return DoLayout();
		}
	}
}
