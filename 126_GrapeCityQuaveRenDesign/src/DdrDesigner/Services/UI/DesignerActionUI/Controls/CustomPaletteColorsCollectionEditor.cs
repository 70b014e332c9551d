/*
 * Edits a report item's collection of color expressions with a toolbar and a grid. Each list
 * change in the grid overwrites the passed collection with the grid's colors and marks it changed.
 * When the grid later validates, the owner's designer change service is told the owner changed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;
using GrapeCity.QuaveRen.Extensibility.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
	internal sealed class CustomPaletteColorsCollectionEditor : DesignerActionContainer
	{
		// this context is the current reportitem - the owner of the collection:
		private readonly ReportItem _owner;
		private CustomColorsGrid _colorsGrid;
		private CollectionToolbar _collectionToolbar;
		private bool _isChanged;

		private readonly ICollection<ExpressionInfo> _colorsCollection;

		public CustomPaletteColorsCollectionEditor(IServiceProvider serviceProvider, ICollection<ExpressionInfo> colors, ReportItem owner, string collectionName) : base(serviceProvider)
		{
			this._colorsCollection = colors;
			_owner = owner;
			InitializeComponent(collectionName);
			// This has to run after InitializeComponent, because that method creates the grid.
			_colorsGrid.SetColors(colors);
		}

		public void InitializeComponent(string collectionname)
		{
			ComponentProperty.Create(_owner, collectionname);

			_colorsGrid = new CustomColorsGrid(ServiceProvider);
			_collectionToolbar = new CollectionToolbar(_colorsGrid, ServiceProvider);

			using (new SuspendLayoutTransaction(this))
			{
				Controls.Clear();

				_collectionToolbar.Dock = DockStyle.Top;

				// events:
				_colorsGrid.Validated += OnColorsGridValidated;
				_colorsGrid.ListChanged += OnColorsChanged;

				// grid:
				_colorsGrid.Dock = DockStyle.Fill;

				Controls.Add(_collectionToolbar);
				Controls.Add(_colorsGrid);
				_colorsGrid.BringToFront();
			}
		}

		private void OnColorsChanged(object sender, EventArgs e)
		{
			_isChanged = true;

			// Clearing and refilling makes the shared collection match the grid's contents and
			// order instead of merging into it.
			_colorsCollection.Clear();
			foreach (var expr in _colorsGrid.Colors)
			{
				_colorsCollection.Add(expr);
			}
		}

		private void OnColorsGridValidated(object sender, EventArgs e)
		{
			// Notifies only after at least one list change since construction.
			if (_isChanged)
			{
				RaiseComponentChanged();
			}
		}

		private void RaiseComponentChanged()
		{
			ReportItem rs = _owner;
			// Without a site there is no service container, so nothing is notified.
			if (rs != null && _owner.Site != null)
			{
				var cs = _owner.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
				if (cs == null)
				{
					return;
				}
				// Null member and values report a general change to the whole owner rather than to
				// one property.
				cs.OnComponentChanged(_owner, null, null, null);
			}
		}
	}
}
