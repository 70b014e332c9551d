/*
 * Two designer-side helpers. RibbonForm turns the SpreadDesigner_Applying and
 * SpreadDesigner_Applied command names into its Applying and Applied events and ignores every
 * other command. MatComponentResourceManager applies localized resources to a control tree:
 * controls go to a recursive walk that builds resource keys from control names, and any other
 * object goes to the standard ComponentResourceManager lookup.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
internal sealed class RibbonForm : global::RibbonForm, IRibbonForm, FarPoint.Win.Spread.IApplyEvents
{
        public void OnExecuteCommand(object sender, ExecuteCommandEventArgs e)
        {
            string cmd = e.CommandName;
            switch (cmd)
            {
                // Events are raised synchronously inside the command call; with no subscribers
                // nothing happens.
                case "SpreadDesigner_Applying":
                    Applying?.Invoke(this, EventArgs.Empty);
                    break;
                case "SpreadDesigner_Applied":
                    Applied?.Invoke(this, EventArgs.Empty);
                    break;
            }
        }

        public void OnExecuteCommandCompleted(object sender, ExecuteCommandEventArgs e)
        {
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public event EventHandler Applying;

        [EditorBrowsable(EditorBrowsableState.Never)]
        public event EventHandler Applied;
    }

    internal sealed class MatComponentResourceManager : ComponentResourceManager
    {
        internal MatComponentResourceManager(Type componentType) : base(componentType)
        {
        }

        /// <summary>
        /// The Control-typed call binds to the internal overload rather than back to this override,
        /// which starts the recursive walk.
        /// </summary>
        public override void ApplyResources(object value, string objectName, CultureInfo culture)
        {
            var control = value as Control;
            if (control != null)
            {
                ApplyResources(control, objectName, culture);
            }
            else
            {
                base.ApplyResources(value, objectName, culture);
            }
        }

        /// <summary>
        /// Only Button, Label, CheckBox and RadioButton receive resources, keyed by prefix plus
        /// their name; other controls receive none and extend the prefix with their name and a dot
        /// when named. Example: prefix "dlg." with a panel p holding a button ok applies key
        /// dlg.p.ok. Calls go through base.ApplyResources so the override does not re-enter the
        /// walk.
        /// </summary>
        internal void ApplyResources(Control c, string prefix, CultureInfo culture)
        {
            if (c is Button || c is Label || c is CheckBox || c is RadioButton)
            {
                base.ApplyResources(c, prefix + c.Name, culture);
            }
            else
            {
                if (!string.IsNullOrEmpty(c.Name))
                {
                    prefix = prefix + c.Name + ".";
                }
                foreach (Control c2 in c.Controls)
                {
                    ApplyResources(c2, prefix, culture);
                }
            }
        }

        /// <summary>
        /// Keys here are the plain control name with no prefix chaining: forms, tab pages and group
        /// boxes get their own resources and are then descended, leaf controls get theirs, and
        /// other containers are only descended.
        /// </summary>
        internal void ApplyResourcesByName(Control c, CultureInfo culture)
        {
            if (c is Form || c is TabPage || c is GroupBox)
            {
                base.ApplyResources(c, c.Name, culture);
                foreach (Control c2 in c.Controls)
                {
                    ApplyResourcesByName(c2, culture);
                }
            }
            else if (c is Button || c is Label || c is CheckBox || c is RadioButton)
            {
                base.ApplyResources(c, c.Name, culture);
            }
            else
            {
                foreach (Control c2 in c.Controls)
                {
                    ApplyResourcesByName(c2, culture);
                }
            }
        }
    }

}
