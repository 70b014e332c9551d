/*
 * A WinForms user control that shows the objects of an externally supplied IList in a list box and
 * lets the user add, delete and move them with four toolbar buttons. Each list box entry wraps its
 * source object in ListItem, so the box shows a readable name while still holding the object, and
 * every edit is applied to both the IList and the list box. New objects come from ItemAdd
 * subscribers, and BeforeDelete and BeforeReorder subscribers can veto operations; the same vetoes
 * decide which buttons are enabled. Selection flows from the list box's SelectedIndexChanged
 * handler through updateButtonsState to the SelectionChange event. Assigning ItemList or calling
 * Populate rebuilds the list and selects the first entry.
 */
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System;
using System.Runtime.CompilerServices;

namespace GrapeCity.QuaveRen.Chart.Designer
{
    [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true)]
	internal sealed class CollectionEditor : System.Windows.Forms.UserControl
	{
		private ListBoxEx listBoxItems;
		private System.Windows.Forms.ImageList imageListCollCmds;
		private System.Windows.Forms.ToolStrip toolStripCmds;
		private System.Windows.Forms.ToolStripButton toolStripAddButton;
		private System.Windows.Forms.ToolStripButton toolStripDeleteButton;
		private System.Windows.Forms.ToolStripButton toolStripOrderUpButton;
		private System.Windows.Forms.ToolStripButton toolStripOrderDownButton;
		private System.ComponentModel.IContainer components;

        public CollectionEditor()
		{
            this.InitializeComponent();
            // Runs after InitializeComponent because the buttons must exist; the localized strings
            // replace whatever tooltips the resources applied.
            this.LocalizeComponent();
		}

        void LocalizeComponent()
        {
            this.toolStripAddButton.ToolTipText = Chart.Globalization.strings.CollectionEditor_buttonAddTooltipText;
            this.toolStripDeleteButton.ToolTipText = Chart.Globalization.strings.CollectionEditor_buttonDeleteTooltipText;
            this.toolStripOrderUpButton.ToolTipText = Chart.Globalization.strings.CollectionEditor_buttonUpTooltipText;
            this.toolStripOrderDownButton.ToolTipText = Chart.Globalization.strings.CollectionEditor_buttonDownTooltipText;
        }
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}

				// Drops the reference to the caller's collection so the disposed control no longer
				// holds it.
				itemsList = null;
			}
			base.Dispose( disposing );
		}

        #region Component Designer generated code
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CollectionEditor));
            this.listBoxItems = new ListBoxEx();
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
            this.imageListCollCmds.ImageStream = (System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListCollCmds.ImageStream"));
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

        }
        #endregion

		// must be sinchronous with Buttons
		private enum ButtonIndex
		{
			/// <summary>
			/// These values index toolStripCmds.Items directly, so they must match the order of the
			/// AddRange call in InitializeComponent: add, delete, up, down.
			/// </summary>
			Add     = 0,
			Delete  = 1,
			OrderUp = 2, 
			OrderDown = 3, 
		}

		// wraps actual collection item with an object, which ToString() overridden.
		// we need to display string value of some object property in listBox and keep
		// actual object in the Items collection.
		private struct ListItem
		{
			private object _value;
			public object Value
			{
				get { return _value; }
			}

			public override string ToString()
			{
				return GetDisplayText(Value);
			}

			public ListItem(object val)
			{
				_value = val;
			}

			/// <summary>
			/// Picks the first non-empty text among a string "Name" property, the type converter's
			/// string and the type name. For example, an object whose Name is "" and whose
			/// converter returns "" is shown by its class name.
			/// </summary>
			private static string GetDisplayText(object item)
			{
				if (item == null) 
				{
					return string.Empty;
				}
				string textValue;

				object valueObj  = item;
				PropertyDescriptor nameProp = TypeDescriptor.GetProperties(valueObj)["Name"];
				if (nameProp != null)
				{
					textValue = (string) nameProp.GetValue(valueObj);
					if (textValue != null && textValue.Length > 0)
					{
						return textValue;
					}
				}
				textValue = TypeDescriptor.GetConverter(valueObj).ConvertToString(valueObj);
				if (textValue == null || textValue.Length == 0)
				{
					textValue = valueObj.GetType().Name;
				}
				return textValue;
			}

		}
		
		/// <summary>
		/// The handler creates the object and returns it through the out parameter; a null result
		/// means nothing is added.
		/// </summary>
		internal delegate void ItemAddEvent(out object newItem);
		public event ItemAddEvent ItemAdd;

        internal delegate void SelectionChangeEvent(object selectedItem);
        public event SelectionChangeEvent SelectionChange;

		/// <summary>
		/// Subscribers set Cancel to true to veto the action at the given list box index. The same
		/// bool is passed by reference to each handler in turn, so a later handler sees an earlier
		/// veto.
		/// </summary>
		internal delegate void BeforeActionEvent(int index, ref bool Cancel);
		public event BeforeActionEvent BeforeReorder;
		public event BeforeActionEvent BeforeDelete;

		#region fields
		// skipSelectionChange => skip OnSelecttionChange event; bool
		bool skipSelectionChange = false;		
		// current Charts' items collection; IList
		IList itemsList = null;
		#endregion

		#region private methods

		// notify about currentItem changes
        private void OnSelectionChange(object selectedItem)
        {
            if (SelectionChange != null)
            {
                SelectionChange(selectedItem);
            }
        }

		// notify about some item deletion
        private void OnItemDelete(object deletedItem)
        {
            // Removes only the first matching occurrence, and only when the item is still in the
            // collection.
            if (itemsList != null && itemsList.Contains(deletedItem))
            {
                itemsList.Remove(deletedItem);
            }
        }

		// request new item creation object; this item must be inserted to list as well
		private void OnItemAdd(out object newItem)
		{
			if (ItemAdd != null)
			{
				ItemAdd(out newItem);
			}
			else
			{
				// Without a subscriber the result is null, which AddItemToList ignores.
				newItem = null;
			}
		}

        /// <summary>
        /// Returns true when nobody subscribes; used both to enable the order buttons and to guard
        /// the moves themselves.
        /// </summary>
        private bool CanReorder(int index)
        {
            bool cancel = false;
            
            if (BeforeReorder != null)
            {
                BeforeReorder(index, ref cancel);
            }
            
            return !cancel;
        }

        private bool CanDelete(int index)
        {
            bool cancel = false;
            
            if (BeforeDelete != null)
            {
                BeforeDelete(index, ref cancel);
            }
            
            return !cancel;
        }

		// swaps two items in current listBox collecion and in IList source
		private void swapItems(int index1, int index2)
		{
            try
            {
                // Source positions are looked up by value rather than by list box index, so the
                // swap works even if the two orders differ. Example: swapping list box entries 2
                // and 1 finds both objects in itemsList and exchanges them there as well.
                ListItem item1 = (ListItem)listBoxItems.Items[index1];
                ListItem item2 = (ListItem)listBoxItems.Items[index2];
                // With no source collection the list box is left unchanged too.
                if (itemsList == null)
                    return;
                
                int srcIndex1 = itemsList.IndexOf(item1.Value);
                int srcIndex2 = itemsList.IndexOf(item2.Value);
                if (srcIndex1 >= 0 && srcIndex2 >= 0)
                {
                    // exchange items in collection
                    object temp = itemsList[srcIndex1];
                    itemsList[srcIndex1] = itemsList[srcIndex2];
                    itemsList[srcIndex2] = temp;
                }
                
                // The list box entries are swapped even if either object was missing from the
                // source. Any exception during the swap is caught and ignored.
                object itemTemp = listBoxItems.Items[index1];
                listBoxItems.Items[index1] = listBoxItems.Items[index2];
                listBoxItems.Items[index2] = itemTemp;
            }
            catch
            {
            }
        }

        private void updateButtonsState()
        {
            if (toolStripCmds == null)
                return;

            // Example with three items and index 2 selected: Delete depends on the veto, Up needs
            // both 2 and 1 to allow reordering, and Down is disabled because 2 is not below 3 - 1.
            int currentIndex = listBoxItems != null ? listBoxItems.SelectedIndex : -1;
            toolStripCmds.Items[(int)ButtonIndex.Add].Enabled = true;
            toolStripCmds.Items[(int)ButtonIndex.Delete].Enabled =
                currentIndex >= 0 && CanDelete(currentIndex);
            toolStripCmds.Items[(int)ButtonIndex.OrderUp].Enabled =
                currentIndex > 0 && CanReorder(currentIndex) && CanReorder(currentIndex - 1);
            toolStripCmds.Items[(int)ButtonIndex.OrderDown].Enabled =
                currentIndex >= 0 && currentIndex < listBoxItems.Items.Count - 1 &&
                CanReorder(currentIndex) && CanReorder(currentIndex + 1);
        }

        private void listBoxItems_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Set by UpdateItemName so replacing an entry does not re-raise SelectionChange or
            // re-evaluate the buttons.
            if (skipSelectionChange)
                return;

            updateButtonsState();

            if (listBoxItems.SelectedItem != null)
            {
                ListItem li = (ListItem)listBoxItems.SelectedItem;
                OnSelectionChange(li.Value);
            }
        }

        private void toolStripAddButton_Click(object sender, EventArgs e)
        {
            object newItem = null;
            OnItemAdd(out newItem);
            AddItemToList(newItem);
        }

        private void toolStripDeleteButton_Click(object sender, EventArgs e)
        {
            int currentIndex = listBoxItems.SelectedIndex;
            // A vetoed delete leaves both the source list and the list box unchanged.
            if (listBoxItems.SelectedItem != null && CanDelete(currentIndex))
            {
                ListItem li = (ListItem)listBoxItems.SelectedItem;
                OnItemDelete(li.Value);

                int removedIndex = listBoxItems.SelectedIndex;
                // The source object was already removed by OnItemDelete, so this only updates the
                // view.
                listBoxItems.Items.RemoveAt(removedIndex);
                // Keeps the selection at the same position, or on the new last entry when the last
                // one was removed. Example: deleting index 2 of three leaves two items, so index 1
                // is selected.
                if (removedIndex >= listBoxItems.Items.Count)
                {
                    removedIndex--;
                }

                if (removedIndex >= 0)
                {
                    // Setting the index raises SelectedIndexChanged, which refreshes the buttons
                    // and reports the new selection.
                    listBoxItems.SelectedIndex = removedIndex;
                }
                else if (listBoxItems.Items.Count == 0)
                {
                    // Only reached when the list became empty, so listeners learn that nothing is
                    // selected.
                    OnSelectionChange(null);
                }
            }
        }

        private void toolStripOrderUpButton_Click(object sender, EventArgs e)
        {
            int currentIndex = listBoxItems.SelectedIndex;
            if (currentIndex > 0 && CanReorder(currentIndex) && CanReorder(currentIndex - 1))
            {
                swapItems(currentIndex, currentIndex - 1);
                // The selection follows the moved item, which also re-evaluates the order buttons
                // for its new position.
                listBoxItems.SelectedIndex = currentIndex - 1;
            }
        }

        private void toolStripOrderDownButton_Click(object sender, EventArgs e)
        {
            int currentIndex = listBoxItems.SelectedIndex;
            if (currentIndex >= 0 && currentIndex < listBoxItems.Items.Count - 1 &&
                CanReorder(currentIndex) && CanReorder(currentIndex + 1))
            {
                swapItems(currentIndex, currentIndex + 1);
                listBoxItems.SelectedIndex = currentIndex + 1;
            }
        }
		#endregion

		#region public sutff
        /// <summary>
        /// Collection of items managed by the CollectionEditor. This is basically 
        /// a ListBox, a toolStrip of buttons to add, remove and reorder items in the list.
        /// </summary>
		[Browsable(false)]
		public IList ItemList
		{
			set
			{
				// Populate runs even when the same list is assigned again, so reassigning the list
				// resyncs the view with changes made to the collection elsewhere.
				if (!object.ReferenceEquals(itemsList, value)) 
				{
					itemsList = value;
				}
				Populate();
			}
			get
			{
				return itemsList;
			}
		}

        /// <summary>
        /// ToolStrip that holds Add, Remove, Reorder buttons.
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
        /// Gets the currently selected item in ListBox, or sets the selection to 
        /// specified value. If value parameter is null or item is not found in the listbox
        /// then selection is cleared.
        /// </summary>
		[Browsable(false)]
		public object SelectedItem
		{
			// Returns the wrapped source object, not the ListItem, or null when nothing is
			// selected.
			get
			{
				object selected = null;
				if (listBoxItems.SelectedItem != null)
				{
					selected = ((ListItem)listBoxItems.SelectedItem).Value;
				}
				return selected;
			}
			set  
			{
				value = new ListItem(value);
				if (value == null || !listBoxItems.Items.Contains(value))
				{
					listBoxItems.ClearSelected();
				}
				else
				{
					listBoxItems.SelectedItem = value;
				}
			}
		}

        /// <summary>
        /// Populates ListBox with available items.
        /// </summary>
		public void Populate()
		{
			// Clearing drops the selection, so selecting index 0 afterwards raises
			// SelectedIndexChanged and reports the first item.
			listBoxItems.Items.Clear();
			for(int i = 0; itemsList != null && i < itemsList.Count; ++i)
			{
				listBoxItems.Items.Add(new ListItem(itemsList[i]));
			}
			if (listBoxItems.Items.Count > 0)
			{
				listBoxItems.SelectedIndex = 0;
			}
			else
			{
				// No selection event fires for an empty list, so the null selection and the button
				// states are pushed explicitly.
				OnSelectionChange(null);
                updateButtonsState();
			}
		}

        /// <summary>
        /// Adds a specified item to the list of managed items. This method adds specified item
        /// to the both Items list in ListBox and IList passed to ItemList property.
        /// If item is actually added to the list than ListBox.SelectedItem is changed.
        /// </summary>
        /// <param name="newItem"></param>
        public void AddItemToList(object newItem)
        {
            if (newItem != null && itemsList != null)
            {
                try
                {
                    // The source collection is updated first; if Add throws, the list box is not
                    // touched and the error is shown in a message box.
                    itemsList.Add(newItem);
                    // ListBox.Items.Add returns the new entry's index, and selecting it raises the
                    // selection events.
                    listBoxItems.SelectedIndex = listBoxItems.Items.Add(new ListItem(newItem));
                }
                catch (Exception ex)
                {
                    MessageBox.Show(
                        Globalization.SR.GetString(
                        "Error_AddCollectionItem_MsgBody", ex.Message, ex.StackTrace, ex.ToString()),
                        Globalization.SR.GetString("Error_AddCollectionItem_MsgTitle"), 
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Used to refresh name of the specified object in the ListBox. Item should be present
        /// in ListBox at the time of call.
        /// </summary>
		public void UpdateItemName(object item)
		{
			// ListItem is a struct whose default equality compares its wrapped value, so IndexOf
			// finds the entry holding an equal object.
			item = new ListItem(item);
			int itemIndex = listBoxItems.Items.IndexOf(item);
			if (itemIndex >= 0)
			{
				skipSelectionChange = true;
				// Reassigning the entry makes the list box query ToString again, which picks up a
				// renamed object's new display text.
				listBoxItems.Items[itemIndex] = item;
				skipSelectionChange = false;
			}
		}

		[Browsable(false)]
		public int ItemCount
		{
			get 
			{
				// Counts list box entries, which mirror the source collection after Populate and
				// the editing commands.
				return listBoxItems.Items.Count;
			}
		}

        [Browsable(false)]
		public Control ButtonAdd
		{
			get
			{
				return (Control)toolStripCmds;
			}
		}

		#endregion
	}
}
