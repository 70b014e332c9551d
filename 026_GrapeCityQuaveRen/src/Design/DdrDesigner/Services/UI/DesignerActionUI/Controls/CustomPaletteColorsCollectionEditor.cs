/*
 * Designer action container that edits a report item's custom palette colours. It places a
 * CustomColorsGrid below a CollectionToolbar docked at the top. Every list change in the grid
 * rewrites the given CustomPaletteColorsCollection from the grid's non-null colours. When the grid
 * later validates after any change, the owner is reported to IComponentChangeService.
 */
using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
    internal sealed class CustomPaletteColorsCollectionEditor : DesignerActionContainer
    {
        private readonly ReportItem _owner;

        private CustomColorsGrid _colorsGrid;
        private CollectionToolbar _collectionToolbar;
        bool _isChanged;
        private readonly CustomPaletteColorsCollection _colorsCollection; 
        public CustomPaletteColorsCollectionEditor(IServiceProvider serviceProvider, CustomPaletteColorsCollection colors, ReportItem owner)
            : base(serviceProvider)
        {
            _colorsCollection = colors;
            _owner = owner;
            this.InitializeComponent();
            _colorsGrid.SetColors(colors);
        }

        public void InitializeComponent()
        {
            ComponentProperty.Create(_owner, "ChartCustomPaletteColors");
            _colorsGrid = new CustomColorsGrid(ServiceProvider);
            _collectionToolbar = new CollectionToolbar(_colorsGrid, ServiceProvider);
            using(new Design.Controls.SuspendLayoutTransaction(this))
            {
                Controls.Clear();
                _collectionToolbar.Dock = DockStyle.Top;
                _colorsGrid.Validated += OnColorsGridValidated;
                _colorsGrid.ListChanged += OnColorsChanged;
                _colorsGrid.Dock = DockStyle.Fill;
                Controls.Add(_collectionToolbar);
                Controls.Add(_colorsGrid);
                _colorsGrid.BringToFront();
            }
        }

        /// <summary>
        /// The collection is cleared and refilled in grid order, so moves and deletes in the grid
        /// are mirrored in the model.
        /// </summary>
        void OnColorsChanged(object sender, EventArgs e)
        {
            _isChanged = true;
            _colorsCollection.Clear();
            foreach (var color in _colorsGrid.Colors)
            {
                _colorsCollection.Add(color);
            }
        }

        void OnColorsGridValidated(object sender, EventArgs e)
        {
            if (_isChanged)
            {
                RaiseComponentChanged();
            }
        }


        /// <summary>
        /// Does nothing when the owner has no site or the site offers no change service. Null
        /// member and values mark a general change to the owner.
        /// </summary>
        private void RaiseComponentChanged()
        {
            if (_owner != null && _owner.Site != null)
            {
                IComponentChangeService service = _owner.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
                if (service == null) return;
                service.OnComponentChanged(_owner, null, null, null);
            }
        }
    }
}
