/*
 * Builds the designer's drop-down of data sources for this property by merging the components that
 * ReferenceConverter finds for IListSource (the base type) and for IList. Entries are dropped when
 * they are null, marked not list-bindable, or the BindingSource being edited. A DataTable is also
 * dropped when its DataSet is already offered. A null entry is added at the end so the source can
 * be cleared, and the list is exclusive.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using System.Data;

namespace C1.Win.Input
{
	internal class DataSourceConverter : ReferenceConverter
	{
		public DataSourceConverter() : base(typeof(IListSource))
		{
			// The base converter lists IListSource components, and this second converter lists
			// IList components, so the two loops below cover both kinds.
			_listConverter = new ReferenceConverter(typeof(IList));
		}

		private ReferenceConverter _listConverter;

		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			ArrayList listSourceResult = new ArrayList(base.GetStandardValues(context));

			TypeConverter.StandardValuesCollection listOptions = _listConverter.GetStandardValues(context);

			ArrayList result = new ArrayList();

			BindingSource bsInstance = context.Instance as BindingSource;
			foreach (object option in listSourceResult)
			{
				if (option != null)
				{
					ListBindableAttribute bindable = (ListBindableAttribute)TypeDescriptor.GetAttributes(option)[typeof(ListBindableAttribute)];
					if (bindable == null || bindable.ListBindable)
					{
						// prevent rebinding self...
						if (bsInstance == null || bsInstance != option)
						{
							// prevent datatable in dataset
							DataTable tbl = option as DataTable;
							// For example, if DataSet1 and its Table1 are both found, only
							// DataSet1 is kept.
							if (tbl == null || !listSourceResult.Contains(tbl.DataSet))
							{
								result.Add(option);
							}
						}
					}
				}
			}

			// IList entries get the bindable and self checks but not the DataSet check.
			foreach (object option in listOptions)
			{
				if ( option != null )
				{
					ListBindableAttribute bindable = (ListBindableAttribute)TypeDescriptor.GetAttributes( option )[typeof( ListBindableAttribute )];
					if ( bindable == null || bindable.ListBindable )
					{
						// prevent rebinding self...
						if ( bsInstance == null || bsInstance != option )
						{
							result.Add( option );
						}
					}
				}
			}

			// Allow for "none" when opening the selection editor.
			result.Add(null);

			return new TypeConverter.StandardValuesCollection(result);
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			// Exclusive, so the property grid accepts only the listed entries, including null.
			return true;
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// A Type value is shown as its full type name, and all other cases go to
			// ReferenceConverter.
			if ((destinationType == typeof(string)) && (value is Type))
			{
				return value.ToString();
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

	}
}
