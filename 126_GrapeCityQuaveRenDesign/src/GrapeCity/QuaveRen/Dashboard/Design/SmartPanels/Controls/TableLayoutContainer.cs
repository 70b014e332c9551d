/*
 * Provides a designer panel that arranges editor controls in a grid under an optional heading
 * label. A derived class fills Editors in CreateControls, which InitializeComponent calls before
 * adding the label (only when it has text) and every editor slot to Controls. Layout places each
 * row's non-null editors side by side at equal width and stacks the rows below the label. It
 * caches the resulting size; OnLayout clears that cache and GetDesiredSize returns it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Resources;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;

#pragma warning disable 168

namespace GrapeCity.QuaveRen.Dashboard.Design.SmartPanels.Controls
{
	internal abstract class TableLayoutContainer : DesignerActionContainer
	{
		private readonly object _owner;
		private readonly int _columnsCount;
		private readonly int _rowsCount;
		private bool _isInitialized;
		private ControlGroupHeadingLabel _label;

		public string LabelText
		{
			get => _label.Text;
			set => _label.Text = value;
		}
		/// <summary>
		/// Indexed [column, row]; null slots are left out of each row during layout.
		/// </summary>
		protected Control[,] Editors;

		private Size _cachedLayoutSize = Size.Empty;

		///<summary>
		/// Initializes a new instance of the TableLayoutContainer class with 
		/// the specified service provider, owner, number of columns and number of rows.
		///</summary>
		protected TableLayoutContainer(IServiceProvider serviceProvider, object owner, bool doInit, int columnsCount, int rowsCount)
			: base(serviceProvider)
		{
			if (owner == null)
				throw new ArgumentNullException(nameof(owner));

			Editors = new Control[columnsCount, rowsCount];
			_owner = owner;
			_columnsCount = columnsCount;
			_rowsCount = rowsCount;

			// When doInit is false, no controls exist and DoLayout returns an empty size until
			// InitializeComponent is called.
			if (doInit)
				InitializeComponent();
		}

		protected void InitializeComponent()
		{
			_isInitialized = false;

			using (new SuspendLayoutTransaction(this, throwOnFrame: true))
			{
				_label = new ControlGroupHeadingLabel(ServiceProvider);
				CreateControls(_owner);

				if (!string.IsNullOrEmpty(_label.Text))
					Controls.Add(_label);

				var editorsUpperBoundDim0 = Editors.GetUpperBound(0);
				var editorsUpperBoundDim1 = Editors.GetUpperBound(1);
				for (int i = Editors.GetLowerBound(0); i <= editorsUpperBoundDim0; ++i)
				{
					for (int j = Editors.GetLowerBound(1); j <= editorsUpperBoundDim1; ++j)
					{
						var editor = Editors[i, j];
						Controls.Add(editor);
					}
				}

				_isInitialized = true;
			}
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);

			// Clearing the cache first makes DoLayout recompute instead of returning the previous
			// size.
			_cachedLayoutSize = Size.Empty;
			DoLayout();
		}

		Size DoLayout()
		{
			if (!_isInitialized)
				return Size.Empty;

			if (!_cachedLayoutSize.IsEmpty)
				return _cachedLayoutSize;

			using (new SuspendLayoutTransaction(this, throwOnFrame: true))
			{
				var labelVisible = !string.IsNullOrEmpty(_label.Text);
				int top = labelVisible ? _label.Bottom : 0;

				for (int rowIndex = 0; rowIndex < _rowsCount; ++rowIndex)
				{
					var visibleEditors = EnumerateEditorsRow(rowIndex).Where(e => e != null).ToArray();
					if (visibleEditors.Length <= 0)
						continue;

					var first = visibleEditors[0];
					// Every editor in the row takes its height from the first editor's preferred
					// size.
					var size = first.GetPreferredSize(Size);
					var offset = LayoutUtils.GetIndention(ControlRendering, first);

					var gutters = new int[visibleEditors.Length - 1];
					for (int i = 1; i < visibleEditors.Length; ++i)
					{
						gutters[i - 1] = LayoutUtils.GetGutter(ControlRendering, Editors[i - 1, rowIndex], Editors[i, rowIndex]);
					}

					// With FitColumns false, null slots still take a share of the width. For
					// example, ClientSize width 310, offset 10, two gutters of 5 and three columns
					// give (310 - 10 - 10) / 3 = 96 per editor.
					int columns = FitColumns ? visibleEditors.Length : _columnsCount;
					// With one visible editor there are no neighbour gutters, so the first
					// editor's gutter with itself is multiplied by the remaining column count.
					int gutterWidth = gutters.Length > 0 ? gutters.Sum() : LayoutUtils.GetGutter(ControlRendering, first, first) * (columns - 1);
					var width = (ClientSize.Width - offset - gutterWidth) / columns;

					first.SetBounds(offset, top, width, size.Height);
					int rowBottom = Math.Max(top, first.Bottom);

					for (int i = 1; i < visibleEditors.Length; ++i)
					{
						var editor = visibleEditors[i];
						editor.SetBounds(visibleEditors[i - 1].Right + gutters[i - 1], top, width, size.Height);
						rowBottom = Math.Max(rowBottom, editor.Bottom);
					}

					top = rowBottom;
				}

				_cachedLayoutSize = new Size(Width, top);
				if (labelVisible)
					_label.Width = Width;
			}

			return _cachedLayoutSize;
		}

		protected virtual bool FitColumns => false;

		IEnumerable<Control> EnumerateEditorsRow(int rowIndex)
		{
			for (int i = 0; i < _columnsCount; ++i)
				yield return Editors[i, rowIndex];
		}

		public override Size GetDesiredSize(Size availableSize)
		{
			return DoLayout();
		}

		protected abstract void CreateControls(object owner);
	}
}
