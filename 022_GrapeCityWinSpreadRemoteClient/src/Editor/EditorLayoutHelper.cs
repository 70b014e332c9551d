/*
 * Builds the two collection-editor dialog layouts, the single-type one and the multiple-type one
 * with a type picker, onto an existing Form. Each method creates the controls, places them in
 * nested TableLayoutPanels, and applies their texts, sizes and other properties from the designer
 * resources of the stock collection editors. The created controls go back through out parameters,
 * so the calling form can keep them in fields and wire their events. Layout is suspended on every
 * panel and on the form while properties change, then resumed once at the end.
 */
using System.Reflection;
using System.Windows.Forms;
using System.ComponentModel;
using Microsoft.DotNet.DesignTools.Client.Editors;

namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    /// <summary>
    /// Extension methods that only build controls. They attach no event handlers and hold no state.
    /// </summary>
    internal static class EditorLayoutHelper
    {
        /// <summary>
        /// Lays out the single-type editor. The outer grid has labels in row 0, the list in rows
        /// 1–2 of column 0 beside the up and down buttons in column 1, and Add/Remove in row 3. The
        /// property grid spans rows 1–3 of column 2, and OK/Cancel fills row 4 across all three
        /// columns.
        /// </summary>
        internal static void LayoutAsCollectionEditorForm(this Form form, out ListBox _listBox,
                                        out Button _addButton, out Button _removeButton, out Button _cancelButton,
                                        out Button _okButton, out Button _downButton, out Button _upButton,
                                        out PropertyGrid _propertyBrowser)
        {

            Label membersLabel = new Label();
            _listBox = new ListBox();
            _upButton = new UpDownButton(true);
            _downButton = new UpDownButton(false);
            Label propertiesLabel = new Label();
            _propertyBrowser = new PropertyGrid();
            _addButton = new Button();
            _removeButton = new Button();
            _okButton = new Button();
            _cancelButton = new Button();
            TableLayoutPanel okCancelTableLayoutPanel = new TableLayoutPanel();
            TableLayoutPanel overArchingTableLayoutPanel = new TableLayoutPanel();
            TableLayoutPanel addRemoveTableLayoutPanel = new TableLayoutPanel();
            // Suspending layout before any property is set stops each change from running its own
            // layout pass. The matching Resume/Perform calls at the end lay each panel out once.
            okCancelTableLayoutPanel.SuspendLayout();
            overArchingTableLayoutPanel.SuspendLayout();
            addRemoveTableLayoutPanel.SuspendLayout();
            form.SuspendLayout();
            // Resource keys such as "membersLabel" or "$this" select entries in the
            // CollectionEditor resources. ApplyResources copies the "key.Property" values onto the
            // control, so texts and sizes come from there rather than from this code.
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CollectionEditor));

            //
            // membersLabel
            //
            resources.ApplyResources(membersLabel, "membersLabel");
            // Values set after ApplyResources replace any resource value for the same property,
            // because they are assigned later.
            membersLabel.Margin = new Padding(0, 0, 3, 3);
            membersLabel.Name = "membersLabel";
            //
            // listbox
            //
            resources.ApplyResources(_listBox, "listbox");
            _listBox.SelectionMode = SelectionMode.One;
            _listBox.FormattingEnabled = true;
            _listBox.Margin = new Padding(0, 3, 3, 3);
            _listBox.Name = "listbox";
            // The list box is left out of the tab order.
            _listBox.TabStop = false;
            // Spans rows 1 and 2 so the list stands beside both the up and down buttons.
            overArchingTableLayoutPanel.SetRowSpan(_listBox, 2);
            //
            // upButton
            //
            resources.ApplyResources(_upButton, "upButton");
            _upButton.Name = "upButton";
            //
            // downButton
            //
            resources.ApplyResources(_downButton, "downButton");
            _downButton.Name = "downButton";
            //
            // propertiesLabel
            //
            resources.ApplyResources(propertiesLabel, "propertiesLabel");
            propertiesLabel.AutoEllipsis = true;
            propertiesLabel.Margin = new Padding(0, 0, 3, 3);
            propertiesLabel.Name = "propertiesLabel";
            //
            // propertyBrowser
            //
            resources.ApplyResources(_propertyBrowser, "propertyBrowser");
            _propertyBrowser.CommandsVisibleIfAvailable = false;
            _propertyBrowser.HelpVisible = true;
            _propertyBrowser.Margin = new Padding(3, 3, 0, 3);
            _propertyBrowser.Name = "propertyBrowser";
            // Spans rows 1–3, so the property grid runs from under its label down past the
            // Add/Remove row.
            overArchingTableLayoutPanel.SetRowSpan(_propertyBrowser, 3);
            //
            // addButton
            //
            resources.ApplyResources(_addButton, "addButton");
            _addButton.Margin = new Padding(0, 3, 3, 3);
            _addButton.Name = "addButton";
            //
            // removeButton
            //
            resources.ApplyResources(_removeButton, "removeButton");
            _removeButton.Margin = new Padding(3, 3, 0, 3);
            _removeButton.Name = "removeButton";
            //
            // okButton
            //
            resources.ApplyResources(_okButton, "okButton");
            // OK and Cancel carry dialog results, so clicking either one closes a modal form with
            // that result without any handler.
            _okButton.DialogResult = DialogResult.OK;
            _okButton.Margin = new Padding(0, 3, 3, 0);
            _okButton.Name = "okButton";
            //
            // cancelButton
            //
            resources.ApplyResources(_cancelButton, "cancelButton");
            _cancelButton.DialogResult = DialogResult.Cancel;
            _cancelButton.Margin = new Padding(3, 3, 0, 0);
            _cancelButton.Name = "cancelButton";
            //
            // okCancelTableLayoutPanel
            //
            resources.ApplyResources(okCancelTableLayoutPanel, "okCancelTableLayoutPanel");
            // Spans all three columns of the outer grid so OK/Cancel sit along the whole bottom
            // row.
            overArchingTableLayoutPanel.SetColumnSpan(okCancelTableLayoutPanel, 3);
            okCancelTableLayoutPanel.Controls.Add(_okButton, 0, 0);
            okCancelTableLayoutPanel.Controls.Add(_cancelButton, 1, 0);
            okCancelTableLayoutPanel.Margin = new Padding(3, 3, 0, 0);
            okCancelTableLayoutPanel.Name = "okCancelTableLayoutPanel";
            //
            // overArchingTableLayoutPanel
            //
            resources.ApplyResources(overArchingTableLayoutPanel, "overArchingTableLayoutPanel");
            // Cells are (column, row). The panel's row and column styles come from the resources,
            // because this method adds none.
            overArchingTableLayoutPanel.Controls.Add(_downButton, 1, 2);
            overArchingTableLayoutPanel.Controls.Add(addRemoveTableLayoutPanel, 0, 3);
            overArchingTableLayoutPanel.Controls.Add(propertiesLabel, 2, 0);
            overArchingTableLayoutPanel.Controls.Add(membersLabel, 0, 0);
            overArchingTableLayoutPanel.Controls.Add(_listBox, 0, 1);
            overArchingTableLayoutPanel.Controls.Add(_propertyBrowser, 2, 1);
            overArchingTableLayoutPanel.Controls.Add(okCancelTableLayoutPanel, 0, 4);
            overArchingTableLayoutPanel.Controls.Add(_upButton, 1, 1);
            overArchingTableLayoutPanel.Name = "overArchingTableLayoutPanel";
            //
            // addRemoveTableLayoutPanel
            //
            resources.ApplyResources(addRemoveTableLayoutPanel, "addRemoveTableLayoutPanel");
            addRemoveTableLayoutPanel.Controls.Add(_addButton, 0, 0);
            // Remove goes in column 2, leaving column 1 of the Add/Remove panel between the two
            // buttons.
            addRemoveTableLayoutPanel.Controls.Add(_removeButton, 2, 0);
            addRemoveTableLayoutPanel.Margin = new Padding(0, 3, 3, 3);
            addRemoveTableLayoutPanel.Name = "addRemoveTableLayoutPanel";

            //
            // CollectionForm
            //
            form.AcceptButton = _okButton;
            resources.ApplyResources(form, "$this");
            form.AutoScaleMode = AutoScaleMode.Font;
            form.CancelButton = _cancelButton;
            form.Controls.Add(overArchingTableLayoutPanel);
            form.HelpButton = true;
            form.MaximizeBox = false;
            form.MinimizeBox = false;
            // The form name is fixed here. A caller may set its own name afterwards.
            form.Name = "CollectionEditor";
            form.ShowIcon = false;
            form.ShowInTaskbar = false;
            // Inner panels resume before the form. Passing false defers the layout until the
            // explicit PerformLayout call on each panel.
            okCancelTableLayoutPanel.ResumeLayout(false);
            okCancelTableLayoutPanel.PerformLayout();
            overArchingTableLayoutPanel.ResumeLayout(false);
            overArchingTableLayoutPanel.PerformLayout();
            addRemoveTableLayoutPanel.ResumeLayout(false);
            addRemoveTableLayoutPanel.PerformLayout();
            form.ResumeLayout(false);
        }

        /// <summary>
        /// Lays out the multiple-type editor. It adds a combo box for picking the type of a new
        /// item and a label for the selected item's name. It also returns the members label so
        /// callers can change it.
        /// </summary>
        internal static void LayoutAsMultipleTypeCollectionEditorForm(this Form form, out ListBox _listBox,
                                  out Button _addButton, out Button _removeButton, out Button _cancelButton,
                                  out Button _okButton, out Button _downButton, out Button _upButton,
                                  out PropertyGrid _propertyBrowser, out ComboBox _newItemTypes, out Label _lblMembers, out Label _selectedItemName)
        {
            _cancelButton = new Button();
            _okButton = new Button();
            System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
            System.Windows.Forms.TableLayoutPanel okCancelTableLayoutPanel;
            System.Windows.Forms.TableLayoutPanel addTableLayoutPanel;
            System.Windows.Forms.Label lblItems;

            tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            addTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            _addButton = new System.Windows.Forms.Button();
            _newItemTypes = new System.Windows.Forms.ComboBox();
            okCancelTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            lblItems = new System.Windows.Forms.Label();
            _selectedItemName = new System.Windows.Forms.Label();
            _propertyBrowser = new System.Windows.Forms.PropertyGrid();
            _lblMembers = new System.Windows.Forms.Label();
            _listBox = new System.Windows.Forms.ListBox();
            _upButton = new UpDownButton(true);
            _downButton = new UpDownButton(false);
            _removeButton = new System.Windows.Forms.Button();
            tableLayoutPanel.SuspendLayout();
            addTableLayoutPanel.SuspendLayout();
            okCancelTableLayoutPanel.SuspendLayout();
            form.SuspendLayout();
            // 
            // btnCancel
            // 
            Assembly collectionEditorAssembly = Assembly.Load("Microsoft.WinForms.DesignTools.Client");
            ComponentResourceManager toolstripCollectionEditorResources = new ComponentResourceManager(collectionEditorAssembly.GetType("Microsoft.WinForms.DesignTools.Client.Editors.ToolStripCollectionEditor"));

            toolstripCollectionEditorResources.ApplyResources(_cancelButton, "btnCancel");
            _cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            _cancelButton.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            // Unlike the single-type layout, OK gets no DialogResult below. The calling form sets
            // the result itself when OK is clicked.
            _cancelButton.Name = "btnCancel";
            // 
            // btnOK
            // 
            toolstripCollectionEditorResources.ApplyResources(_okButton, "btnOK");
            _okButton.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            _okButton.Name = "btnOK";
            // 
            // tableLayoutPanel
            // 
            toolstripCollectionEditorResources.ApplyResources(tableLayoutPanel, "tableLayoutPanel");
            // Column 0 sizes to the list and add row, column 1 sizes to the move and remove buttons,
            // and column 2 takes all remaining width for the property grid.
            tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel.Controls.Add(addTableLayoutPanel, 0, 1);
            tableLayoutPanel.Controls.Add(okCancelTableLayoutPanel, 0, 6);
            tableLayoutPanel.Controls.Add(lblItems, 0, 0);
            tableLayoutPanel.Controls.Add(_selectedItemName, 2, 0);
            tableLayoutPanel.Controls.Add(_propertyBrowser, 2, 1);
            tableLayoutPanel.Controls.Add(_lblMembers, 0, 2);
            tableLayoutPanel.Controls.Add(_listBox, 0, 3);
            tableLayoutPanel.Controls.Add(_upButton, 1, 3);
            tableLayoutPanel.Controls.Add(_downButton, 1, 4);
            tableLayoutPanel.Controls.Add(_removeButton, 1, 5);
            tableLayoutPanel.Name = "tableLayoutPanel";
            // Seven rows. Row 0 holds the labels and row 1 the add row. Row 2 holds the members
            // label, and rows 3–5 the list and its buttons. Row 5 is the only percent row, so it
            // takes all spare height. Row 6 holds OK/Cancel.
            tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            // 
            // addTableLayoutPanel
            // 
            toolstripCollectionEditorResources.ApplyResources(addTableLayoutPanel, "addTableLayoutPanel");
            // The combo box column takes the free width, and the Add button column keeps its
            // default size.
            addTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            addTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            addTableLayoutPanel.Controls.Add(_addButton, 1, 0);
            addTableLayoutPanel.Controls.Add(_newItemTypes, 0, 0);
            addTableLayoutPanel.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            addTableLayoutPanel.Name = "addTableLayoutPanel";
            // AutoSize lets the add row grow to the height of the combo box and button.
            addTableLayoutPanel.AutoSize = true;
            addTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            // 
            // btnAddNew
            // 
            toolstripCollectionEditorResources.ApplyResources(_addButton, "btnAddNew");
            _addButton.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            _addButton.Name = "btnAddNew";
            // 
            // newItemTypes
            // 
            toolstripCollectionEditorResources.ApplyResources(_newItemTypes, "newItemTypes");
            // DropDownList lets the user pick only one of the listed types, with no free text.
            _newItemTypes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            _newItemTypes.FormattingEnabled = true;
            _newItemTypes.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            _newItemTypes.Name = "newItemTypes";
            // 
            // okCancelTableLayoutPanel
            // 
            toolstripCollectionEditorResources.ApplyResources(okCancelTableLayoutPanel, "okCancelTableLayoutPanel");
            // Spans all three columns so OK/Cancel run along the bottom.
            tableLayoutPanel.SetColumnSpan(okCancelTableLayoutPanel, 3);
            // Two 50% columns give OK and Cancel equal widths.
            okCancelTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            okCancelTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            okCancelTableLayoutPanel.Controls.Add(_okButton, 0, 0);
            okCancelTableLayoutPanel.Controls.Add(_cancelButton, 1, 0);
            okCancelTableLayoutPanel.Margin = new System.Windows.Forms.Padding(3, 6, 0, 0);
            okCancelTableLayoutPanel.Name = "okCancelTableLayoutPanel";
            okCancelTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            // 
            // lblItems
            // 
            toolstripCollectionEditorResources.ApplyResources(lblItems, "lblItems");
            lblItems.Margin = new System.Windows.Forms.Padding(0, 3, 3, 0);
            lblItems.Name = "lblItems";
            // 
            // selectedItemName
            // 
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CollectionEditor));
            resources.ApplyResources(_selectedItemName, "propertiesLabel");
            _selectedItemName.AutoEllipsis = true;
            _selectedItemName.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            _selectedItemName.Name = "selectedItemName";
            // 
            // selectedItemProps
            // 
            _propertyBrowser.CommandsVisibleIfAvailable = false;
            toolstripCollectionEditorResources.ApplyResources(_propertyBrowser, "selectedItemProps");
            _propertyBrowser.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            _propertyBrowser.Name = "selectedItemProps";
            // Spans rows 1–5 of column 2. It starts level with the add row and ends just above
            // OK/Cancel.
            tableLayoutPanel.SetRowSpan(_propertyBrowser, 5);
            // 
            // lblMembers
            // 
            toolstripCollectionEditorResources.ApplyResources(_lblMembers, "lblMembers");
            _lblMembers.Margin = new System.Windows.Forms.Padding(0, 3, 3, 0);
            _lblMembers.Name = "lblMembers";
            // 
            // listBoxItems
            // 
            toolstripCollectionEditorResources.ApplyResources(_listBox, "listBoxItems");
            _listBox.FormattingEnabled = true;
            _listBox.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            _listBox.Name = "listBoxItems";
            // Spans rows 3–5, beside the up, down and remove buttons in column 1.
            tableLayoutPanel.SetRowSpan(_listBox, 3);
            _listBox.SelectionMode = System.Windows.Forms.SelectionMode.One;
            // 
            // btnMoveUp
            // 
            toolstripCollectionEditorResources.ApplyResources(_upButton, "btnMoveUp");
            // The 18-pixel right margin on the up, down and remove buttons leaves a gap before the
            // property grid column.
            _upButton.Margin = new System.Windows.Forms.Padding(3, 3, 18, 0);
            _upButton.Name = "btnMoveUp";
            // 
            // btnMoveDown
            // 
            toolstripCollectionEditorResources.ApplyResources(_downButton, "btnMoveDown");
            _downButton.Margin = new System.Windows.Forms.Padding(3, 1, 18, 3);
            _downButton.Name = "btnMoveDown";
            // 
            // btnRemove
            // 
            toolstripCollectionEditorResources.ApplyResources(_removeButton, "btnRemove");
            _removeButton.Margin = new System.Windows.Forms.Padding(3, 3, 18, 3);
            _removeButton.Name = "btnRemove";
            // 
            // ToolStripCollectionEditor
            // 
            form.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            form.AcceptButton = _okButton;
            toolstripCollectionEditorResources.ApplyResources(form, "$this");
            // Set after the "$this" resources so the CollectionEditor title replaces the one just
            // applied. FillCollectionEditor then uses this title as a format string with the item
            // kind.
            form.Text = resources.GetString("$this.Text");
            form.CancelButton = _cancelButton;
            form.Controls.Add(tableLayoutPanel);
            form.HelpButton = true;
            form.MaximizeBox = false;
            form.MinimizeBox = false;
            // The 9-pixel padding keeps the grid off the form's edges.
            form.Padding = new System.Windows.Forms.Padding(9);
            form.ShowIcon = false;
            form.ShowInTaskbar = false;
            form.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            tableLayoutPanel.ResumeLayout(false);
            tableLayoutPanel.PerformLayout();
            addTableLayoutPanel.ResumeLayout(false);
            addTableLayoutPanel.PerformLayout();
            okCancelTableLayoutPanel.ResumeLayout(false);
            okCancelTableLayoutPanel.PerformLayout();
            form.ResumeLayout(false);

        }
    }
}
