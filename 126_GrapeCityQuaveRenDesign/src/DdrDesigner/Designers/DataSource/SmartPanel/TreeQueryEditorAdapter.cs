/*
 * Adapts a tree query editor control to a boolean value that switches its multi-dataset mode, and
 * disposes that control when the adapter is disposed.
 */
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using GrapeCity.QuaveRen.Viewer.Win.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
    internal class TreeQueryEditorAdapter : ControlAdapter<bool>
    {
        private readonly TreeQueryEditorControl _treeQueryEditorControl;

        internal TreeQueryEditorAdapter(TreeQueryEditorControl treeQueryEditorControl)
        {
            this._treeQueryEditorControl = treeQueryEditorControl;
        }

        public override void Dispose()
        {
            this._treeQueryEditorControl.Dispose();
        }

        protected override void SetValueImpl(bool value)
        {
            // Returns early when the control already holds the requested value, so an unchanged
            // value is not written back to it.
            if (this._treeQueryEditorControl.MultiDatasetsEnabled.Equals(value))
                return;

            this._treeQueryEditorControl.MultiDatasetsEnabled = value;
        }
    }
}
