/*
 * Holds one entry of the list that _BuildInObjectCollection builds: the object, its position in
 * the combined list, its priority, the position of the config option that matched it and that
 * option. The sort compares these values.
 */
namespace GrapeCity.DataVisualization.Chart
{
	public class _BuildInObjectInfo<T>
	{
		T _item;
		double _index;
		double _priority;
		double _optionIndex;
		Options.IConfigPluginOption _option;

		/// <summary>
		/// The specified argument becomes optionIndex; callers pass the matched option's position
		/// or Specified.Value.
		/// </summary>
		public _BuildInObjectInfo(T item, double index, double priority, double specified, Options.IConfigPluginOption option)
		{ 
			this.item = item;
			this.index = index;
			this.priority = priority;
			this.optionIndex = specified;
			this.option = option;
		}
		public T item
		{
			get
			{
				return _item;
			}
			set
			{
				_item = value;
			}
		}
		public double index
		{
			get
			{
				return _index;
			}
			set
			{
				_index = value;
			}
		}
		public double priority
		{
			get
			{
				return _priority;
			}
			set
			{
				_priority = value;
			}
		}
		public double optionIndex
		{
			get
			{
				return _optionIndex;
			}
			set
			{
				_optionIndex = value;
			}
		}

		public Options.IConfigPluginOption option
		{
			get
			{
				return _option;
			}
			set
			{
				_option = value;
			}
		}
	}
}
