/*
 * Abstract base for designer panels that place editor controls in a fixed grid under an optional
 * heading. Subclasses fill Editors, indexed [column, row], in CreateControls. InitializeComponent
 * creates the heading, calls CreateControls, adds the heading only if it was given text, then adds
 * each grid cell. DoLayout places rows top to bottom, splitting the client width evenly between
 * columns after indentation and gutters, and caches the result. OnLayout clears that cache, and
 * GetDesiredSize returns the cached or freshly computed size.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;

namespace GrapeCity.QuaveRen.Dashboard.Design.SmartPanels.Controls
{
	internal abstract class TableLayoutContainer : DesignerActionContainer
	{
		private readonly object _owner;
		private readonly int _columnsCount;
		private readonly int _rowsCount;

		private bool _isInitialized;

		private ControlGroupHeadingLabel _label;
		protected Control[,] Editors;

		private Size _cachedLayoutSize = Size.Empty;

		protected abstract void CreateControls(object owner);

		public string LabelText
		{
			get { return _label.Text; }
			set { _label.Text = value; }
		}

		/// <summary>
		/// With doInit false a subclass can set its own fields first and call InitializeComponent
		/// itself.
		/// </summary>
		protected TableLayoutContainer(IServiceProvider serviceProvider, object owner, bool doInit, int columnsCount, int rowsCount) : base(serviceProvider)
		{
			if (owner == null) throw new ArgumentNullException(nameof(owner));
			Editors = new Control[columnsCount, rowsCount];
			_owner = owner;
			_columnsCount = columnsCount;
			_rowsCount = rowsCount;

			if (doInit)
				InitializeComponent();
		}

		protected void InitializeComponent()
		{
			_isInitialized = false;
			using (new SuspendLayoutTransaction(this, true))
			{
				_label = new ControlGroupHeadingLabel(ServiceProvider);

				CreateControls(_owner);

				if (!string.IsNullOrEmpty(_label.Text))
				{
					Controls.Add(_label);
				}
				var controls = Editors;
				var columnsMax = controls.GetUpperBound(0);
				var rowsMax = controls.GetUpperBound(1);
				for (var x = controls.GetLowerBound(0); x <= columnsMax; x++)
				{
					for (var y = controls.GetLowerBound(1); y <= rowsMax; y++)
					{
						var editor = controls[x, y];
						Controls.Add(editor);
					}
				}

				_isInitialized = true;
			}
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			_cachedLayoutSize = Size.Empty;
			DoLayout();
		}

		/// <summary>
		/// Worked example: client width 300, indentation 10, two editors with a gutter of 8 give
		/// columns of (300-10-8)/2 = 141. The first editor is placed at x 10, the second at
		/// 10+141+8 = 159. Each row is as tall as its first editor's preferred height, and the next
		/// row starts at the lowest bottom.
		/// </summary>
		private Size DoLayout()
		{
			if (_isInitialized && _cachedLayoutSize.IsEmpty)
			{
				using (new SuspendLayoutTransaction(this, true))
				{
					bool hasLabel = !string.IsNullOrEmpty(_label.Text);

					var yPosition = hasLabel ? _label.Bottom : 0;
					for (int i = 0; i < _rowsCount; i++)
					{
						var editorsRow = GetEditorsRow(i).Where(e => e != null).ToArray();
						if (editorsRow.Length == 0)
							continue;
						var firstEditor = editorsRow[0];
						var firstEditorSize = firstEditor.GetPreferredSize(Size);
						var indention = LayoutUtils.GetIndention(ControlRendering, firstEditor);
						var gutters = new int[editorsRow.Length - 1];
						for (int j = 1; j < editorsRow.Length; j++)
						{
							gutters[j - 1] = LayoutUtils.GetGutter(ControlRendering, Editors[j - 1, i], Editors[j, i]);
						}
						int effectiveColumnsCount = FitColumns
							? editorsRow.Length
							: _columnsCount;
						// A row with one editor has no gutters, so the first editor's gutter with
						// itself is counted once per missing column. With two columns and a gutter
						// of 8, a lone editor still gets (300-10-8)/2 = 141 pixels, not the full
						// width.
						var totalGutters = gutters.Length > 0
							? gutters.Sum()
							: LayoutUtils.GetGutter(ControlRendering, firstEditor, firstEditor) * (effectiveColumnsCount - 1);
						var columnWidth = (ClientSize.Width - indention - totalGutters) / effectiveColumnsCount;
						firstEditor.SetBounds(indention, yPosition, columnWidth, firstEditorSize.Height);
						var maxBottom = Math.Max(yPosition, firstEditor.Bottom);
						for (int j = 1; j < editorsRow.Length; j++)
						{
							var editor = editorsRow[j];
							editor.SetBounds(editorsRow[j - 1].Right + gutters[j - 1], yPosition, columnWidth, firstEditorSize.Height);
							maxBottom = Math.Max(maxBottom, editor.Bottom);
						}
						yPosition = maxBottom;
					}
					_cachedLayoutSize = new Size(Width, yPosition);

					if (hasLabel)
					{
						_label.Width = Width;
					}
				}
			}
			return _cachedLayoutSize;
		}

		/// <summary>
		/// Subclasses return true to split the width only among a row's non-null editors.
		/// </summary>
		protected virtual bool FitColumns
		{
			get { return false; }
		}

		private IEnumerable<Control> GetEditorsRow(int rowIndex)
		{
			for (int columnIndex = 0; columnIndex < _columnsCount; columnIndex++)
			{
				yield return Editors[columnIndex, rowIndex];
			}
		}

		public override Size GetDesiredSize(Size availableSize)
		{
			return DoLayout();
		}
	}
}
