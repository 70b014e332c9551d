/*
 * Builds the right-click "customize" menu for chart items, decides whether an item needs mouse hit
 * testing, and opens the designer or wizard dialog for an item. GetDefaultContextMenu returns a
 * one-entry menu whose click handler comes from a MenuItemHandler bound to the control and item,
 * and clicking it calls DisplayCustomizeForm. IsMouseHandlingRequired climbs the item's parent
 * chain to the root and checks that root's UI options and the control's design mode. Both dialog
 * methods show their form through the designer host's IUIService when a host exists, and otherwise
 * show it modally, owned by the control.
 */
namespace GrapeCity.QuaveRen.Chart
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;
    using GrapeCity.QuaveRen.Chart.Designer;
    using GrapeCity.QuaveRen.Chart.Globalization;
    using GrapeCity.QuaveRen.Chart.Wizard;

    /// <summary>
    /// The class providing mouse handling utility functions.
    /// </summary>
    internal sealed class MouseHandlingUtil
    {
        /// <summary>
        /// The private constructor blocks instances, so only the static members are used.
        /// </summary>
        private MouseHandlingUtil()
        {
        }

        public static ContextMenuStrip GetDefaultContextMenu(SharpGraph control, Item item)
        {
            // The menu is offered only when the ContextCustomize flag is set or the control is in
            // design mode; otherwise null is returned and no menu is shown.
            if ((control.UIOptions & UIOptions.ContextCustomize) == 0 && !control.IsDesignMode)
            {
                return null;
            }
            ContextMenuStrip result = new ContextMenuStrip();
            // The menu text uses a localized type name, looked up under a key such as
            // "Class.Name.Marker".
            string itemName = GetLocalizedTypeName(item.GetType().Name);
            MenuItemHandler handler = new MenuItemHandler(control, item);
            result.Items.Add(SR.GetString("ContextMenu_Customize", itemName), null, handler.GetHandler());
            return result;
        }

        public static bool IsMouseHandlingRequired(Item item)
        {
            IGraphItem guru = item;
            // The loop body is empty on purpose: the loop only moves guru up until its Parent is
            // null, leaving the topmost item.
            for (; guru.Parent != null; guru = guru.Parent)
            {
            }
            // An item whose root is not a SharpGraphPropertyHolder gets false, so it takes no
            // mouse handling.
            SharpGraphPropertyHolder rootItem = guru as SharpGraphPropertyHolder;

            return rootItem != null && (
                    (rootItem.UIOptions & UIOptions.ContextCustomize) != 0 ||
                    rootItem.control.IsDesignMode ||
                    (rootItem.UIOptions & UIOptions.ForceHitTesting) != 0
                );
        }

        private static string GetLocalizedTypeName(string typeName)
        {
            string localName = SR.GetString(String.Format("Class.Name.{0}", typeName));
            if (localName != null && localName.Length > 0)
            {
                return localName;
            }
            else
            {
                // With no localized name, PascalCase is split into words, so "LabelInfo" becomes
                // "Label Info"; at most one space is added per character, so twice the length is
                // always enough capacity.
                System.Text.StringBuilder str = new System.Text.StringBuilder(typeName.Length, typeName.Length * 2);

                foreach (char chr in typeName)
                {
                    // The check on str.Length keeps a leading capital from getting a space in
                    // front of it.
                    if (Char.IsUpper(chr) && str.Length > 0)
                    {
                        str.Append(' ');
                    }
                    str.Append(chr);
                }
                return str.ToString();
            }
        }
    }

    /// <summary>
    /// A supplementary class for arbitrary mouse event handling and default mouse handling.
    /// </summary>
    internal sealed class MenuItemHandler
    {
        private SharpGraph control;
        private Item item;

        public MenuItemHandler(SharpGraph control, Item item)
        {
            this.control = control;
            this.item = item;
        }

        /// <summary>
        /// The item can be replaced after construction so one handler can target another item.
        /// </summary>
        public Item Item
        {
            get { return item; }
            set { item = value; }
        }

        private MenuItemHandler()
        {
        }

        public EventHandler GetHandler()
        {
            return new EventHandler(DoIt);
        }

        /// <summary>
        /// Matches the EventHandler signature for the menu entry and ignores the sender and
        /// arguments.
        /// </summary>
        private void DoIt(Object source, EventArgs args)
        {
            DisplayCustomizeForm();
        }

        public void DisplayCustomizeForm(params object[] parameters)
        {
            try
            {
                using (ChartDesignerForm form = new ChartDesignerForm())
                {
                    // The host is null outside a designer, which selects the owned ShowDialog path
                    // below.
                    IDesignerHost host = control.GetDesignerHost();
                    form.Init(control, host, parameters);
                    // A null item leaves whichever item the form selects by default.
                    if (item != null)
                    {
                        form.ActiveItem = item;
                    }
                    if (host != null)
                    {
                        IUIService uiService = host.GetService(typeof(IUIService)) as IUIService;
                        if (uiService != null)
                        {
                            uiService.ShowDialog(form);
                        }
                    }
                    else
                    {
                        form.ShowDialog(control);
                    }
                    System.GC.Collect();
                }
            }
            catch(Exception err)
            {
                MessageBox.Show("Unhandled exception occured in Designer form:\n" + err.Message, "QuaveRen.Chart designer error");
            }            
        }

        public DialogResult DisplayWizardForm(params object[] parameters)
        {
            try
            {
                // The result is captured only on the path without a host; after showing through
                // the UI service it stays None.
                DialogResult result = DialogResult.None;
                using (WizardForm form = new WizardForm())
                {
                    IDesignerHost host = control.GetDesignerHost();
                    form.Init(control, host, parameters);
                    if (item != null)
                    {
                        form.ActiveItem = item;
                    }
                    if (host != null)
                    {
                        IUIService uiService = host.GetService(typeof(IUIService)) as IUIService;
                        if (uiService != null)
                        {
                            uiService.ShowDialog(form);
                        }
                    }
                    else
                    {
                        result = form.ShowDialog(control);
                    }
                }
                System.GC.Collect();
                return result;
            }
            catch (Exception err)
            {
                MessageBox.Show("Cannot load design-time assembly or wrong version: " + err.StackTrace, "QuaveRen.Chart designer error");
                // Abort is returned on failure so callers can tell it apart from a normal close.
                return DialogResult.Abort;
            }
        }
    }
}
