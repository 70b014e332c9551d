/*
 * An editor for a slice action's Slicers collection, shown as a grid with Name, Type and Value
 * columns that fills the whole client area.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Common.SmartPanel.Base;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Common.SmartPanel
{
    internal class SliceActionEditor : Win.Internal.fm
    {
        private readonly DataGridCollectionEditor<Slicer, DesignSlicer> _sliceActionsEditor;
        public SliceActionEditor(IServiceProvider serviceProvider, DesignSliceAction sliceAction)
            : base(serviceProvider)
        {
            // The grid edits the slice action's own Slicers collection, so the toolbar and the
            // binding-list adapter both act on it.
            _sliceActionsEditor = new DataGridCollectionEditor<Slicer, DesignSlicer>(serviceProvider, sliceAction.Slicers, CommonSmartPanel.SliceActionEditor_SlicersTitle);
            // Each name must be a property of Slicer, or AddColumn throws while this editor is
            // being constructed.
            _sliceActionsEditor.AddColumn("Name", CommonSmartPanel.SliceActionEditor_SlicerName);
            _sliceActionsEditor.AddColumn("Type", CommonSmartPanel.SliceActionEditor_SlicerType);
            _sliceActionsEditor.AddColumn("Value", CommonSmartPanel.SliceActionEditor_SlicerValue);
            
            base.Controls.Add(_sliceActionsEditor);
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            // The layout is recalculated on each layout pass, so the grid editor follows every
            // resize of this control.
            _sliceActionsEditor.SetBounds(0, 0, ClientRectangle.Width, ClientRectangle.Height);
        }
    }
}
