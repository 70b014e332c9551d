/*
 * Adapts the designer's IToolboxService to the Visual Studio toolbox, obtained as IVsToolbox from
 * the service provider. Items are stored in the shell toolbox as OLE data objects that carry a
 * ToolboxItem under its own type as the data format. They are read back by enumerating a tab
 * (category) and pulling that format out of each object. Category checks enumerate all tab names,
 * and duplicate checks enumerate a whole category, so each AddToolboxItem call scans the toolbox.
 * Most remaining interface members throw NotImplementedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using IDataObject = Microsoft.VisualStudio.OLE.Interop.IDataObject;

namespace GrapeCity.QuaveRen.VisualStudio.Editor
{
	#region ToolBoxServiceVS
	[SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
    internal sealed class ToolBoxServiceVS : IToolboxService
	{
		#region Private fields
		readonly EditorPane _editorPane;
		/// <summary>
		/// The shell toolbox that every call goes through, fetched once in the constructor.
		/// </summary>
		readonly IVsToolbox _toolbox;
		#endregion

		#region Constructor
		/// <summary>
		/// Throws when serviceProvider is null. A null editorPane is accepted and only matters in
		/// SelectedToolboxItemUsed.
		/// </summary>
		public ToolBoxServiceVS(IServiceProvider serviceProvider, EditorPane editorPane)
		{
			if (serviceProvider == null)
				throw new NullReferenceException("ServiceProvider");
			_editorPane = editorPane;
			_toolbox = (IVsToolbox) serviceProvider.GetService(typeof (SVsToolbox));
		}
		#endregion

		#region IToolboxService

		/// <summary>
		/// Adds the specified toolbox item to the specified category.
		/// </summary>
		public void AddToolboxItem(ToolboxItem toolboxItem, string category)
		{
			if (toolboxItem == null)
				throw new ArgumentNullException("toolboxItem");
			if (category == null)
				throw new ArgumentNullException("category");
			// Items are matched by DisplayName within the category, so adding an item whose name
			// already exists there does nothing. The check goes through ContainsCategory, which
			// throws on an empty category name; a category that does not exist yet is not treated
			// as a duplicate.
			if (ContainsItem(category, toolboxItem.DisplayName))
				return;

			// The ToolboxItem is stored under its own type as the data format, which is the format
			// the read methods look up.
			var dataObj = new OleDataObject();
			((System.Windows.Forms.DataObject)dataObj).SetData(typeof (ToolboxItem), toolboxItem);

		    // The shell call takes an array; its single element describes this item.
		    var tivsItemInfo = new TBXITEMINFO[1];

			tivsItemInfo[0].bstrText = toolboxItem.DisplayName;
		    // Magenta pixels in the 16-bit bitmap become transparent, through both the transparent
		    // colour value and the flag set below.
		    tivsItemInfo[0].clrTransparent = (uint) ColorTranslator.ToWin32(Color.Magenta);
		    tivsItemInfo[0].hBmp = ControlPaint.CreateHBitmap16Bit(toolboxItem.Bitmap, Color.Magenta);
            tivsItemInfo[0].dwFlags = (uint)_TBXITEMINFOFLAGS.TBXIF_USETRANSPARENTCOLOR;

            // A failing HRESULT becomes an exception here, so DataUsed is then skipped.
            ErrorHandler.ThrowOnFailure(_toolbox.AddItem(dataObj, tivsItemInfo, category));

			_toolbox.DataUsed();
		}

		/// <summary>
		/// Deserializes a previously serialized toolbox item by using the provided <see cref="IDesignerHost"/>. 
		/// </summary>
		public ToolboxItem DeserializeToolboxItem(object serializedObject, IDesignerHost host)
		{
			// Only a WinForms DataObject is accepted; any other object, or null, yields null. host
			// is ignored.
			return serializedObject is DataObject ? 
                (serializedObject as DataObject).GetData(typeof(ToolboxItem)) as ToolboxItem : null;
		}

		/// <summary>
		/// Returns the items in the specified toolbox category.
		/// </summary>
		public ToolboxItemCollection GetToolboxItems(string category)
		{
			// An unknown category returns null rather than an empty collection, and ContainsItem
			// relies on that null.
			if (!ContainsCategory(category))
				return null;

			IEnumToolboxItems itemsEnumerator;
			ErrorHandler.ThrowOnFailure(_toolbox.EnumItems(category, out itemsEnumerator));

			var result = new List<ToolboxItem>();

			uint fetched;
		    var temp = new IDataObject[1];
			// Items are fetched one at a time, and the loop ends when Next returns anything other
			// than S_OK.
			while (itemsEnumerator.Next(1, temp, out fetched) == VSConstants.S_OK)
			{
				// A successful Next that fetched nothing ends the scan by returning null,
				// discarding the items gathered so far.
				if (fetched == 0)
					return null;

			    var oleDataObject = new OleDataObject(temp[0]);
				// Objects that carry no ToolboxItem format are skipped, not reported.
				if (oleDataObject.GetDataPresent(typeof (ToolboxItem)))
				{
					var newItem = ((System.Windows.Forms.DataObject)oleDataObject).GetData(typeof (ToolboxItem)) as ToolboxItem;
					if (newItem != null)
					    result.Add(newItem);
				}
			}
			return new ToolboxItemCollection(result.ToArray());
		}

		/// <summary>
		/// Indicates whether the serialized data object represents a toolbox item.
		/// </summary>
		public bool IsToolboxItem(object serializedObject, IDesignerHost host)
		{
			var dob = serializedObject as DataObject;
			return dob != null && dob.GetDataPresent(typeof (ToolboxItem));
		}
	
		public ToolboxItem GetSelectedToolboxItem(IDesignerHost host)
		{
			return GetSelectedToolboxItem();
		}
		#endregion

		#region IToolboxUser
		/// <summary>
		/// Reads the shell's current selection. The result is null when nothing is selected or when
		/// the data is not a ToolboxItem.
		/// </summary>
		public ToolboxItem GetSelectedToolboxItem()
		{
			IDataObject data;
			_toolbox.GetData(out data);
			return data != null ? new OleDataObject(data).GetData(typeof (ToolboxItem)) as ToolboxItem : null;
		}

		public void Refresh()
		{
			_toolbox.UpdateToolboxUI();
		}

		public bool SetCursor()
		{
			return _toolbox.SetCursor() == VSConstants.S_OK;
		}
		#endregion

		#region IToolboxService Members

		/// <summary>
		/// Gets the collection of categories in the toolbox.
		/// </summary>
		public CategoryNameCollection CategoryNames
		{
			get
			{
				IEnumToolboxTabs enumerator;
				ErrorHandler.ThrowOnFailure(_toolbox.EnumTabs(out enumerator));
				var list = new List<string>();

				uint fetched;
				var temp = new string[1];
				// Same one-at-a-time enumeration as the items loop; a zero fetch here stops early
				// and keeps the names already collected.
				while (enumerator.Next(1, temp, out fetched) == VSConstants.S_OK)
				{
					if (fetched == 0)
						break;
					list.Add(temp[0]);
				}
				return new CategoryNameCollection(list.ToArray());
			}
		}

		/// <summary>
		/// Notifies the toolbox that the selected item was used and moves focus to the editor.
		/// </summary>
		public void SelectedToolboxItemUsed()
		{
			_toolbox.DataUsed();
			_editorPane.Activate();
		}

		/// <summary>
		/// Gets or sets the category that is currently selected in the toolbox.
		/// </summary>
		public string SelectedCategory
		{
			get
			{
				string current;
				_toolbox.GetTab(out current);
				return current;
			}
			set
			{
				// A name that is not an existing tab throws ArgumentOutOfRangeException; a null or
				// empty name throws ArgumentNullException from ContainsCategory first.
				if (!ContainsCategory(value))
					throw new ArgumentOutOfRangeException("value");
				_toolbox.SelectTab(value);
			}
		}

		public ToolboxItemCollection GetToolboxItems(string category, IDesignerHost host)
		{
			throw new NotImplementedException();
		}

		#endregion

        #region NotImplemented

        public void AddCreator(ToolboxItemCreatorCallback creator, string format)
        {
            throw new NotImplementedException();
        }

        public void AddCreator(ToolboxItemCreatorCallback creator, string format, IDesignerHost host)
        {
            throw new NotImplementedException();
        }

        public void AddLinkedToolboxItem(ToolboxItem toolboxItem, IDesignerHost host)
        {
            throw new NotImplementedException();
        }

        public void AddLinkedToolboxItem(ToolboxItem toolboxItem, string category, IDesignerHost host)
        {
            throw new NotImplementedException();
        }


        public void AddToolboxItem(ToolboxItem toolboxItem)
        {
            throw new NotImplementedException();
        }

        public ToolboxItemCollection GetToolboxItems()
        {
            throw new NotImplementedException();
        }

        public ToolboxItem DeserializeToolboxItem(object serializedObject)
        {
            throw new NotImplementedException();
        }
        

        public ToolboxItemCollection GetToolboxItems(IDesignerHost host)
        {
            throw new NotImplementedException();
        }

        public bool IsSupported(object serializedObject, IDesignerHost host)
        {
            throw new NotImplementedException();
        }

        public bool IsSupported(object serializedObject, ICollection filterAttributes)
        {
            throw new NotImplementedException();
        }

        public void RemoveCreator(string format)
        {
            throw new NotImplementedException();
        }

        public void RemoveCreator(string format, IDesignerHost host)
        {
            throw new NotImplementedException();
        }

        public void RemoveToolboxItem(ToolboxItem toolboxItem)
        {
            throw new NotImplementedException();
        }

        public void RemoveToolboxItem(ToolboxItem toolboxItem, string category)
        {
        }

        public object SerializeToolboxItem(ToolboxItem toolboxItem)
        {
            throw new NotImplementedException();
        }

        public void SetSelectedToolboxItem(ToolboxItem toolboxItem)
        {
            throw new NotImplementedException();
        }

        public bool IsToolboxItem(object serializedObject)
        {
            throw new NotImplementedException();
        }

        #endregion
        #region Service Methods
        /// <summary>
        /// Names are compared case-sensitively with ==, and null entries are skipped. A missing
        /// category counts as not containing the item.
        /// </summary>
        bool ContainsItem(string category, string name)
		{
			var items = GetToolboxItems(category);
			return items != null && (from item in items.Cast<ToolboxItem>() where item != null select item).Any(item => item.DisplayName == name);
		}

		/// <summary>
		/// Requires a non-empty name, then compares it case-sensitively against every tab name,
		/// re-enumerating the tabs on each call.
		/// </summary>
		bool ContainsCategory(string category)
		{
			if (string.IsNullOrEmpty(category))
				throw new ArgumentNullException("category");
			return CategoryNames.Cast<string>().Any(s => s == category);
		}

		/// <summary>
		/// Passes the name straight to the shell without first checking that the tab exists.
		/// </summary>
		internal void RemoveCategory(string category)
		{
			_toolbox.RemoveTab(category);
		}
        #endregion
    }
	#endregion
}
