/*
 * Shows a sorting editor for the group selected in the owning groups page. The editor starts bound
 * to an empty SortByCollection. Each SelectedGroupingChanged from the owner then swaps in the
 * active group's collection, or disables the editor when no group is active.
 */
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Matrix.SmartPanel
{
	sealed internal class MatrixGroupsSortingPage : MatrixPageBase
	{
		private ChildPanelHeadingLabel _headingLabel = null;
		private SortingEditor _sortingEditor = null;
		private readonly MatrixGroupsPageBase _owner;

		public MatrixGroupsSortingPage(MatrixDesigner matrixDesigner, MatrixGroupsPageBase owner)
			: base(matrixDesigner, "Sorting_Panel")
		{
			_owner = owner;
			this.InitializeComponent();
		}


		private void InitializeComponent()
		{
			_headingLabel = new ChildPanelHeadingLabel(ServiceProvider);
			_sortingEditor = new SortingEditor(ServiceProvider,
				new SortingPropertyProvider()
				{
					Owner = Matrix,
					Sorting = new GrapeCity.QuaveRen.PageReportModel.SortByCollection(),
					PropertyDescriptor =
						TypeDescriptor.GetProperties(Matrix.GetType())["ColumnGroupings"]
				});

			using (new SuspendLayoutTransaction(this))
			{
				this.Controls.Clear();

				_headingLabel.Dock = DockStyle.Top;
				_headingLabel.TabIndex = 0;
				_headingLabel.Text = CommonSmartPanel.Sorting;
				this.Controls.Add(_headingLabel);

				this.Controls.Add(_sortingEditor);

				_owner.SelectedGroupingChanged += new EventHandler(this.OnSelectedGroupingChanged);

				_sortingEditor.BringToFront();
			}
		}

		void OnSelectedGroupingChanged(object sender, EventArgs e)
		{
			UpdateUI();
		}

		void UpdateUI()
		{
			bool hasActiveGrouping = _owner.HasActiveGrouping();
			if (hasActiveGrouping)
			{
				// A new provider is built on each change so that the editor works on the owner's
				// collection for the current group rather than on the placeholder.
				_sortingEditor.SetSortingPropertyProvider(
					new SortingPropertyProvider()
					{
						Owner = Matrix,
						Sorting = _owner.GetSortByCollection(),
						PropertyDescriptor =
							TypeDescriptor.GetProperties(Matrix.GetType())["ColumnGroupings"]
					});

			}
			_sortingEditor.Enabled = hasActiveGrouping;
		}

		public override Guid UserContext
		{
			get
			{
				// Owners that are column groups lists get the column help context; any other owner
				// falls back to the row one.
				if (_owner is MatrixColumnGroupsListPage)
					return SmartPanelHelpConstants.MatrixColumnGroupsSPSortingContext;
				return SmartPanelHelpConstants.MatrixRowGroupsSPSortingContext;
			}
		}
	}
}
