/*
 * Property editor that shows a single drop-down list: named actions from GetActions come first,
 * followed by the property converter's standard values as text. When the drop-down closes, the
 * selected index decides the result. An index in the action range runs that action's EditValue, a
 * later index converts the chosen text back through the converter, and no selection leaves the
 * value unchanged. Subclasses supply the actions and can mark a value as default so that
 * reselecting it keeps it untouched.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Design.ArDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Viewer.Win.Theming;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors.ActionTypeEditor
{
    public abstract class ActionDropDownTypeEditor : UITypeEditor
    {
        /// <summary>
        /// Set on each EditValue call so that the list box click handler can close the drop-down.
        /// </summary>
        IWindowsFormsEditorService _winFormsEditorService;
        /// <summary>
        /// Caps the visible height at ten rows; longer lists scroll.
        /// </summary>
        private const int MaxDisplayListBoxItems = 10;

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Without a context, a provider or a converter there is nothing to list, so the base
            // editor handles the call.
            if (context == null || provider == null || context.PropertyDescriptor.Converter == null)
            {
                return base.EditValue(context, provider, value);
            }

            _winFormsEditorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            if (_winFormsEditorService == null)
            {
                return base.EditValue(context, provider, value);
            }

            var converter = context.PropertyDescriptor.Converter;
            var actions = GetActions(context, provider).ToArray();

            // Starts empty, so an unsupported converter or a null from GetStandardValues leaves
            // only the actions.
            var standardValueCollection = new TypeConverter.StandardValuesCollection(new object[0]);
            if (converter.GetStandardValuesSupported(context))
            {
                standardValueCollection = converter.GetStandardValues(context) ?? standardValueCollection;
            }

            // Index layout: actions take 0 to actions.Length-1 and standard values follow. For
            // example, 2 actions and 3 values put the actions at 0–1 and the values at 2–4, which
            // is what the checks after the drop-down rely on.
            var list = actions.Select(x => x.Name).Concat(standardValueCollection.Cast<object>().Select(x => converter.ConvertToString(context, x))).Cast<object>().ToArray();

            var count = Math.Min(MaxDisplayListBoxItems, list.Length);
            // A theme manager is used only inside the system property grid view when a package
            // service is available; otherwise it is null.
            var themeManager = UiTypeEditorHelper.IsSystemPropertyGridView(_winFormsEditorService) ? provider.GetService(typeof(IPackageService)) is IPackageService ps ? ps.ThemeManager : null : null;
            var listBox = new ListBoxEx(provider, themeManager) {BorderStyle = System.Windows.Forms.BorderStyle.None, DrawMode = System.Windows.Forms.DrawMode.Normal};
            // For example, 4 items give a height of 4 rows, while 15 items are capped at 10 rows.
            listBox.Height = count * listBox.ItemHeight;
            listBox.Items.AddRange(list);
            // A click only closes the drop-down once an item is actually selected.
            listBox.Click += (sender, args) =>
            {
                if (((ListBoxEx)sender).SelectedIndex >= 0)
                {
                    _winFormsEditorService.CloseDropDown();
                }
            };

            var previousSelectedIndex = -1;
            if (value != null)
            {
                // Preselects the entry whose text matches the current value and records its index,
                // so an unchanged reselection can be detected later.
                listBox.SelectedItem = converter.ConvertToString(context, value);
                previousSelectedIndex = listBox.SelectedIndex;
            }

            // Blocks until the drop-down closes.
            _winFormsEditorService.DropDownControl(listBox);

            var selectedIndex = listBox.SelectedIndex;
            if (selectedIndex >= 0 && selectedIndex < actions.Length)
            {
                // The action's own editor supplies the result, which may be the unchanged value.
                return actions[selectedIndex].EditValue(context, provider, value);
            }

            if (selectedIndex < 0 || selectedIndex >= listBox.Items.Count)
            {
                // No selection leaves the value as it was.
                return value;
            }

            // Picking the same entry again keeps a value the subclass reports as default, rather
            // than replacing it with the converted text.
            if (previousSelectedIndex == selectedIndex && IsDefaultValue(value))
            {
                return value;
            }

            return converter.ConvertFromString(context, (string)list[selectedIndex]);
        }

        /// <summary>
        /// By default no value is treated as default, so reselection always converts the text back.
        /// </summary>
        protected virtual bool IsDefaultValue(object value)
        {
            return false;
        }

        protected abstract IEnumerable<TypeEditorAction> GetActions(ITypeDescriptorContext context, IServiceProvider provider);

        /// <summary>
        /// Action whose EditValue simply forwards to a delegate given at construction.
        /// </summary>
        protected sealed class SimpleTypeEditorAction : TypeEditorAction
        {
            private readonly Func<ITypeDescriptorContext, IServiceProvider, object, object> _editValueFunc;

            public SimpleTypeEditorAction(string name, Func<ITypeDescriptorContext, IServiceProvider, object, object> editValueFunc)
                : base(name)
            {
                _editValueFunc = editValueFunc;
            }

            public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
            {
                return _editValueFunc.Invoke(context, provider, value);
            }
        }
    }
}
