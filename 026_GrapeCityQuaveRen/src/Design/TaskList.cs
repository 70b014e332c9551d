/*
 * A user control that lists tasks in a two-column list view: a critical marker and a description.
 * Providers are stored in a list, and each provider's position in that list is its id.
 * RefreshTasks(id) replaces the rows with that provider's items and marks SubCategoryIndex 0 as
 * critical. Activating a row calls the task's NavigateTo. Clicking a header sorts by that column's
 * text, and clicking the same header again reverses the order. Resizing keeps the description
 * column filling the remaining width.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;

using System.Windows.Forms;

using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.TaskList;

namespace GrapeCity.QuaveRen.Design
{
    internal class TaskList : UserControl, ICoreTaskList, ICoreToolWindow
    {
        private bool _isSilentOutputMode;
        private IServiceProvider _serviceProvider;

        private System.Windows.Forms.ListView listTaskItems;
        private System.Windows.Forms.ColumnHeader columnExclamation;
        private System.Windows.Forms.ColumnHeader columnDescription;
        private IContainer components;
        /// <summary>
        /// Slots indexed by provider id. Unregistered slots hold null and are never reused, so ids
        /// only grow.
        /// </summary>
        private ArrayList _taskProviders = new ArrayList();

        public TaskList()
        {
            this.InitializeComponent();

            // Hooked here and unhooked again in Dispose.
            this.listTaskItems.ColumnClick += new ColumnClickEventHandler(listTaskItems_ColumnClick);
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.listTaskItems.ColumnClick -= new ColumnClickEventHandler(listTaskItems_ColumnClick);

                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TaskList));
            this.listTaskItems = new System.Windows.Forms.ListView();
            this.columnExclamation = new System.Windows.Forms.ColumnHeader();
            this.columnDescription = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // listTaskItems
            // 
            this.listTaskItems.Activation = System.Windows.Forms.ItemActivation.TwoClick;
            this.listTaskItems.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnExclamation,
            this.columnDescription});
            resources.ApplyResources(this.listTaskItems, "listTaskItems");
            this.listTaskItems.FullRowSelect = true;
            this.listTaskItems.MultiSelect = false;
            this.listTaskItems.Name = "listTaskItems";
            this.listTaskItems.UseCompatibleStateImageBehavior = false;
            this.listTaskItems.View = System.Windows.Forms.View.Details;
            this.listTaskItems.ItemActivate += new EventHandler(listTaskItems_ItemActivate);
            this.listTaskItems.SizeChanged += new EventHandler(listTaskItems_SizeChanged);
            // 
            // columnExclamation
            // 
            resources.ApplyResources(this.columnExclamation, "columnExclamation");
            // 
            // columnDescription
            // 
            resources.ApplyResources(this.columnDescription, "columnDescription");
            // 
            // TaskList
            // 
            this.Controls.Add(this.listTaskItems);
            this.Name = "TaskList";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Returns null for an id past the end of the list or for a cleared slot. Ids are expected
        /// to be non-negative.
        /// </summary>
        private ITaskProvider GetTaskProviderById(int providerId)
        {
            if (_taskProviders.Count <= providerId)
            {
                return null;
            }

            return _taskProviders[providerId] as ITaskProvider;
        }

        /// <summary>
        /// -1 means no column has been sorted yet, so the first header click keeps the current
        /// direction.
        /// </summary>
        private int _previousColumn = -1;
        /// <summary>
        /// The direction only flips when the same column is clicked again; switching columns keeps
        /// it. For example, column 1 gives ascending, column 1 again gives descending, and column 0
        /// then stays descending.
        /// </summary>
        private SortOrder _setSortOrder = SortOrder.Ascending;

        /// <summary>
        /// The returned id is the provider's list position. Unregistering clears that position,
        /// so the ids of other providers stay valid.
        /// </summary>
        public int RegisterTaskProvider(ITaskProvider provider)
        {
            // ArrayList.Add returns the index of the new element, which becomes the id.
            return _taskProviders.Add(provider);
        }

        public void UnregisterTaskProvider(int providerId)
        {
            // Keeps the slot instead of removing it, so the positions of later providers do not
            // shift. An id outside the list throws ArgumentOutOfRangeException.
            _taskProviders[providerId] = null;
        }

        public void RefreshTasks(int providerId)
        {
            // The list is cleared before the lookup, so an unknown or unregistered id leaves it
            // empty.
            this.listTaskItems.Items.Clear();
            ITaskProvider provider = GetTaskProviderById(providerId);
            if (provider == null)
            {
                return;
            }
            IEnumerator taskItems = provider.TaskItems;
            while (taskItems.MoveNext())
            {
                var taskItem = taskItems.Current as ITaskItem;
                // SubCategoryIndex 0 counts as critical and is shown as a bold red "!" in the
                // first column.
                bool critical = (taskItem.SubCategoryIndex == 0);
                ListViewItem listItem = new ListViewItem(new string[] { critical ? "!" : "", taskItem.Text });
                // Needed so the font and colour set on the first sub-item apply instead of the
                // item's style.
                listItem.UseItemStyleForSubItems = false;
                if (critical)
                {
                    listItem.SubItems[0].Font = new Font("Arial", 10f, FontStyle.Bold);
                    listItem.SubItems[0].ForeColor = Color.Red;
                }
                // The task object is kept in Tag so activating the row can navigate to it.
                listItem.Tag = taskItem;
                this.listTaskItems.Items.Add(listItem);
            }
        }

        public bool IsSilentOutputMode
        {
            get { return _isSilentOutputMode; }
            set { _isSilentOutputMode = value; }
        }

        public void Initialize(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
        }

        public Guid UserContext
        {
            get { return GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.CommandConstants.DefaultUIContext; }
        }

        private void listTaskItems_ItemActivate(object sender, EventArgs e)
        {
            // MultiSelect is off, so at most one row is handled; rows whose Tag is not an
            // ITaskItem are skipped.
            foreach (ListViewItem item in listTaskItems.SelectedItems)
            {
                var taskItem = item.Tag as ITaskItem;
                if (taskItem != null)
                {
                    taskItem.NavigateTo();
                }
            }
        }

        public Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// Claims no keyboard accelerators, so every message is left to normal handling.
        /// </summary>
        bool ICoreToolWindow.TranslateAccelerators(ref Message message)
        {
            return false;
        }

        #region ListViewItemComparer class

        /// <summary>
        /// Orders rows by the text of one column with String.Compare, swapping the arguments for
        /// descending order. With the parameterless constructor the order is the enum default,
        /// SortOrder.None, which takes the descending branch on column 0.
        /// </summary>
        internal class ListViewItemComparer : IComparer
        {
            private int _col;
            private SortOrder _sortOrder;

            public ListViewItemComparer()
            {
                _col = 0;
            }

            public ListViewItemComparer(int column, SortOrder sortOrder)
            {
                _sortOrder = sortOrder;
                _col = column;
            }

            public int Compare(object x, object y)
            {
                if (_sortOrder == SortOrder.Ascending)
                    return String.Compare(((ListViewItem)x).SubItems[_col].Text,
                        ((ListViewItem)y).SubItems[_col].Text);
                return String.Compare(((ListViewItem)y).SubItems[_col].Text, ((ListViewItem)x).SubItems[_col].Text);
            }
        }

        #endregion

        private void listTaskItems_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Determine if clicked column is already the column that is being sorted.
            if (_previousColumn == e.Column)
            {
                // Reverse the current sort direction for this column.
                _setSortOrder = (_setSortOrder == SortOrder.Ascending)
                    ? SortOrder.Descending
                    : SortOrder.Ascending;
            }
            // A new comparer carries the current column and direction into each sort.
            listTaskItems.ListViewItemSorter = new ListViewItemComparer(e.Column, _setSortOrder);
            listTaskItems.Sort();
            _previousColumn = e.Column;
        }

        private void listTaskItems_SizeChanged(object sender, EventArgs e)
        {
            // A width of -2 makes the last column stretch to fill the list's remaining width.
            if (listTaskItems.Columns.Count > 1)
            {
                listTaskItems.Columns[1].Width = -2;
            }
        }
    }
}
