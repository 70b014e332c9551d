/*
 * A WinForms user control that edits an IList of objects in place: it lists wrappers around the
 * objects and offers add, delete, move-up and move-down buttons. Assigning ItemList calls
 * Populate, which rebuilds the list box from the backing list and selects the first entry. Each
 * button changes the backing list first and the list box second, so the two stay in the same
 * order. The host supplies new items through ItemAdd, can veto deletes and moves through
 * BeforeDelete and BeforeReorder, and is told the selected object through SelectionChange.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Win.Designer.Controls;
using GrapeCity.QuaveRen.Chart.Win.Globalization;

namespace GrapeCity.QuaveRen.Chart.Win.Designer
{

   /// <summary>
   ///  Unlike many editors this user control keeps Object, not text-based, representation of items.
   /// </summary>
   internal sealed class CollectionEditor : UserControl
   {
      /// <summary>
      /// The handler supplies the object to add; a null result means nothing is added.
      /// </summary>
      internal delegate void ItemAddEvent( out object newItem );
      internal delegate void SelectionChangeEvent( object selectedItem );
      /// <summary>
      /// Handlers receive the list box index and set Cancel to true to veto; every handler sees the
      /// same flag, so the value left after the last handler decides.
      /// </summary>
      internal delegate void BeforeActionEvent( int index, ref bool Cancel );

      private ListBoxEx listBoxItems;
      private ImageList imageListCollCmds;
      private ToolStrip toolStripCmds;
      private ToolStripButton toolStripAddButton;
      private ToolStripButton toolStripDeleteButton;
      private ToolStripButton toolStripOrderUpButton;
      private ToolStripButton toolStripOrderDownButton;
      private System.ComponentModel.IContainer components;

      /// <summary>
      /// Set while UpdateItemName replaces an entry, so the selection handler does not re-notify
      /// listeners for an entry that only changed its text.
      /// </summary>
      private bool skipSelectionChange = false;
      private IList itemsList;

      /// <summary>
      /// Positions of the buttons in toolStripCmds, matching the order they are added in
      /// InitializeComponent; updateButtonsState indexes the strip by these values.
      /// </summary>
      private enum ButtonIndex
      {
         Add = 0,
         Delete = 1,
         OrderUp = 2,
         OrderDown = 3
      }

      // cover for list entries
      private struct ListItem
      {
         /// <summary>
         /// Wraps each collection object so the list box shows readable text from ToString while
         /// the real object is kept; two wrappers compare equal when their wrapped values are
         /// equal, which Contains and IndexOf rely on.
         /// </summary>
         private object _value;
         public object Value
         {
            get { return _value; }
         }

         public override string ToString()
         {
            return GetDisplayText(Value);
         }

         public ListItem(object value)
         {
            _value = value;
         }

         private static string GetDisplayText(object item)
         {
            // Return text according to the following rules:
            // 1. If object is null, return empty string
            // 2. Try finding a "Name" property to return text with
            // 3. Try standard type converter
            // 4. If still nothing, return the name of the type

            // NOTE that a "Name" property is quite commonly used to add a layer of
            // localizable readable text to a control or component.

            if (item != null)
            {
               // look for Name property with custom type descriptor
               PropertyDescriptor prop = TypeDescriptor.GetProperties(item)[strings.bcw];
               // The property looked up is the one named by strings.bcw; if it is missing or
               // yields empty text, the converter step follows.
               if (prop != null)
               {
                  string name = (string)prop.GetValue(item);
                  if (name != null && name.Length != 0)
                     return name;
               }

               // try standard type converter and object's native ToString
               string str = TypeDescriptor.GetConverter(item).ConvertToString(item);
               if (str != null && str.Length != 0)
                  return str;

               // last shot - try name of type
               return item.GetType().Name;
            }
            else
               return string.Empty;
         }
      }

      public CollectionEditor()
      {
         // This call is required by the Windows.Forms Designer.
         InitializeComponent();

         // localize
         LocalizeComponent();
      }

      void LocalizeComponent()
      {
         toolStripAddButton.ToolTipText = strings.bcy;
         toolStripDeleteButton.ToolTipText = strings.bcz;
         toolStripOrderUpButton.ToolTipText = strings.bdb;
         toolStripOrderDownButton.ToolTipText = strings.bda;
      }

      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            if (components != null)
            {
               components.Dispose();
            }
            // Drops the reference to the backing list without disposing it, since the list is
            // supplied by the host.
            itemsList = null;
         }
         base.Dispose(disposing);
      }

      #region Component Designer generated code
      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         this.components = new System.ComponentModel.Container();
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof( CollectionEditor ));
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
         this.listBoxItems.DrawItemEx = false;
         resources.ApplyResources(this.listBoxItems, "listBoxItems");
         this.listBoxItems.Name = "listBoxItems";
         this.listBoxItems.SelectedIndexChanged += new System.EventHandler(this.listBoxItems_SelectedIndexChanged);
         //
         // imageListCollCmds
         //
         this.imageListCollCmds.ImageStream = ( (System.Windows.Forms.ImageListStreamer)( resources.GetObject("imageListCollCmds.ImageStream") ) );
         this.imageListCollCmds.TransparentColor = System.Drawing.Color.Red;
         this.imageListCollCmds.Images.SetKeyName(0, "");
         this.imageListCollCmds.Images.SetKeyName(1, "");
         this.imageListCollCmds.Images.SetKeyName(2, "");
         this.imageListCollCmds.Images.SetKeyName(3, "");
         //
         // toolStripCmds
         //
         this.toolStripCmds.ImageList = this.imageListCollCmds;
         System.Windows.Forms.ToolStripItem[] _r = new System.Windows.Forms.ToolStripItem[4];
         _r[0] = this.toolStripAddButton;
         _r[1] = this.toolStripDeleteButton;
         _r[2] = this.toolStripOrderUpButton;
         _r[3] = this.toolStripOrderDownButton;
         this.toolStripCmds.Items.AddRange(_r);
         resources.ApplyResources(this.toolStripCmds, "toolStripCollection");
         this.toolStripCmds.Name = "toolStripCollection";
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
         resources.ApplyResources(this, "$this");
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.BackColor = System.Drawing.SystemColors.Control;
         this.Controls.Add(this.listBoxItems);
         this.Controls.Add(this.toolStripCmds);
         this.Name = "CollectionEditor";
         this.toolStripCmds.ResumeLayout(false);
         this.toolStripCmds.PerformLayout();
         this.ResumeLayout(false);
         this.PerformLayout();
      }

      #endregion
      /// <summary>
      /// Swaps the two objects in the backing list by their own positions there, then swaps the
      /// list box entries; any exception raised along the way ends the swap without notice.
      /// </summary>
      private void swapItems(int index1, int index2)
      {
         try
         {
            ListItem item1 = ((ListItem)listBoxItems.Items[index1]);
            ListItem item2 = ((ListItem)listBoxItems.Items[index2]);
            // With no backing list, the list box is left unswapped too.
            if (itemsList == null) return;
               int itemIndex1 = itemsList.IndexOf(item1.Value);
               int itemIndex2 = itemsList.IndexOf(item2.Value);
               // The backing list is changed only if both objects are found in it, but the list
               // box entries are swapped either way.
               if (itemIndex1 >= 0 && itemIndex2 >= 0)
               {
                  object saveitem = itemsList[itemIndex1];
                  itemsList[itemIndex1] = itemsList[itemIndex2];
                  itemsList[itemIndex2] = saveitem;
               }
            object tmp = listBoxItems.Items[index1];
            listBoxItems.Items[index1] = listBoxItems.Items[index2];
            listBoxItems.Items[index2] = tmp;
         }
         catch{}
      }

      /// <summary>
      /// Asks the veto handlers each time it runs, so a host can enable or disable delete and move
      /// per item; for example, with 3 items and index 2 selected, move-down stays disabled because
      /// 2 is not below Count - 1 = 2.
      /// </summary>
      private void updateButtonsState()
      {
         int index = -1;

         if (toolStripCmds == null)
            return;

         // check for selected items
         if (listBoxItems != null)
            index = listBoxItems.SelectedIndex;

         toolStripCmds.Items[(int)ButtonIndex.Add].Enabled = true;
         toolStripCmds.Items[(int)ButtonIndex.Delete].Enabled = (index >= 0 && CanDelete(index));
         // Moving up needs both the selected item and the one above it to allow reordering; index
         // 0 can never move up.
         toolStripCmds.Items[(int)ButtonIndex.OrderUp].Enabled = (index > 0 && CanReorder(index) && CanReorder(index - 1));
         toolStripCmds.Items[(int)ButtonIndex.OrderDown].Enabled = (index >= 0 && index < listBoxItems.Items.Count - 1 && CanReorder(index) && CanReorder(index + 1));
      }

      private void listBoxItems_SelectedIndexChanged(object sender, EventArgs e)
      {
         if ( skipSelectionChange )
            return;

         updateButtonsState();
         // Notifies the host of the wrapped object, not the wrapper.
         if ( listBoxItems.SelectedItem != null )
         {
            ListItem item = (ListItem)listBoxItems.SelectedItem;
            OnSelectionChange( item.Value );
         }
      }

      [Browsable(false)]
      public IList ItemList
      {
         get{ return itemsList; }
         set
         {
            // Populate runs even when the same list is assigned again, so reassigning refreshes
            // the view.
            if ( itemsList != value )
               itemsList = value;
            Populate();
         }
      }

      [Browsable(false)]
      public ToolStrip Toolbar
      {
         get { return toolStripCmds; }
      }

      [Browsable(false)]
      public object SelectedItem
      {
         get
         {
            if ( listBoxItems.SelectedItem != null )
               return ((ListItem)listBoxItems.SelectedItem).Value;
            else
               return null;
         }
         set
         {
            // The value is wrapped so Contains can match it against the wrappers held by the list
            // box.
            value = new ListItem(value);

            if ( value != null && listBoxItems.Items.Contains( value ) )
               listBoxItems.SelectedItem = value;
            else
               listBoxItems.ClearSelected();
         }
      }

      /// <summary>
      /// Rebuilds the list box from the backing list; a null list gives an empty box.
      /// </summary>
      public void Populate()
      {
         listBoxItems.Items.Clear();

         for ( int i = 0; itemsList != null && i < itemsList.Count; i++ )
            listBoxItems.Items.Add( new ListItem(itemsList[i]) );

         if ( listBoxItems.Items.Count > 0 )
         {
            // Selecting index 0 after the clear raises the selection handler, which updates the
            // buttons and notifies the host.
            listBoxItems.SelectedIndex = 0;
         }
         else
         {
            // With nothing to select no selection event fires, so the host is told of null and the
            // buttons are refreshed here.
            OnSelectionChange( null );
            updateButtonsState();
         }
      }

      public void AddItemToList( object newItem )
      {
         if ( newItem != null )
         {
            try
            {
               // When there is no backing list, the item is silently not added.
               if ( itemsList != null )
               {
                  // The backing list is added to first, so if it throws, the list box is left
                  // unchanged.
                  itemsList.Add( newItem );
                  // Selecting the new entry fires the selection handler, updating the buttons and
                  // notifying the host.
                  listBoxItems.SelectedIndex = listBoxItems.Items.Add( new ListItem(newItem) );
               }
            }
            catch (Exception ex )
            {
               MessageBox.Show( string.Format(strings.bqe, ex.Message, ex.StackTrace, ex.ToString() ), strings.bqf, MessageBoxButtons.OK, MessageBoxIcon.Error );
            }
         }
      }

      /// <summary>
      /// Replacing the entry at its own index makes the list box read its display text again after
      /// the object's name has changed.
      /// </summary>
      public void UpdateItemName( object item )
      {
         item = new ListItem(item);
         int itemIndex = listBoxItems.Items.IndexOf(item);

         if (itemIndex >= 0)
         {
            skipSelectionChange = true;
            listBoxItems.Items[itemIndex] = item;
         }
         // Reset outside the if so the flag never stays set when the item was not found.
         skipSelectionChange = false;
      }

      [Browsable(false)]
      public int ItemCount
      {
         get{return listBoxItems.Items.Count;}
      }

      [Browsable(false)]
      public Control ButtonAdd
      {
         get{ return toolStripCmds; }
      }

      public event ItemAddEvent ItemAdd;

      public event SelectionChangeEvent SelectionChange;

      public event BeforeActionEvent BeforeReorder;

      public event BeforeActionEvent BeforeDelete;

      private void OnSelectionChange( object selectedItem )
      {
         if ( SelectionChange != null )
            SelectionChange( selectedItem );
      }

      /// <summary>
      /// Removes only from the backing list; the caller removes the list box entry.
      /// </summary>
      private void OnItemDelete( object deletedItem )
      {
         if ( itemsList != null && itemsList.Contains( deletedItem ) )
            itemsList.Remove( deletedItem );
      }

      /// <summary>
      /// With no ItemAdd handler the result is null, which AddItemToList ignores.
      /// </summary>
      private void OnItemAdd( out object newItem )
      {
         if ( ItemAdd != null )
            ItemAdd( out newItem );
         else
            newItem = null;
      }

      private bool CanReorder( int index )
      {
         bool cancel = false;
         if ( BeforeReorder != null )
            BeforeReorder( index, ref cancel );
         return !cancel;
      }

      private bool CanDelete( int index )
      {
         bool cancel = false;
         if ( BeforeDelete != null )
            BeforeDelete( index, ref cancel );
         return !cancel;
      }

      private void toolStripAddButton_Click( object sender, EventArgs e )
      {
         try
         {
            object newItem = null;
            OnItemAdd( out newItem );
            AddItemToList( newItem );
         }
         catch (Exception ex)
         {
            Control parent = this;
            // Walks up the parents to the hosting Form so the error dialog can use its caption;
            // with no Form the caption is empty.
            while ( !( parent is Form ) && parent != null )
               parent = parent.Parent;

            MessageBox.Show( this, ex.Message, parent == null ? string.Empty : parent.Text, MessageBoxButtons.OK, MessageBoxIcon.Error );
         }
      }

      private void toolStripDeleteButton_Click(object sender, EventArgs e)
      {
         try
         {
            int index = listBoxItems.SelectedIndex;
            // The veto is asked again here because a host's answer may have changed since the
            // buttons were last enabled.
            if ( listBoxItems.SelectedItem != null && CanDelete(index) )
            {
               ListItem item = (ListItem)listBoxItems.SelectedItem;
               OnItemDelete( item.Value );
               int realindex = listBoxItems.SelectedIndex;
               listBoxItems.Items.RemoveAt(realindex);
               // Keeps the selection at the same position, or moves it to the new last entry:
               // deleting index 2 of 3 leaves 2 items and selects index 1.
               if (realindex >= listBoxItems.Items.Count)
                  realindex--;
               if (realindex >= 0)
                  listBoxItems.SelectedIndex = realindex;
               else
                  if (listBoxItems.Items.Count == 0)
                     OnSelectionChange(null);
            }
         }
         catch ( Exception ex )
         {
            Control parent = this;
            while ( !( parent is Form ) && parent != null )
               parent = parent.Parent;

            MessageBox.Show( this, ex.Message, parent == null ? string.Empty : parent.Text, MessageBoxButtons.OK, MessageBoxIcon.Error );
         }
      }

      private void toolStripOrderUpButton_Click(object sender, EventArgs e)
      {
         int index = listBoxItems.SelectedIndex;
         // Checks the same conditions that enable the button, then swaps with the entry above; for
         // example, index 3 swaps with 2 and the selection follows to 2.
         if ( index > 0 && CanReorder( index ) && CanReorder( index - 1 ) )
         {
            swapItems( index, index - 1 );
            listBoxItems.SelectedIndex = index - 1;
         }
      }

      private void toolStripOrderDownButton_Click(object sender, EventArgs e)
      {
         int index = listBoxItems.SelectedIndex;
         if ( index >= 0 && index < listBoxItems.Items.Count - 1 && CanReorder( index ) && CanReorder( index + 1 ) )
         {
            // Mirrors moving up: the item swaps with the one below and stays selected at its new
            // index.
            swapItems( index, index + 1 );
            listBoxItems.SelectedIndex = index + 1;
         }
      }
   }
}
