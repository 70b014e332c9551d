/*
 * A WinForms search pane that connects a search view model to its controls: a search box,
 * match-case and whole-word check boxes, Find and Clear buttons and a results list. The
 * constructor builds the controls, sets their captions, then wires two-way bindings and listeners
 * whose subscriptions are kept in _listeners until disposal. The results list mirrors the model's
 * SearchResults collection through its change notifications. The model's Status sets the list's
 * not-found message. GetElements exposes the pane's colourable parts for theming, and the scroll
 * size is recomputed whenever the font changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using GrapeCity.QuaveRen.Viewer.Win.Globalization;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;
using Keys = System.Windows.Forms.Keys;

namespace GrapeCity.QuaveRen.Viewer.Win.Views
{
	using Size = System.Drawing.Size;
	[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true)]
	internal sealed class SearchPaneView : UserControl, IColorableControl
	{
		void LocalizeComponent()
		{
			this.btnClear.Text = strings.SearchPanelView_btnClearText;
			this.btnFind.Text = strings.SearchPanelView_btnFindText;
			this.cbMatchCase.Text = strings.SearchPanelView_cbMatchCaseText;
			this.cbMatchWholeWord.Text = strings.SearchPanelView_cbMatchWholeWordText;
			this.gbAdditional.Text = strings.SearchPanelView_gbAdditionalText;
			this.lblQuestion.Text = strings.SearchPanelView_lblQuestionText;
			this.lblResults.Text = strings.SearchPanelView_lblResultsText;
		}

		/// <summary>
		/// The order matters: controls must exist before captions are set and bindings attach to
		/// them, and the scroll size is measured only after layout is built.
		/// </summary>
		public SearchPaneView(SearchPanelViewModel model)
		{
			this.InitializeComponent();
			this.LocalizeComponent();
			this.BindToModel(model);
			this.SetAutoScrollSize();
		}

		/// <summary>
		/// The pane's own background and text elements come first, then each child control's
		/// elements in a fixed order; the lambdas capture this pane, so applying a colour sets the
		/// pane's properties.
		/// </summary>
		public IEnumerable<ColorableElement> GetElements()
		{
			return new[]
					{
						new ColorableElement
							{
								ControlType = ControlType.Panel,
								ElementType = ElementType.Background,
								ApplyColor = color => BackColor = color
							},
						new ColorableElement
							{
								ControlType = ControlType.Panel,
								ElementType = ElementType.Text,
								ApplyColor = color => ForeColor = color
							}
					}
			.Concat(btnFind.GetComponentElements())
			.Concat(tbSearch.GetComponentElements())
			.Concat(cbMatchCase.GetComponentElements())
			.Concat(cbMatchWholeWord.GetComponentElements())
			.Concat(gbAdditional.GetComponentElements())
			.Concat(btnClear.GetComponentElements())
			.Concat(tableLayoutPanel1.GetComponentElements())
			.Concat(listResults.GetComponentElements())
			.Concat(panel1.GetComponentElements())
			.Concat(tableLayoutPanel2.GetComponentElements())
			.Concat(panel2.GetComponentElements());
		}

		public IEnumerable<IColorableControl> GetChildControls()
		{
			// Child controls are already covered by GetElements, so none are reported here.
			return Enumerable.Empty<IColorableControl>();
		}

		public Action<IColorableControl> ReApplyColors { get; set; }

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			SetAutoScrollSize();
		}

		private void SetAutoScrollSize()
		{
			// A 1x1 proposed size makes GetPreferredSize return the smallest size the layout
			// needs.
			var table = this.tableLayoutPanel1.GetPreferredSize(new Size(1, 1));
			var panel = this.panel2.GetPreferredSize(new Size(1, 1));
			// The width follows the button panel; the height adds the top table, the button panel
			// and 100 pixels of extra room, so a 200-high table and a 40-high panel give 340.
			AutoScrollMinSize = new Size(panel.Width, table.Height + panel.Height + 100);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
				// Disposing the listeners detaches every model subscription made in BindToModel.
				_listeners.Dispose();
			}
			base.Dispose(disposing);
		}

		void BindToModel(SearchPanelViewModel model)
		{
			// The model first receives this pane's menu; the binding below then copies whatever
			// menu the model holds back, and the as cast turns any other menu type into null.
			model.ContextMenu = ContextMenuStrip;
			_listeners.Add(this.btnFind.Bind(model.FindAll));
			_listeners.Add(this.btnClear.Bind(model.Clear));
			_listeners.Add(this.tbSearch.TwoWayBind(model, m => m.SearchString, (m, s) => m.SearchString = s, new TextBoxAdapter(this.tbSearch)));
			_listeners.Add(this.cbMatchWholeWord.TwoWayBind(model, m => m.MatchWholeWord, (m, b) => m.MatchWholeWord = b, new CheckBoxAdapter(this.cbMatchWholeWord)));
			_listeners.Add(this.cbMatchCase.TwoWayBind(model, m => m.MatchCase, (m, b) => m.MatchCase = b, new CheckBoxAdapter(this.cbMatchCase)));
			_listeners.Add(this.listResults.TwoWayBind(model, m => m.CurrentSearchResultIndex, (m, i) => m.CurrentSearchResultIndex = i, new ListBoxAdapter(this.listResults)));
			_listeners.Add(model.ListenCollection(m => m.SearchResults, args => PopulateSearchResultsList(args, model)));
			_listeners.Add(model.Listen(m => m.Status, () => this.listResults.Message = (model.Status == FindStatus.NotFound ? Properties.Resources.SearchPane_NothingFound : string.Empty)));
			_listeners.Add(model.Bind(m => m.ContextMenu, this, (c, menu) => c.ContextMenuStrip = menu as ContextMenuStrip));
			_listeners.Add(model.Bind(m => m.Text, this, (c, text) => c.Text = text));
			// Enter in the search box runs FindAll only when it can execute, just like the Find
			// button; this handler is not tracked in _listeners.
			this.tbSearch.KeyUp += (s, e) =>
				{
					if (e.KeyData == Keys.Enter && model.FindAll.CanExecute(null))
					{
						model.FindAll.Execute(null);
					}
				};
		}

		/// <summary>
		/// Reset rebuilds the list from the model's current results; Add appends the new items'
		/// text at the end, so list positions match the model's result indexes only while results
		/// are added at the end.
		/// </summary>
		void PopulateSearchResultsList(NotifyCollectionChangedEventArgs args, SearchPanelViewModel model)
		{
			switch (args.Action)
			{
				case NotifyCollectionChangedAction.Reset:
					this.listResults.Items.Clear();
					foreach (var result in model.SearchResults)
					{
						this.listResults.Items.Add(result.Text);
					}
					break;
				case NotifyCollectionChangedAction.Add:
					foreach (var item in args.NewItems.Cast<SearchResultViewModel>())
					{
						this.listResults.Items.Add(item.Text);
					}
					break;
				case NotifyCollectionChangedAction.Remove:
				case NotifyCollectionChangedAction.Replace:
					throw new InvalidOperationException("args.Action");
			}
		}

		/// <summary>
		/// Positions and sizes come from resources: the top table holds the question label, search
		/// box, options group and results label; panel1 wraps the button panel, and the second
		/// table holds the results list.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SearchPaneView));
			this.btnFind = new System.Windows.Forms.Button();
			this.cbMatchCase = new System.Windows.Forms.CheckBox();
			this.cbMatchWholeWord = new System.Windows.Forms.CheckBox();
			this.tbSearch = new ColorableTextBox();
			this.gbAdditional = new System.Windows.Forms.GroupBox();
			this.lblResults = new System.Windows.Forms.Label();
			this.btnClear = new System.Windows.Forms.Button();
			this.tableLayoutPanel1 = new TableLayoutPanel();
			this.lblQuestion = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.panel2 = new System.Windows.Forms.Panel();
			this.tableLayoutPanel2 = new TableLayoutPanel();
			this.listResults = new CustomListBox();
			this.gbAdditional.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.tableLayoutPanel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnFind
			// 
			resources.ApplyResources(this.btnFind, "btnFind");
			this.btnFind.Name = "btnFind";
			this.btnFind.UseVisualStyleBackColor = true;
			// 
			// cbMatchCase
			// 
			resources.ApplyResources(this.cbMatchCase, "cbMatchCase");
			this.cbMatchCase.Name = "cbMatchCase";
			// 
			// cbMatchWholeWord
			// 
			resources.ApplyResources(this.cbMatchWholeWord, "cbMatchWholeWord");
			this.cbMatchWholeWord.Name = "cbMatchWholeWord";
			// 
			// tbSearch
			// 
			resources.ApplyResources(this.tbSearch, "tbSearch");
			this.tbSearch.Name = "tbSearch";
			// 
			// gbAdditional
			// 
			this.gbAdditional.Controls.Add(this.cbMatchCase);
			this.gbAdditional.Controls.Add(this.cbMatchWholeWord);
			resources.ApplyResources(this.gbAdditional, "gbAdditional");
			this.gbAdditional.Name = "gbAdditional";
			this.gbAdditional.TabStop = false;
			// 
			// lblResults
			// 
			resources.ApplyResources(this.lblResults, "lblResults");
			this.lblResults.Name = "lblResults";
			// 
			// btnClear
			// 
			resources.ApplyResources(this.btnClear, "btnClear");
			this.btnClear.Name = "btnClear";
			this.btnClear.UseVisualStyleBackColor = true;
			// 
			// tableLayoutPanel1
			// 
			resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
			this.tableLayoutPanel1.Controls.Add(this.lblQuestion, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.tbSearch, 1, 1);
			this.tableLayoutPanel1.Controls.Add(this.gbAdditional, 0, 2);
			this.tableLayoutPanel1.Controls.Add(this.lblResults, 0, 3);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			// 
			// lblQuestion
			// 
			resources.ApplyResources(this.lblQuestion, "lblQuestion");
			this.lblQuestion.Name = "lblQuestion";
			// 
			// panel1
			// 
			this.panel1.Controls.Add(panel2);
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// panel2
			// 
			resources.ApplyResources(this.panel2, "panel2");
			this.panel2.Controls.Add(this.btnClear);
			this.panel2.Controls.Add(this.btnFind);
			this.panel2.Name = "panel2";
			// 
			// tableLayoutPanel2
			// 
			resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
			this.tableLayoutPanel2.Controls.Add(this.listResults, 0, 0);
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";
			// 
			// listResults
			// 
			resources.ApplyResources(this.listResults, "listResults");
			this.listResults.FormattingEnabled = true;
			this.listResults.Name = "listResults";
			this.listResults.TabStop = false;
			// 
			// SearchPaneView
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.tableLayoutPanel2);
			this.Controls.Add(this.tableLayoutPanel1);
			this.Name = "SearchPaneView";
			this.gbAdditional.ResumeLayout(false);
			this.gbAdditional.PerformLayout();
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.tableLayoutPanel2.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private IContainer components;
		private System.Windows.Forms.Button btnFind;
		private ColorableTextBox tbSearch;
		private System.Windows.Forms.CheckBox cbMatchCase;
		private System.Windows.Forms.CheckBox cbMatchWholeWord;
		private System.Windows.Forms.GroupBox gbAdditional;
		private System.Windows.Forms.Label lblResults;
		private System.Windows.Forms.Button btnClear;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private CustomListBox listResults;
		private System.Windows.Forms.Label lblQuestion;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
		private System.Windows.Forms.Panel panel2;

		/// <summary>
		/// Owns every subscription created in BindToModel and is emptied by disposal of the pane.
		/// </summary>
		private readonly DisposablesCollection _listeners = new DisposablesCollection();
	}
}
