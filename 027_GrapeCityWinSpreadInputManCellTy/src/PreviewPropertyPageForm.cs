/*
 * Extends the component editor form with a preview group above its page panel that shows the
 * edited control itself. The constructor takes the component as the preview control when it is a
 * Control, copies its Enabled state, and hands it to each PropertyPageBase in the page panel so
 * those pages edit it directly. Only when the panel, tree view and preview control all exist does
 * LayoutForm insert the group and push the panel, buttons and form height down. The control is
 * moved into the preview panel, kept centered as its size changes, and, when it is the edited
 * component, returned to its former parent when the form closes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing;
using System.Reflection;
using System.ComponentModel.Design;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    internal class PreviewPropertyPageForm : ComponentEditorForm
    {

        #region fields
        private Control _previewControl;
        private ListChangedProperty _changedProperty;
        private Panel _previewPanel = new Panel();
        private GroupBox _previewGroup = new GroupBox();
        #endregion

        /// <summary>
        /// Creates the PropertyPage
        /// </summary>
        public PreviewPropertyPageForm(object component, Type[] pageTypes)
            : base(component, pageTypes)
        {
            // Looked up first so the check below can skip LayoutForm when the base form has no
            // panel or tree view.
            Control panel = GetControl(typeof(Panel));
            Control tree = GetControl(typeof(TreeView));

            //initialize and init controls enable property
            InitialzePreviewControl(component);
            // Order matters: the preview control must be assigned before its Enabled state is
            // copied and before SychPreviewControl passes it to the pages.
            SetPreiviewControlEnable(component);
            SychPreviewControl();
            //TreeView and Panel is not loaded
            if (panel == null || tree == null || _previewControl == null)
            {
                return;
            }

            LayoutForm(component);
        }

        protected virtual void LayoutForm(object component)
        {
            Control panel = GetControl(typeof(Panel));
            Control tree = GetControl(typeof(TreeView));

            // The panel takes the preview control's font and cursor only while the control is
            // added and sized; these saved values are put back at the end of the method.
            Font oldPanelFont = _previewPanel.Font;
            Cursor oldPanelCursor = _previewPanel.Cursor;

            //_previewGroup layout
            _previewGroup.Text = SR.GetString("PreviewPropertyPageForm.PreviewGroupBoxText");
            // The group takes the page panel's position and width, with a height chosen per
            // component type by GetGroupBoxHeight.
            _previewGroup.Bounds = panel.Bounds;
            _previewGroup.Height = GetGroupBoxHeight(component);

            Controls.Add(_previewGroup);
            _previewGroup.Controls.Add(_previewPanel);

            //_previewPanel layout
            _previewPanel.Dock = DockStyle.Fill;
            _previewPanel.AutoScroll = true;
            _previewPanel.Font = _previewControl.Font;
            _previewPanel.Cursor = _previewControl.Cursor;
            Control oldParent = _previewControl.Parent;
            Rectangle oldBounds = _previewControl.Bounds;
            // Parent, bounds and child index are captured before the next line, because adding the
            // control to the preview panel removes it from its old parent.
            int oldIndex = oldParent != null ? oldParent.Controls.GetChildIndex(_previewControl) : -1;
            _previewPanel.Controls.Add(_previewControl);

            //_previewControl layout
            _previewControl.Size = new Size(GetPreviewControlSize(component).Width, GetPreviewControlSize(component).Height);

            LayoutPreviewControl();
            // Kept in a variable so the same delegate can be unsubscribed when the form closes.
            EventHandler sizeChangedHandler = (sender, e) => LayoutPreviewControl();
            _previewControl.SizeChanged += sizeChangedHandler;
            if (ReferenceEquals(_previewControl, component))
            {
                // The edited control is only borrowed for the preview and goes back to its own
                // parent, bounds and position when the form closes.
                FormClosed += (sender, e) =>
                {
                    Control preview = _previewControl;
                    preview.SizeChanged -= sizeChangedHandler;
                    _previewPanel.Controls.Remove(preview);
                    // Bounds are restored before the control is re-added, and SetChildIndex puts
                    // it back at its former position among its siblings.
                    preview.Bounds = oldBounds;
                    if (oldParent != null)
                    {
                        oldParent.Controls.Add(preview);
                        oldParent.Controls.SetChildIndex(preview, oldIndex);
                    }
                };
            }


            // Everything below the group moves down by its height plus 6; for example a 60-pixel
            // group moves the panel and buttons by 66 and grows the tree view and form by 66.
            int groupOffset = _previewGroup.Height + 6;

            //arrange panel and buttons
            panel.Top += groupOffset;
            foreach (Control ctrl in Controls)
            {
                if (ctrl is Button)
                {
                    ctrl.Top += groupOffset;
                }
            }

            //arrange treeview
            tree.Height += groupOffset;
            Height += groupOffset;

            _previewPanel.Font = oldPanelFont;
            _previewPanel.Cursor = oldPanelCursor;
        }
        /// <summary>
        /// Returns 10 with no component, 150 for GcRichTextBox and GcListBox, and 60 otherwise; the
        /// type test is exact, so subclasses of those two get 60.
        /// </summary>
        protected virtual int GetGroupBoxHeight(object editComponent)
        {
            if (null == editComponent)
            {
                return 10;
            }

            if (editComponent.GetType().Equals(typeof(GcRichTextBox)) || editComponent.GetType().Equals(typeof(GcListBox)))
            {
                return 150;
            }

            return 60;
        }

        protected virtual Size GetPreviewControlSize(object editComponent)
        {
            var control = editComponent as System.Windows.Forms.Control;
            if (null == control)
            {
                // Fallback size when the component is not a Control.
                return new Size(20, 30);
            }

            return new Size(control.Width, control.Height);
        }

        /// <summary>
        /// Centers the preview control in the panel, pinning it to the top or left edge when it is
        /// at least as large as the panel so scrolling can reach all of it.
        /// </summary>
        protected virtual void LayoutPreviewControl()
        {
            //reset top to middle
            if (_previewControl.Height >= _previewPanel.Height)
            {
                _previewControl.Top = 0;
            }
            else
            {
                // The center is taken within the group and shifted up by half the group's extra
                // height over the panel; for group 60, panel 41 and control 20 this gives
                // (60-20)/2 - (60-41)/2 = 20 - 9 = 11.
                _previewControl.Top = (_previewGroup.Height - _previewControl.Height)/2 - (_previewGroup.Height - _previewPanel.Height)/2;
            }

            //reset left to middle
            if (_previewControl.Width >= _previewPanel.Width)
            {
                _previewControl.Left = 0;
            }
            else
            {
                // Horizontally only the group width is used; for group 400 and control 100 the
                // left edge is 150.
                _previewControl.Left = (_previewGroup.Width - _previewControl.Width) / 2;
            }
        }

        internal virtual void InitialzePreviewControl(object component)
        {
            var instance = component as Control;
            if (instance != null)
            {
                PreviewControl = instance;
            }
        }

        /// <summary>
        /// When sited, Enabled is read from the designer's non-public ControlDesigner.Enabled
        /// property by reflection; if the host, designer or property is missing, the preview's
        /// Enabled is left unchanged.
        /// </summary>
        internal virtual void SetPreiviewControlEnable(object component)
        {
            if (PreviewControl != null)
            {
                var cellTypeControl = component as Control;
                if (cellTypeControl.Site != null)
                {
                    IDesignerHost host = cellTypeControl.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
                    if (host != null)
                    {
                        ControlDesigner cellTypeControlDesigner = host.GetDesigner(cellTypeControl) as ControlDesigner;
                        if (cellTypeControlDesigner != null)
                        {
                            PropertyInfo info = typeof(ControlDesigner).GetProperty("Enabled",
                                        BindingFlags.NonPublic | BindingFlags.Instance);
                            if (info != null)
                            {
                                PreviewControl.Enabled = (bool)info.GetValue(cellTypeControlDesigner, null);
                            }
                        }
                    }
                }
                else
                {
                    PreviewControl.Enabled = (component as Control).Enabled;
                }
            }
        }

        internal virtual void SychPreviewControl()
        {
            Control panel = GetControl(typeof(Panel));

            if (panel != null)
            {
                // Each page gets the same preview control and is told to load from it through
                // SetPreviewComponent.
                foreach (Control ctrl in panel.Controls)
                {
                    var option = ctrl as PropertyPageBase;
                    if (option != null)
                    {

                        option.PreviewComponent = PreviewControl;
                        option.SetPreviewComponent();
                    }
                }
            }
        }

        internal void FoucsPageSelector()
        {
            Control tree = GetControl(typeof(TreeView));
            if (tree != null)
            {
                tree.Focus();
            }
        }

        /// <summary>
        /// Returns the first direct child assignable to the type, so derived controls match too;
        /// nested controls are not searched.
        /// </summary>
        protected Control GetControl(Type controlType)
        {
            foreach (Control control in Controls)
            {
                if (controlType.IsAssignableFrom(control.GetType()))
                {
                    return control;
                }
            }
            return null;
        }

        #region properties

        internal Control PreviewControl
        {
            get { return _previewControl; }
            set { _previewControl = value; }
        }

        /// <summary>
        /// Created on first access.
        /// </summary>
        internal ListChangedProperty ChangedProperty
        {
            get
            {
                if (_changedProperty == null)
                {
                    _changedProperty = new ListChangedProperty();
                }
                return _changedProperty;
            }
        }

        /// <summary>
        /// Add ignores a name already in the list, so each property name is recorded once.
        /// </summary>
        internal class ListChangedProperty : List<String>
        {
            public new void Add(String item)
            {
                if (!Contains(item))
                {
                    base.Add(item);
                }
            }
        }

        #endregion
    }
}
