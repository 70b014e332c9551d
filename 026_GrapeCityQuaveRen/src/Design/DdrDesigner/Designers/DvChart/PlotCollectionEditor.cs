/*
 * Edits a chart's plot collection in the standard collection dialog. It raises the static
 * AddedPlot and RemovedPlot events with the plot's name and its chart's name. Each EditValue call
 * resets the OK flag. CreateCollectionForm stores the form and hooks the OK button's MouseDown so
 * the flag is set before the click commits. DestroyInstance reports a removal only when the dialog
 * was not confirmed. When OK commits, SetItems reports the plots that are missing from the new
 * item array.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors;
using GrapeCity.QuaveRen.PageReportModel.DV;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
    internal sealed class PlotCollectionEditor : CollectionTypeEditor
    {
        public PlotCollectionEditor(System.Type type) : base(type)
        { }

        /// <summary>
        /// Set by a mouse press on OK and cleared at the start of every EditValue session.
        /// </summary>
        private bool _okClicked;

        /// <summary>
        /// The form of the current session. Its OK button sets the form's DialogResult before its
        /// click handler commits, so an OK pressed from the keyboard is told apart from Cancel too.
        /// </summary>
        private CollectionForm _form;

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            _okClicked = false;
            return base.EditValue(context, provider, value);
        }
        protected override CollectionForm CreateCollectionForm()
        {
            var form = base.CreateCollectionForm();
            _form = form;
            // Looks up the dialog's OK button by control name, searching nested controls.
            var okButton = form.Controls.Find("okButton", true).FirstOrDefault();
            okButton.MouseDown += OkButton_MouseDown;
            return form;
        }

        private void OkButton_MouseDown(object sender, MouseEventArgs e)
        {
            _okClicked = true;
        }

        /// <summary>
        /// Static events, so subscribers hear about plots from every editor instance. The arguments
        /// are the plot name and then the chart name.
        /// </summary>
        public static event Action<string, string> AddedPlot;
        public static event Action<string, string> RemovedPlot;
        
        protected override object CreateInstance(System.Type itemType)
        {
            var instance = base.CreateInstance(itemType);
            PlotDesigner plotDesigner = instance as PlotDesigner;
            AddedPlot?.Invoke(plotDesigner?.Component.Name, plotDesigner?.Parent.Name);
            return instance;
        }

        protected override void DestroyInstance(object instance)
        {
            // Removal is reported here only if OK was neither pressed by mouse nor set as the
            // form's DialogResult.
            if (!_okClicked && _form.DialogResult != DialogResult.OK)
            {
                PlotDesigner plotDesigner = instance as PlotDesigner;
                RemovedPlot?.Invoke(plotDesigner?.Component.Name, plotDesigner?.Parent.Name);
            }

            base.DestroyInstance(instance);
        }

        protected override object SetItems(object editValue, object[] value)
        {
            // Compares the old collection with the committed item array and reports each plot
            // designer that is absent from it before the base class applies the change.
            foreach (var removedDesigner in ((PlotCollection)editValue).Where(x => !value.Contains(x)))
            {
                RemovedPlot?.Invoke(removedDesigner?.Component.Name, removedDesigner?.Parent.Name);
            }
            return base.SetItems(editValue, value);
        }
    }
}
