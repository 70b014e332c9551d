/*
 * Wraps the chart's `ChartValueAxes` in a bindable list of `DesignAxis` items that mirrors every
 * add and remove back into the chart inside a `ComponentUpdate` scope. Item changes call the
 * owner's callback and reset the bindings. `AddNew` gets its items from `OnAddingNew`, which names
 * each new axis.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
	using PageReportModel;

	internal sealed class DesignAxisCollection : BindingList<DesignAxis>
	{
		private readonly PageReportModel.Chart _chart;
		private readonly PropertyDescriptor _descriptor;
		private readonly List<ValueCategoryAxis> _realCollection;
		private readonly Action _onItemChanged;

		public DesignAxisCollection(PageReportModel.Chart chart, PropertyDescriptor descriptor, Action onItemChanged)
		{
			_chart = chart;
			_realCollection = chart.ChartValueAxes;
			_descriptor = descriptor;
			foreach (var valueAxis in _realCollection)
				this.Add(new DesignAxis(valueAxis.Axis, _chart));
			// The handler is attached after the initial fill, so loading the existing axes does
			// not insert them into the chart a second time.
			ListChanged += OnListChanged;
			_onItemChanged = onItemChanged ?? (() => { });
		}

		private void OnListChanged(object sender, ListChangedEventArgs e)
		{
			switch (e.ListChangedType)
			{
				case ListChangedType.ItemAdded:
					using (new ComponentUpdate(_chart, _descriptor))
						_realCollection.Insert(e.NewIndex, new ValueCategoryAxis {Axis = (Axis)this[e.NewIndex] });
					break;

				case ListChangedType.ItemDeleted:
					using (new ComponentUpdate(_chart, _descriptor))
						_realCollection.RemoveAt(e.NewIndex);
					break;

				case ListChangedType.ItemChanged:
					_onItemChanged();
					// The reset this raises is not handled by the switch, so the chart's list is
					// left unchanged.
					ResetBindings();
					break;
			}
		}

		protected override void OnAddingNew(AddingNewEventArgs e)
		{
			string name = GetName();
			Axis axis;
			// Every axis after the first gets a 0.5in offset.
			if (this.Count != 0)
			{
				axis = new Axis();
				axis.Name = name;
				axis.Title = new ChartAxisTitle();
				axis.Title.Caption = "Axis " + name;
				axis.Offset = new Length("0.5in");
				axis.Visible = true;
			}
			else
			{
				axis = new Axis();
				axis.Name = name;
				axis.Title = new ChartAxisTitle();
				axis.Title.Caption = "Axis " + name;
				axis.Visible = true;
			}
			var axis1 = new DesignAxis(axis, _chart);
			e.NewObject = axis1;
		}

		private string GetName()
		{
			int index = 1;
			// Picks the lowest free Y number: with Y1 and Y3 taken this returns Y2.
			while (this.Any(da => da.Name == "Y" + index.ToString()))
			{
				++index;
			}

			return "Y" + index.ToString();
		}
	}
}
