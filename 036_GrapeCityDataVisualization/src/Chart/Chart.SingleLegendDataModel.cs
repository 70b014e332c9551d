/*
 * Abstract base for a legend backed by exactly one legend definition. The constructor fixes the
 * definition, adopter and option, substituting a new `_LegendOption` when none is given. It also
 * marks the legend available, derives its kind from the legend type and seeds the label list with
 * the definition's label. Kind flags accumulate through `_applyKind`, and availability can be
 * toggled. `_refresh` and `queryInterface` do nothing by default, leaving behavior to subclasses.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;
namespace GrapeCity.DataVisualization.Chart
{
	public abstract class _SingleLegendDataModel : ISingleLegendDataModel, ILegendDataModel, IQueryInterface
	{
		private ILegendDefinition definition;

		private ILegendAdopter adopter;

		private ILegendOption option;

		private List<string> labels;

		private bool available;

		/// <summary>
		/// Bit flags: the constructor sets the initial kind, and later calls only add bits.
		/// </summary>
		private int legendKind;

		public ILegendDefinition _definition
		{
			get
			{
				return definition;
			}
			private set
			{
				definition = value;
			}
		}

		public ILegendAdopter _adopter
		{
			get
			{
				return adopter;
			}
			private set
			{
				adopter = value;
			}
		}

		public ILegendOption _option
		{
			get
			{
				return option;
			}
			private set
			{
				option = value;
			}
		}

		public List<string> _labels
		{
			get
			{
				return labels;
			}
			private set
			{
				labels = value;
			}
		}

		public _SingleLegendDataModel(ILegendDefinition legendDefinition, ILegendOption legendOption, ILegendAdopter adopter = null)
		{
			_definition = legendDefinition;
			_adopter = adopter;
			// A null option is replaced, so `_option` is never null after construction.
			_option = ((legendOption != null) ? legendOption : new _LegendOption());
			available = true;
			// `legendDefinition` is dereferenced here and below, so it must not be null.
			legendKind = (int)_LegendUtility._typeToKind(legendDefinition._legendType);
			_labels = new List<string>
			{
				legendDefinition._label
			};
		}

		public ILegendDefinition _getDefinition()
		{
			return _definition;
		}

		public string _visualType()
		{
			return _getDefinition()._legendVisualType;
		}

		public List<IPlotView> _findRelatedPlotViews(IPlotAreaView plotAreaView)
		{
			// Related plot views are those whose definition is the very same object as this
			// legend's plot definition, by reference.
			return plotAreaView._getPlotViews().filter((IPlotView plotView) => plotView._getDefinition() == _definition._plotDefinition);
		}

		public void _applyKind(int kind)
		{
			// OR adds bits and never clears them: kind 1 followed by `_applyKind(4)` gives 5.
			legendKind |= kind;
		}

		public int _kind()
		{
			return legendKind;
		}

		public bool _getAvailable()
		{
			return available;
		}

		public void _setAvailable(bool value)
		{
			available = value;
		}

		public virtual void _refresh(IPlotAreaView plotAreaView)
		{
		}

		public virtual IQueryInterface queryInterface(string name)
		{
			// By default no interface is reported for any name.
			return null;
		}
	}
}
