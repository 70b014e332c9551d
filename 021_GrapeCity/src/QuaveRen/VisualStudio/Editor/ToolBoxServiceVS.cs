/*
 * Connects the Windows Forms designer toolbox contract to the Visual Studio shell toolbox by
 * forwarding each working member to an IVsToolbox that is resolved once at construction. Items
 * travel as OLE data objects that carry a ToolboxItem under its own type as the format. Adding
 * wraps an item this way with its name and bitmap, and reading enumerates the shell's data objects
 * and unwraps them again. Both adding and listing first enumerate the shell's tabs to check that
 * the category exists, so a single add walks every tab and then every item in the target tab.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using IDataObject = Microsoft.VisualStudio.OLE.Interop.IDataObject;

namespace GrapeCity.QuaveRen.VisualStudio.Editor
{
    /// <summary>
    /// Provides a VS-specific implementation of IToolboxService.
    /// </summary>
    internal sealed class ToolBoxServiceVS : IToolboxService
    {
        /// <summary>
        /// Pane that SelectedToolboxItemUsed activates, so focus returns to the editor after a
        /// toolbox item is placed.
        /// </summary>
        private readonly EditorPane _editorPane;
        /// <summary>
        /// Shell toolbox that every working member below forwards to.
        /// </summary>
        private readonly IVsToolbox _toolbox;

        #region Constructors
        /// <summary>
        /// Creates a new ToolboxServiceVS object.
        /// </summary>
        /// <param name="serviceProvider">The global service provider.</param>
        public ToolBoxServiceVS(IServiceProvider serviceProvider, EditorPane editorPane)
        {
            if (serviceProvider == null)
            {
                throw new NullReferenceException("ServiceProvider");
            }

            this._editorPane = editorPane;
            // Resolved once here and shared by every later call, so the shell service is not
            // looked up again per operation.
            this._toolbox = (IVsToolbox)serviceProvider.GetService(typeof(SVsToolbox));
        }
        #endregion Constructors

        #region IToolboxService members
        /// <summary>
        /// Adds the item to the shell toolbox under the given category tab unless that tab already
        /// holds an item with the same display name.
        /// </summary>
        public void AddToolboxItem(ToolboxItem toolboxItem, string category)
        {
            if (toolboxItem == null)
            {
                throw new ArgumentNullException("toolboxItem");
            }
            if (category == null)
            {
                throw new ArgumentNullException("category");
            }
            // Duplicates are judged by display name alone, so a second item named "Label" is
            // dropped even if its bitmap differs. An empty category passes the null check above
            // but throws ArgumentNullException from ContainsCategory, which this call reaches
            // through GetToolboxItems.
            if (ContainsItem(category, toolboxItem.DisplayName))
            {
                return;
            }

            // The item is stored under its own type as the format, the same key that
            // GetToolboxItems and GetSelectedToolboxItem read back.
            var dataObject = new OleDataObject();
            dataObject.SetData(typeof(ToolboxItem), toolboxItem);

            var iteminfo = new[] { new TBXITEMINFO() };

            iteminfo[0].bstrText = toolboxItem.DisplayName;
            // Magenta is both the transparent color given to the shell and the background colour
            // passed to CreateHBitmap16Bit, so pixels of that colour show through.
            iteminfo[0].clrTransparent = (uint)ColorTranslator.ToWin32(Color.Magenta);
            iteminfo[0].hBmp = ControlPaint.CreateHBitmap16Bit(toolboxItem.Bitmap, Color.Magenta);
            // TBXIF_DELETEBITMAP makes the toolbox responsible for deleting the HBITMAP, so this
            // method does not free it.
            iteminfo[0].dwFlags = (uint)__TBXITEMINFOFLAGS.TBXIF_DELETEBITMAP;

            // ThrowOnFailure turns a failing HRESULT into an exception, so DataUsed is only
            // reached after a successful add.
            ErrorHandler.ThrowOnFailure(_toolbox.AddItem(dataObject, iteminfo, category));
            _toolbox.DataUsed();
        }

        /// <summary>
        /// Only a DataObject is unwrapped. Null or any other serialized form yields null, the host
        /// is ignored, and a DataObject without a ToolboxItem also gives null.
        /// </summary>
        public ToolboxItem DeserializeToolboxItem(object serializedObject, IDesignerHost host)
        {
            if (serializedObject is DataObject)
            {
                var oobj = serializedObject as DataObject;
                return oobj.GetData(typeof(ToolboxItem)) as ToolboxItem;
            }
            return null;
        }


        /// <summary>
        /// Returns null, not an empty collection, when the tab does not exist. A null or empty
        /// category throws ArgumentNullException from ContainsCategory.
        /// </summary>
        public ToolboxItemCollection GetToolboxItems(string category)
        {
            if (!ContainsCategory(category))
            {
                return null;
            }

            // The enumerator is pulled one element at a time until Next stops returning S_OK.
            IEnumToolboxItems prgelt;
            ErrorHandler.ThrowOnFailure(_toolbox.EnumItems(category, out prgelt));
            var lst = new List<ToolboxItem>();
            uint numReceived;
            // This one-slot buffer is reused for every Next call.
            var dataObject = new IDataObject[1];
            while (prgelt.Next(1, dataObject, out numReceived) == VSConstants.S_OK)
            {
                if (numReceived == 0) return null;
                // The raw OLE object is wrapped so that the managed GetDataPresent and GetData can
                // look for the ToolboxItem format. Entries without that format are skipped.
                var data = new OleDataObject(dataObject[0]);
                if (data.GetDataPresent(typeof(ToolboxItem)))
                {
                    var item = data.GetData(typeof(ToolboxItem)) as ToolboxItem;
                    if (item != null)
                    {
                        lst.Add(item);
                    }
                }
            }
            return new ToolboxItemCollection(lst.ToArray());
        }


        /// <summary>
        /// Returns true exactly when the object is a DataObject holding data under the ToolboxItem
        /// type format. The host is ignored.
        /// </summary>
        public bool IsToolboxItem(object serializedObject, IDesignerHost host)
        {
            var oobj = serializedObject as DataObject;
            return (oobj != null && oobj.GetDataPresent(typeof(ToolboxItem)));
        }


        /// <summary>
        /// The host is ignored, and the shell's single current selection is returned.
        /// </summary>
        public ToolboxItem GetSelectedToolboxItem(IDesignerHost host)
        {
            return GetSelectedToolboxItem();
        }

        /// <summary>
        /// Reads the shell toolbox's current data. It returns null when nothing is selected or when
        /// the data holds no ToolboxItem.
        /// </summary>
        public ToolboxItem GetSelectedToolboxItem()
        {
            IDataObject ioObject;
            _toolbox.GetData(out ioObject);

            if (ioObject != null)
            {
                var oobj = new OleDataObject(ioObject);
                return oobj.GetData(typeof(ToolboxItem)) as ToolboxItem;
            }
            return null;
        }


        /// <summary>
        /// Asks the shell to redraw its toolbox window.
        /// </summary>
        public void Refresh()
        {
            _toolbox.UpdateToolboxUI();
        }

        /// <summary>
        /// Only S_OK counts as true, so other success codes such as S_FALSE give false.
        /// </summary>
        public bool SetCursor()
        {
            return (_toolbox.SetCursor() == VSConstants.S_OK);
        }

        /// <summary>
        /// DataUsed tells the shell that the selection was consumed. Activating the pane then hands
        /// focus back to the editor.
        /// </summary>
        public void SelectedToolboxItemUsed()
        {
            _toolbox.DataUsed();
            _editorPane.Activate();
        }


        /// <summary>
        /// The getter returns whatever tab name the shell reports. The setter first checks the name
        /// against CategoryNames.
        /// </summary>
        public string SelectedCategory
        {
            get
            {
                string category;
                _toolbox.GetTab(out category);

                return category;
            }
            set
            {
                // An unknown tab throws ArgumentOutOfRangeException here, while a null or empty
                // name has already thrown ArgumentNullException inside ContainsCategory.
                if (!ContainsCategory(value))
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                _toolbox.SelectTab(value);
            }
        }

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

        public ToolboxItemCollection GetToolboxItems(string category, IDesignerHost host)
        {
            throw new NotImplementedException();
        }

        public bool IsSupported(object serializedObject, IDesignerHost host)
        {
            throw new NotImplementedException();
        }

        public bool IsSupported(object serializedObject, System.Collections.ICollection filterAttributes)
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

        #endregion IToolboxService members

        /// <summary>
        /// Tab names are enumerated fresh on every read, with nothing cached, so each
        /// ContainsCategory call walks all tabs.
        /// </summary>
        public CategoryNameCollection CategoryNames
        {
            get
            {
                IEnumToolboxTabs tabs;
                ErrorHandler.ThrowOnFailure(_toolbox.EnumTabs(out tabs));
                var lst = new List<string>();
                uint count;
                var categories = new string[1];
                // The loop ends at the first non-S_OK result or at a zero count.
                while (tabs.Next(1, categories, out count) == VSConstants.S_OK)
                {
                    if (count == 0) break;
                    lst.Add(categories[0]);
                }
                return new CategoryNameCollection(lst.ToArray());
            }
        }

        /// <summary>
        /// Matches by display name with ordinal, case-sensitive equality. A missing tab makes
        /// GetToolboxItems return null, which gives false.
        /// </summary>
        private bool ContainsItem(string category, string name)
        {
            var toolboxItems = GetToolboxItems(category);
            return toolboxItems != null
                   &&
                   toolboxItems.Cast<ToolboxItem>().Where(item => item != null).Any(item => item.DisplayName == name);
        }

        /// <summary>
        /// Rejects null or empty names. Otherwise it is an exact, case-sensitive match, so "Data"
        /// does not match "data".
        /// </summary>
        private bool ContainsCategory(string category)
        {
            if (string.IsNullOrEmpty(category))
            {
                throw new ArgumentNullException("category");
            }

            return CategoryNames.Cast<string>().Any(s => s == category);
        }

        /// <summary>
        /// Sits outside IToolboxService and lets other code drop a whole tab directly through the
        /// shell.
        /// </summary>
        internal void RemoveCategory(string category)
        {
            this._toolbox.RemoveTab(category);
        }
    }
}
