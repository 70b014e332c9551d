/*
 * A DataGridView column whose text cells read and write the bound object's property directly
 * through TypeDescriptor, using the column's DataPropertyName. These cells take over only when the
 * grid's DataSource is an IBindingList and the row index is inside it; otherwise they fall back to
 * the base cell's own storage. Only ObservableShadowProperty descriptors are read or written this
 * way.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Common.SmartPanel.Base
{
    internal class DataGridViewTextBoxColumnEx : DataGridViewColumn
    {
        public DataGridViewTextBoxColumnEx()
            : base(new Cell())
        { }

        public override DataGridViewCell CellTemplate
        {
            get { return base.CellTemplate; }
            set
            {
                if (value != null && value.GetType().IsAssignableFrom(typeof(Cell)) == false)
                    throw new InvalidCastException("Must be a ComboboxCell");
                base.CellTemplate = value;
            }
        }

        /// <summary>
        /// Looks up the bound row object on every get and set instead of caching it, so the cell
        /// follows row changes in the list.
        /// </summary>
        private class Cell : DataGridViewTextBoxCell
        {
            protected override bool SetValue(int rowIndex, object value)
            {
                var dataSource = DataGridView?.DataSource as IBindingList;
                // A row index equal to Count, such as the grid's new-row placeholder, fails this
                // check and goes to the base implementation.
                if (dataSource != null && rowIndex < dataSource.Count && rowIndex >= 0)
                {
                    var bindTargetObject = dataSource[rowIndex];

                    // First throws if the row object has no property with the column's
                    // DataPropertyName.
                    var prop =
                        TypeDescriptor.GetProperties(bindTargetObject)
                            .OfType<PropertyDescriptor>()
                            .First(x => x.Name == OwningColumn.DataPropertyName);

                    if (prop is ObservableShadowProperty)
                        prop.SetValue(bindTargetObject, value);
                    // True is returned for any in-range row, including rows whose property is not
                    // an ObservableShadowProperty and so is not written.
                    return true;
                }

                return base.SetValue(rowIndex, value);
            }

            protected override object GetValue(int rowIndex)
            {
                var dataSource = DataGridView?.DataSource as IBindingList;
                if (dataSource != null && rowIndex < dataSource.Count && rowIndex >= 0)
                {
                    var bindTargetObject = dataSource[rowIndex];
                    var prop =
                        TypeDescriptor.GetProperties(bindTargetObject)
                            .OfType<PropertyDescriptor>()
                            .First(x => x.Name == OwningColumn.DataPropertyName);
                    if (prop is ObservableShadowProperty)
                    {
                        // A converter that cannot produce a string sends control on to
                        // base.GetValue. Without a converter, ToString is used and a null value
                        // stays null.
                        if (prop.Converter != null)
                        {
                            if (prop.Converter.CanConvertTo(typeof(string)))
                                return prop.Converter.ConvertTo(prop.GetValue(bindTargetObject), typeof(string));
                        }
                        else
                        {
                            var val = prop.GetValue(bindTargetObject);
                            return val?.ToString();
                        }
                    }
                }
                return base.GetValue(rowIndex);
            }
        }
    }
}
