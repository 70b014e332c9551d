namespace GrapeCity.Documents.Excel.ViewModel
{
    internal static class ControlStyleHelper
    {
        public static void CopyControlProperties(FormFieldModel model,GrapeCity.Documents.Excel.Forms.IControl control)
        {
            model.au=control.Name;
            // Enabled and Visible are stored inverted, as disabled and hidden flags.
            model.aq=!control.Enabled;
            model.@as=control.PrintObject;
            model.ar=control.Locked;
            model.at=!control.Visible;
        }
        /// <summary>
        /// Fixed defaults: white, black, size 11, black and width 1.
        /// </summary>
        public static void ApplyDefaultStyle(FormFieldModel model)
        {
            model.t=System.Drawing.Color.White;
            model.ao=System.Drawing.Color.Black;
            model.an=11;
            model.ax=System.Drawing.Color.Black;
            model.aw=1;
        }
    }
}
