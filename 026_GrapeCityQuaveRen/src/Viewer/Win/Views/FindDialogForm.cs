/*
 * A find dialog whose visibility, search text, option checkboxes, buttons, status label and
 * history list are all driven by a FindDialogViewModel. BindToModel wires the form to the view
 * model, and every subscription it creates is kept in one collection that is released when the
 * form is disposed. Showing and hiding go through the view model's IsVisible flag, and a user
 * close is turned into a hide rather than a real close.
 */
using System;
using System.Linq.Expressions;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using GrapeCity.QuaveRen.Viewer.Win.Globalization;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Views
{
	[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true)]
	internal partial class FindDialogForm : Form
	{
		/// <summary>
		/// Set by BindToModel; OnClosing dereferences it, so the form relies on being bound before
		/// it can be closed.
		/// </summary>
		private FindDialogViewModel _viewModel;
		/// <summary>
		/// Holds every listener and binding from BindToModel so that Dispose can release them all
		/// together.
		/// </summary>
		private readonly DisposablesCollection _listeners = new DisposablesCollection();

		public FindDialogForm()
		{
			InitializeComponent();
			LocalizeComponent();
		}

		private void LocalizeComponent()
		{
			btnCancel.Text = strings.FindDialogForm_btnCancelText;
			btnNext.Text = strings.FindDialogForm_btnNextText;
			btnPrev.Text = strings.FindDialogForm_btnPrevText;
			cbMatchCase.Text = strings.FindDialogForm_cbMatchCaseText;
			cbMatchWholeWord.Text = strings.FindDialogForm_cbMatchWholeWordText;
			lblFind.Text = strings.FindDialogForm_lblFindText;
			Text = strings.FindDialogForm_Text;
		}

		/// <summary>
		/// Must be set before IsVisible changes, because the visibility listener calls FindForm on
		/// it in both branches.
		/// </summary>
		public Control OwnerControl { get; set; }

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Bindings are released before the designer components so no view model callback
				// reaches controls that are already disposed.
				_listeners.Dispose();
				if (components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		public void BindToModel(FindDialogViewModel viewModel)
		{
			if (viewModel == null)
			{
				throw new ArgumentNullException("viewModel");
			}
			this._viewModel = viewModel;
			_listeners.Add(
				this._viewModel.Listen(m => m.IsVisible, () =>
				{
					// Shown modeless and owned by the owner control's form, then centered on it;
					// if the control sits in no form, the control itself is the owner and the
					// dialog is centered on screen.
					if (this._viewModel.IsVisible)
					{
						var w = OwnerControl.FindForm();
						if (w != null)
						{
							Show(w);
							this.CenterToParent();
						}
						else
						{
							Show(OwnerControl);
							this.CenterToScreen();
						}
					}
					else
					{
						this.Hide();
						// After hiding, the owner's form is brought to the front again.
						var p = OwnerControl.FindForm();
						if (p != null)
						{
							p.BringToFront();
						}
					}
				}),
				tbSearch.TwoWayBind(_viewModel,
					m => m.SearchString, (m, s) => { m.SearchString = s; }, new ComboBoxTextAdapter(tbSearch)),
				btnNext.Bind(_viewModel.FindNext),
				btnPrev.Bind(_viewModel.FindPrevious),
				btnCancel.Bind(_viewModel.Close),
				cbMatchWholeWord.TwoWayBind(_viewModel,
					m => m.MatchWholeWord, (m, b) => { m.MatchWholeWord = b; }, new CheckBoxAdapter(cbMatchWholeWord)),
				cbMatchCase.TwoWayBind(_viewModel,
					m => m.MatchCase, (m, b) => { m.MatchCase = b; }, new CheckBoxAdapter(cbMatchCase)),
				this.lblError.Bind(this._viewModel, m => m.Status, (lbl, status) =>
				{
					// Only the two page-boundary statuses set text and an error icon; any other
					// status clears the label and removes the icon by passing null.
					switch (status)
					{
						case FindStatus.BeginningOfPages:
							lbl.Text = strings.FindDialogViewModel_BeginninOfPages;
							errorProvider.SetError(lbl, strings.FindDialogViewModel_BeginninOfPages);
							break;
						case FindStatus.EndOfPages:
							lbl.Text = strings.FindDialogViewModel_EndOfPages;
							errorProvider.SetError(lbl, strings.FindDialogViewModel_EndOfPages);
							break;
						default:
							lbl.Text = string.Empty;
							errorProvider.SetError(lbl, null);
							break;
					}
				}),
				viewModel.ListenCollection(m => m.SearchHistory, args => { SyncSearchHistory(); })
				);
			// Fills the combo box with the history present at binding time; later changes arrive
			// through the collection listener.
			SyncSearchHistory();
		}

		private void SyncSearchHistory()
		{
			// The list is rebuilt from scratch on every call, so items are cleared even when no
			// model is bound.
			tbSearch.Items.Clear();
			if (this._viewModel == null)
			{
				return;
			}

			foreach (var historyItem in this._viewModel.SearchHistory)
			{
				tbSearch.Items.Add(historyItem);
			}
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			// Closing is always cancelled so the form instance survives; clearing IsVisible then
			// triggers the listener, which hides it.
			e.Cancel = true;
			base.OnClosing(e);
			this._viewModel.IsVisible = false;
		}
	}
}
