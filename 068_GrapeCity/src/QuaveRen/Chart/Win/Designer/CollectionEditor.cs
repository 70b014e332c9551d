using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections;
using GrapeCity.QuaveRen.Chart.Win.Globalization;
using GrapeCity.QuaveRen.Chart.Win.Support;

namespace GrapeCity.QuaveRen.Chart.Win.Designer
{
	/// <summary>
	/// Summary description for CollectionEditor.
	/// </summary>
	internal sealed class CollectionEditor : UserControl
	{
		// Structure to contain item values, used to override ToString()
		private struct ListItem
		{
			// Contained value
			private object _value;

			// Gets the contained value
			public object Value
			{
				get { return _value; }
			}

			// override ToString to provide display text
			public override string ToString()
			{
				return GetDisplayText(Value);
			}

			// Creates a new value
			public ListItem(object value)
			{
				_value = value;
			}

			// Attempts to find a suitable display member for the specified object
			private static string GetDisplayText(object item)
			{
				if (item == null)
					return string.Empty;

				string text;
				// The property name comes from the resource table. Its value is used only when it
				// is a non-empty string.
				PropertyDescriptor piCodeName = TypeDescriptor.GetProperties(item)[ResourceLookup.LookupValue(38920)];
				if (piCodeName != null)
				{
					text = (string)piCodeName.GetValue(item);
					if (text != null && text.Length > 0)
						return text;
				}

				// If there is no usable name property, the type converter's text is used. If that
				// is empty too, the type name is used, so the display text is never empty for a
				// non-null item.
				text = TypeDescriptor.GetConverter(item).ConvertToString(item);

				if (text == null || text.Length == 0)
					text = item.GetType().Name;

				return text;
			}
		}

		// Delegate used to raise BeforeReorder and BeforeDelete events
		internal delegate void BeforeActionEvent(int index, ref bool Cancel);
		// Delegate used to raise ItemAdd event
		internal delegate void ItemAddEvent(out object newItem);
		// Delegate used to raise SelectionChange event
		internal delegate void SelectionChangeEvent(object selectedItem);

		// Indices consts for Toolbar buttons
		// Used when we want to simulate button clicks internally
		private enum ButtonIndex
		{
			Add, Delete, OrderUp, OrderDown
		}
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.ListBoxEx listBoxItems;
		private System.Windows.Forms.ImageList imageListCollCmds;
		private System.Windows.Forms.ToolStrip toolStripCmds;
		private System.Windows.Forms.ToolStripButton toolStripAddButton;
		private System.Windows.Forms.ToolStripButton toolStripDeleteButton;
		private System.Windows.Forms.ToolStripButton toolStripOrderUpButton;
		private System.Windows.Forms.ToolStripButton toolStripOrderDownButton;
		private System.ComponentModel.IContainer components;

		// Event fired when the list is adding a item
		public event ItemAddEvent ItemAdd;
		// Event fired when the user selects another list item
		public event SelectionChangeEvent SelectionChange;
		// Event fired before the list items are re-ordered
		public event BeforeActionEvent BeforeReorder;
		// Event fired before a list is deleted
		public event BeforeActionEvent BeforeDelete;
		// Flag that we need to skip SelectedIndexChanged events before
		// Update is called
		private bool skipSelectionChange = false;

		// Contained list
		private IList itemsList;

		public CollectionEditor()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			LocalizeComponent();
		}

		void LocalizeComponent()
		{
			toolStripAddButton.ToolTipText = strings.batc;
			toolStripDeleteButton.ToolTipText = strings.batd;
			toolStripOrderUpButton.ToolTipText = strings.batf;
			toolStripOrderDownButton.ToolTipText = strings.bate;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
				// Drops the reference to the host's list. The list itself is not cleared.
				itemsList = null;
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CollectionEditor));
			this.listBoxItems = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.ListBoxEx();
			this.imageListCollCmds = new System.Windows.Forms.ImageList(this.components);
			this.toolStripCmds = new System.Windows.Forms.ToolStrip();
			this.toolStripAddButton = new System.Windows.Forms.ToolStripButton();
			this.toolStripDeleteButton = new System.Windows.Forms.ToolStripButton();
			this.toolStripOrderUpButton = new System.Windows.Forms.ToolStripButton();
			this.toolStripOrderDownButton = new System.Windows.Forms.ToolStripButton();
			this.toolStripCmds.SuspendLayout();
			this.SuspendLayout();
			// 
			// listBoxItems
			// 
			this.listBoxItems.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources(this.listBoxItems, "listBoxItems");
			this.listBoxItems.Name = "listBoxItems";
			this.listBoxItems.SelectedIndexChanged += new System.EventHandler(this.listBoxItems_SelectedIndexChanged);
			// 
			// imageListCollCmds
			// 
			this.imageListCollCmds.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListCollCmds.ImageStream")));
			this.imageListCollCmds.TransparentColor = System.Drawing.Color.Red;
			this.imageListCollCmds.Images.SetKeyName(0, "");
			this.imageListCollCmds.Images.SetKeyName(1, "");
			this.imageListCollCmds.Images.SetKeyName(2, "");
			this.imageListCollCmds.Images.SetKeyName(3, "");
			// 
			// toolStripCmds
			// 
			this.toolStripCmds.ImageList = this.imageListCollCmds;
			this.toolStripCmds.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripAddButton,
            this.toolStripDeleteButton,
            this.toolStripOrderUpButton,
            this.toolStripOrderDownButton});
			resources.ApplyResources(this.toolStripCmds, "toolStripCmds");
			this.toolStripCmds.Name = "toolStripCmds";
			this.toolStripCmds.TabStop = true;
			// 
			// toolStripAddButton
			// 
			resources.ApplyResources(this.toolStripAddButton, "toolStripAddButton");
			this.toolStripAddButton.Name = "toolStripAddButton";
			this.toolStripAddButton.Click += new System.EventHandler(this.toolStripAddButton_Click);
			// 
			// toolStripDeleteButton
			// 
			resources.ApplyResources(this.toolStripDeleteButton, "toolStripDeleteButton");
			this.toolStripDeleteButton.Name = "toolStripDeleteButton";
			this.toolStripDeleteButton.Click += new System.EventHandler(this.toolStripDeleteButton_Click);
			// 
			// toolStripOrderUpButton
			// 
			this.toolStripOrderUpButton.DoubleClickEnabled = true;
			resources.ApplyResources(this.toolStripOrderUpButton, "toolStripOrderUpButton");
			this.toolStripOrderUpButton.Name = "toolStripOrderUpButton";
			this.toolStripOrderUpButton.Click += new System.EventHandler(this.toolStripOrderUpButton_Click);
			// 
			// toolStripOrderDownButton
			// 
			resources.ApplyResources(this.toolStripOrderDownButton, "toolStripOrderDownButton");
			this.toolStripOrderDownButton.Name = "toolStripOrderDownButton";
			this.toolStripOrderDownButton.Click += new System.EventHandler(this.toolStripOrderDownButton_Click);
			// 
			// CollectionEditor
			// 
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.listBoxItems);
			this.Controls.Add(this.toolStripCmds);
			this.Name = "CollectionEditor";
			resources.ApplyResources(this, "$this");
			this.toolStripCmds.ResumeLayout(false);
			this.toolStripCmds.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

			this.Toolbar.Renderer = new ToolStripBorderRenderer();
		}
		#endregion

		/// <summary>
		/// Swaps two items' value in the list box
		/// </summary>
		/// <param name="index1">Index of the first item</param>
		/// <param name="index2">Index of the second item</param>
		private void swapItems(int index1, int index2)
		{
			try
			{
				ListItem item1 = (ListItem)listBoxItems.Items[index1];
				ListItem item2 = (ListItem)listBoxItems.Items[index2];

				if (itemsList == null)
					return;

				int i1 = itemsList.IndexOf(item1.Value);
				int i2 = itemsList.IndexOf(item2.Value);

				// The backing list is swapped only when both values are in it. The list box
				// entries are swapped either way.
				if (i1 >= 0 && i2 >= 0)
				{
					object o = itemsList[i1];
					itemsList[i1] = itemsList[i2];
					itemsList[i2] = o;
				}
				object tmp = listBoxItems.Items[index1];
				listBoxItems.Items[index1] = listBoxItems.Items[index2];
				listBoxItems.Items[index2] = tmp;
			}
			catch
			{
				// If the item is not in our list, we will get an argument out of range, which we can safely ignore
			}
		}

		// Updates the enables state of the buttons
		private void updateButtonsState()
		{
			if (toolStripCmds == null)
				return;

			int index = -1;
			if (listBoxItems != null)
				index = listBoxItems.SelectedIndex;

			// Add is always enabled
			toolStripCmds.Items[(int)ButtonIndex.Add].Enabled = true;
			// We enable Del, if the index is right
			toolStripCmds.Items[(int)ButtonIndex.Delete].Enabled = (index >= 0 && CanDelete(index));
			// we enable Up if we can go up (CanReorder)
			toolStripCmds.Items[(int)ButtonIndex.OrderUp].Enabled = (index > 0 && CanReorder(index) && CanReorder(index - 1));
			// we enable Down if we can go down (CanReorder)
			toolStripCmds.Items[(int)ButtonIndex.OrderDown].Enabled = (index >= 0 && index < listBoxItems.Items.Count - 1 && CanReorder(index) && CanReorder(index + 1));
		}

		#region Private methods
		// Selected index changed handler
		private void listBoxItems_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (skipSelectionChange)
				return;

			updateButtonsState();
			if (listBoxItems.SelectedItem != null)
			{
				ListItem sel = (ListItem)listBoxItems.SelectedItem;
				OnSelectionChange(sel.Value);
			}
		}
		#endregion

		#region Public properties and methods
		/// <summary>
		/// <para>Gets/Sets the current list</para>
		/// </summary>
		[Browsable(false)]
		public IList ItemList
		{
			get { return itemsList; }
			set
			{
				if (itemsList != value)
					itemsList = value;
				// This runs even when the same list is assigned again, so reassigning refreshes
				// the display after outside changes.
				Populate();
			}
		}

		/// <summary>
		/// Exposes the Toolbar
		/// </summary>
		[Browsable(false)]
		public ToolStrip Toolbar
		{
			get
			{
				return toolStripCmds;
			}
		}

		/// <summary>
		/// Gets/Sets the SelectedItem
		/// </summary>
		[Browsable(false)]
		public object SelectedItem
		{
			get
			{
				if (listBoxItems.SelectedItem == null)
					return null;

				ListItem li = (ListItem)listBoxItems.SelectedItem;
				return li.Value;
			}
			set
			{
				// The list box holds ListItem wrappers, so the value must be wrapped before
				// lookup. Struct equality compares the contained value, so a fresh wrapper matches
				// the stored one.
				value = new ListItem(value);

				if (value == null || !listBoxItems.Items.Contains(value))
				{
					listBoxItems.ClearSelected();
					return;
				}

				listBoxItems.SelectedItem = value;
			}
		}

		/// <summary>
		/// Populates the shown items from the contained list
		/// </summary>
		public void Populate()
		{
			listBoxItems.Items.Clear();

			for (int i = 0; itemsList != null && i < itemsList.Count; i++)
			{
				int index = listBoxItems.Items.Add(new ListItem(itemsList[i]));
			}
			if (listBoxItems.Items.Count > 0)
			{
				// Items were just cleared, so selecting 0 always changes the index. The
				// SelectedIndexChanged handler then updates the buttons and raises
				// SelectionChange, so nothing more is needed here.
				listBoxItems.SelectedIndex = 0;
				return;
			}
			else
				OnSelectionChange(null);

			updateButtonsState();
		}

		/// <summary>
		/// Adds an item to the current list
		/// </summary>
		/// <param name="newItem">An object to add</param>
		public void AddItemToList(object newItem)
		{
			// A null item does not create an entry
			if (newItem == null)
				return;

			if (itemsList == null)
				return;

			try
			{
				itemsList.Add(newItem);
				// Add returns the new entry's index. Selecting it raises SelectionChange for the
				// new item. If itemsList.Add throws, the list box is left unchanged.
				listBoxItems.SelectedIndex = listBoxItems.Items.Add(new ListItem(newItem));
			}
			catch (Exception ex)
			{
				System.Windows.Forms.MessageBox.Show(String.Format(strings.bbgc, ex.Message, ex.StackTrace, ex.ToString()), strings.bbgd, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Updates a items name
		/// </summary>
		public void UpdateItemName(object item)
		{
			// A new wrapper equals the stored one because struct equality compares the contained
			// value. Assigning it back makes the list box re-read ToString and show the renamed
			// text.
			item = new ListItem(item);
			int i = listBoxItems.Items.IndexOf(item);

			if (i >= 0)
			{
				// Replacing an entry can raise SelectedIndexChanged. The flag keeps that from
				// re-running button checks and SelectionChange.
				skipSelectionChange = true;
				listBoxItems.Items[i] = item;
			}

			// This is reset outside the if, so the flag is cleared even when the item was not
			// found.
			skipSelectionChange = false;
		}

		/// <summary>
		/// Gets the number of items in the list
		/// </summary>
		[Browsable(false)]
		public int ItemCount
		{
			get { return listBoxItems.Items.Count; }
		}

		/// <summary>
		/// Gets the ToolStrip that holds the Add button
		/// </summary>
		[Browsable(false)]
		public Control ButtonAdd
		{
			get
			{
				return toolStripCmds;
			}
		}
		#endregion

		#region Event raising
		// Raises SelectionChange
		private void OnSelectionChange(object selectedItem)
		{
			if (SelectionChange != null)
				SelectionChange(selectedItem);
		}

		// Removes the deleted item from the contained list
		private void OnItemDelete(object deletedItem)
		{
			if (itemsList == null)
				return;

			// Remove is called only when the value is present in the backing list.
			if (itemsList.Contains(deletedItem))
				itemsList.Remove(deletedItem);
		}

		// Raises ItemAdd
		private void OnItemAdd(out object newItem)
		{
			if (ItemAdd != null)
				ItemAdd(out newItem);
			else
				newItem = null;
		}

		// Determines whether a reorder could be performed
		private bool CanReorder(int index)
		{
			bool cancel = false;
			if (BeforeReorder != null)
				BeforeReorder(index, ref cancel);

			return !cancel;
		}

		// Determines whether a delete could be performed
		private bool CanDelete(int index)
		{
			bool cancel = false;
			if (BeforeDelete != null)
				BeforeDelete(index, ref cancel);

			return !cancel;
		}
		#endregion

		// Raises when "Add item" button was clicked.
		private void toolStripAddButton_Click(object sender, EventArgs e)
		{
			object o = null;
			OnItemAdd(out o);
			AddItemToList(o);
		}

		// Raises when "Delete item" button was clicked.
		private void toolStripDeleteButton_Click(object sender, EventArgs e)
		{
			int index = listBoxItems.SelectedIndex;
			if (listBoxItems.SelectedItem != null && CanDelete(index))
			{
				ListItem li = (ListItem)listBoxItems.SelectedItem;

				// The backing list is changed first. If Remove throws, the list box entry stays,
				// so the two stay in step.
				OnItemDelete(li.Value);

				// Keep the same position after removal, or step back if the last entry went. For
				// example, with 3 items and index 2 deleted, index 1 is selected. If the only item
				// is deleted, the index becomes -1 and SelectionChange(null) is raised instead.
				int selIndex = listBoxItems.SelectedIndex;
				listBoxItems.Items.RemoveAt(selIndex);
				if (selIndex >= listBoxItems.Items.Count)
					selIndex--;

				if (selIndex >= 0)
				{
					listBoxItems.SelectedIndex = selIndex;
				}
				else
				{
					if (listBoxItems.Items.Count == 0)
						OnSelectionChange(null);
				}
			}
		}

		// Raises when "Move item up" button was clicked.
		private void toolStripOrderUpButton_Click(object sender, EventArgs e)
		{
			int index = listBoxItems.SelectedIndex;
			// The same checks as updateButtonsState are repeated here. The host may answer
			// differently between the refresh and the click.
			if (index > 0 && CanReorder(index) && CanReorder(index - 1))
			{
				swapItems(index, index - 1);
				// Selection follows the moved item. This raises SelectionChange and refreshes the
				// buttons.
				listBoxItems.SelectedIndex = index - 1;
			}
		}

		// Raises when "Move item down" button was clicked.
		private void toolStripOrderDownButton_Click(object sender, EventArgs e)
		{
			int index = listBoxItems.SelectedIndex;
			if (index >= 0 && index < listBoxItems.Items.Count - 1 && CanReorder(index) && CanReorder(index + 1))
			{
				swapItems(index, index + 1);
				listBoxItems.SelectedIndex = index + 1;
			}
		}
	}
}
