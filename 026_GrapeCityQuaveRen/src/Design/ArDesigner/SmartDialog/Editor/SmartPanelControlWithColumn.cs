/*
 * Lays out child editors in a grid with a fixed number of columns, filling rows left to right in
 * Controls order. Each row is as tall as its tallest element. NoLabel TypedValueEditors are moved
 * down to the row's bottom so they line up with labelled neighbours. The resulting size is cached,
 * cleared on every layout pass and returned by GetDesiredSize, so size queries reuse the last
 * layout until the next one.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog.Editor
{
	internal class SmartPanelControlWithColumn : SmartPanelControlGroupingBase
	{
		/// <summary>
		/// Set only at the end of the constructor. Until then DoLayout leaves the cache empty and
		/// returns Size.Empty.
		/// </summary>
		private bool _isInitialized;

		/// <summary>
		/// Init a SmartPanelControlWithColumn with single column layout.
		/// </summary>
		public SmartPanelControlWithColumn(System.IServiceProvider serviceProvider, IComponent component)
			: this(serviceProvider, component, 1)
		{
		}

		private int _columnCount = 1;
		private Size _cachedLayoutSize = Size.Empty;

		public SmartPanelControlWithColumn(System.IServiceProvider serviceProvider, IComponent component, int columnCount)
			: base(serviceProvider, component)
		{
			// Zero or negative counts are rejected.
			if (columnCount < 1)
			{
				throw new ArgumentOutOfRangeException("columnCount should equal to or more than 1.");
			}
			_columnCount = columnCount;
			_isInitialized = true;
		}

		public int ColumnCount { get { return _columnCount; } }

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			_cachedLayoutSize = Size.Empty;
			DoLayout();
		}

		private Size DoLayout()
		{
			if (_isInitialized && _cachedLayoutSize.IsEmpty)
			{
				var width = Width;
				var height = Height;

				// This local holds the number of child controls, not the configured column count.
				int columnCount = Controls.Count;

				// Empty or single-column panels are not rearranged; the cached size is just the
				// current Width and Height. Every child must be a DesignerActionContainer, because
				// the casts are used without null checks.
				if (columnCount > 0 && _columnCount > 1)
				{
					using (new SuspendLayoutTransaction(this, true))
					{
						var firstControl = Controls[0] as DesignerActionContainer;
						var bounds = (BoundsSpecified.X | BoundsSpecified.Y) | BoundsSpecified.Width;
						var size = firstControl.GetDesiredSize(Size);
						int startY = 0;
						var indention = LayoutUtils.GetIndention(ControlRendering, firstControl);
						var gutter = LayoutUtils.GetGutter(ControlRendering, firstControl);
						int columnWidth;
						if (columnCount > 1)
						{
							var secondControl = Controls[1] as DesignerActionContainer;
							var gap = LayoutUtils.GetGap(ControlRendering, firstControl, secondControl);
						}

						// With ClientSize.Width 400, indention 10, gutter 6 and 3 columns: (400 -
						// 10 - 12) / 3 = 126, so column j starts at 10 + j*132.
						columnWidth = (ClientSize.Width - indention - gutter * (_columnCount - 1)) / _columnCount;
						for (int i = 0; i < columnCount;)
						{
							var currentRowHeight = 0;
							// The first pass measures the row height without advancing i; the
							// second pass places the elements and advances i to the next row.
							for (int j = 0, index = i; (j < _columnCount) && (index < columnCount); j++, index++)
							{
								var element = Controls[index] as DesignerActionContainer;
								currentRowHeight = Math.Max(currentRowHeight, element.Height);
							}

							for (int j = 0; j < _columnCount && i < columnCount; j++, i++)
							{
								var element = Controls[i] as DesignerActionContainer;
								var y = startY;

								var typedValueEditor = element as TypedValueEditor;
								if (typedValueEditor != null && typedValueEditor.LayoutStyle == LayoutStyle.NoLabel)
								{
									//align to the bottom of the row
									y = startY + (currentRowHeight - element.Height);
								}

								// The height argument of 0 is ignored because the bounds flags
								// leave out Height, so each element keeps its own height.
								element.SetBounds(indention + j * (columnWidth + gutter), y, columnWidth, 0, bounds);
							}
							startY += currentRowHeight;
						}
						// The desired height is the sum of the row heights; the width stays at the
						// current Width.
						height = startY;
					}
				}
				_cachedLayoutSize = new Size(width, height);
			}
			return _cachedLayoutSize;
		}

		public override Size GetDesiredSize(Size availableSize)
		{
			return DoLayout();
		}
	}
}
