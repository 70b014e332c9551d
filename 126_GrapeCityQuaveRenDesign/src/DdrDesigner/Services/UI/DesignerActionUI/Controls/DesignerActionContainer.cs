/*
 * Provides a designer action panel that can stack child controls vertically and report the size
 * its content needs. The constructor fetches a message provider from the service provider and can
 * create a vertical StackLayoutManager, which is kept in a Container that Dispose(true) releases
 * before the base panel is disposed. ControlRendering is created on first use and cached.
 * GetDesiredSize follows the chain of last children through nested ILayoutContainer controls,
 * adding each Top offset to find the height.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
    internal class DesignerActionContainer : DesignerActionPanel, ILayoutContainer, ILayoutIndentable, ILayoutElement
    {
        protected readonly Container _componentsToDispose;
        private ControlRendering _controlRendering;
        private readonly IUserMessageProvider _userMessageProvider;
        private int _indentions;

        public DesignerActionContainer(IServiceProvider serviceProvider)
            : this(serviceProvider, true)
        {
        }

        public DesignerActionContainer(IServiceProvider serviceProvider, bool useStackLayoutManager)
            : base(serviceProvider)
        {
            // The `as` cast yields null when the service is missing, so UserMessageProvider may be
            // null.
            _userMessageProvider = serviceProvider.GetService(typeof(IUserMessageProvider)) as IUserMessageProvider;
            _componentsToDispose = new Container();
            if (useStackLayoutManager)
            {
                var slm = new StackLayoutManager(this, serviceProvider);
                slm.Direction = StackLayoutDirection.Vertical;
                // Keeping the layout manager in this container ties its disposal to the panel's
                // Dispose(true).
                ComponentsToDispose.Add(slm);
            }
            UpdateStyle();
        }

        private void UpdateStyle()
        {
            SetStyle(ControlStyles.Opaque, false);
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                _componentsToDispose?.Dispose();
            }

            base.Dispose(isDisposing);
        }

        protected Container ComponentsToDispose => _componentsToDispose;

        protected ControlRendering ControlRendering
        {
            get
            {
                if (ServiceProvider != null)
                {
                    // Returns null while there is no ServiceProvider; otherwise it builds one
                    // instance and reuses it on every later call.
                    return _controlRendering ?? (_controlRendering = new ControlRendering(ServiceProvider, null));
                }
                return null;
            }
        }

        protected IUserMessageProvider UserMessageProvider => _userMessageProvider;

        public static readonly string[] ValueExpression = { "ValueExpression" };

        /// <summary>
        /// Appends the resource string for each id in the given order, without clearing items
        /// already in the combo box.
        /// </summary>
        public static void PopulateComboFromResources(ComboBox cbx, string[] resourceIds)
        {
            foreach (var id in resourceIds)
            {
                cbx.Items.Add(GrapeCity.QuaveRen.Design.Resources.Ddr.Resources.ResourceManager.GetString(id));
            }
        }

        public virtual Control TopControl => Controls.Count == 0 ? null : Controls[0];

        public virtual Control BottomControl
        {
            get
            {
                int count = Controls.Count;
                return count == 0 ? null : Controls[count - 1];
            }
        }

        public int Indentions
        {
            get => _indentions;
            set => _indentions = value;
        }

        public virtual Size GetDesiredSize(Size availableSize)
        {
            // The width becomes availableSize.Width minus (ClientSize.Width minus Left), so 400
            // available, a client width of 380 and Left 0 give 20.
            var width = availableSize.Width - (ClientSize.Width - Left);
            availableSize.Width = width;
            var control = BottomControl;
            if (control == null)
            {
                // A panel with no children wants zero height but keeps the computed width.
                availableSize.Height = 0;
                return availableSize;
            }
            var height = control.Top;
            // Descends while the control is a container with a bottom child; for example Tops of
            // 50 and 20 give a height of 70 so far.
            while (control is ILayoutContainer container && container.BottomControl != null)
            {
                control = container.BottomControl;
                height += control.Top;
            }
            if (control is ILayoutElement layoutElement)
            {
                // When the last control can measure itself, its desired height is added to the
                // offsets: 70 plus 30 gives 100. Otherwise its current Height is used.
                var desiredSize = layoutElement.GetDesiredSize(availableSize);
                return new Size(availableSize.Width, height + desiredSize.Height);
            }
            return new Size(availableSize.Width, height + control.Height);
        }
    }
}
