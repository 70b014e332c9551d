/*
 * Design-time wrapper for one body column that exposes its Width as a hidden property descriptor.
 * SetWidth writes through that descriptor, and the designer opts out of component-changed
 * handling.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
    internal sealed class TxBodyColumnDesigner : ItemDesignerBase, IItemDesigner<TablixColumn>
    {
        public TxBodyColumnDesigner(TablixColumn tablixBodyColumn)
            : base()
        {
            if (tablixBodyColumn == null)
            {
                throw new ArgumentException("tablixBodyColumn");
            }
            Component = tablixBodyColumn;
            // The descriptor is kept so that later width changes go through it instead of
            // assigning Width on the model directly.
            WidthProperty = AddProperty(tablixBodyColumn, x => x.Width, BrowsableAttribute.No);
        }

        [Browsable(false)]
        public TablixColumn Component { get; private set; }

        public PropertyDescriptor WidthProperty { get; private set; }

        /// <summary>
        /// The value goes through WidthProperty.SetValue on the wrapped column, so this relies on
        /// the constructor having created the descriptor.
        /// </summary>
        public void SetWidth(Length width)
        {
           WidthProperty.SetValue(Component, width);
        }

        public override bool SkipComponentChanged { get { return true; } }
    }
}
