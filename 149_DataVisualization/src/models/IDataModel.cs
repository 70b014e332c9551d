/*
 * A model that exposes the data items behind it as a list.
 */
using System.Collections.Generic;

namespace DataVisualization.models
{
	public interface IDataModel : IModel
	{
		List<object> items { get; }
	}
}
