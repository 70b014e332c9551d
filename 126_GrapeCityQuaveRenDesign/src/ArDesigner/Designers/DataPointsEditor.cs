/*
 * A collection editor for data points that opens the standard collection dialog only when there is
 * a collection to edit.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Chart;
using GrapeCity.QuaveRen.Design.ArDesigner.Designers;
using System.Drawing.Design;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Designers
{
    internal sealed class DataPointsEditor : CollectionEditor
    {
        public DataPointsEditor(Type type)
			: base(type) { }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
			// A null value returns null at once without opening the editor.
			return value == null ? null : base.EditValue(context, provider, value);
		}
    }
}
