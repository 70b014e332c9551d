/*
 * Wraps one CSV column definition for editing, writing each property straight through to the
 * wrapped column and raising a change notification only when the new value differs.
 */
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.BI.Data.DataProviders.Csv;

namespace GrapeCity.QuaveRen.Design.Controls.CsvDataSourceEditor.ViewModels
{
	internal class CsvColumnViewModel : ViewModelBase
	{
		[Browsable(false)]
		public CsvConnectionString.Column Column { get; private set; }

		public CsvColumnViewModel(CsvConnectionString.Column column)
		{
			Column = column;
		}

		public string Name
		{
			get { return Column.Name; }
			set
			{
				if (Column.Name == value)
					return;
				Column.Name = value;
				OnPropertyChanged("Name");
			}
		}

		public int? Width
		{
			get { return Column.Width; }
			set
			{
				if (Column.Width == value)
					return;
				// A null width is written to the column as 0 through GetValueOrDefault.
				Column.Width = value.GetValueOrDefault();
				OnPropertyChanged("Width");
			}
		}

		public CsvConnectionString.ColumnType Type
		{
			get { return Column.Type; }
			set
			{
				if (Column.Type == value)
					return;
				Column.Type = value;
				OnPropertyChanged("Type");
			}
		}
	}
}
