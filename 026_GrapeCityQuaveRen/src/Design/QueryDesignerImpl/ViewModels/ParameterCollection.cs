/*
 * Lists a query's parameters as view models carrying name, type and an editable value. The list is
 * rebuilt from the query analyzer when the collection is constructed and on each Update.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Data;
using GrapeCity.QuaveRen.Extensibility.Data.SchemaModel;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Tools;
using Type = System.Type;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.ViewModels
{
	internal sealed class ParameterViewModel
	{
		public ParameterViewModel(QueryParameterInfo p)
		{
			if (p == null)
				throw new ArgumentNullException("p");

			Name = p.Name;
			// A parameter with no type is treated as a string.
			DataType = p.Type ?? typeof(string);
		}

		[JsonIgnore]
		public Type DataType { get; private set; }

		public string Name { get; private set; }

		/// <summary>
		/// Short name of the type, such as "Int32".
		/// </summary>
		public string Type { get { return DataType.Name; } }

		/// <summary>
		/// Not filled from the parameter; starts null until set.
		/// </summary>
		public string Value { get; set; }
	}

	internal sealed class ParameterCollection : IItemCollection<ParameterViewModel>
	{
		private readonly Query _query;
		private readonly DataSchema _schema;
		private readonly List<ParameterViewModel> _list = new List<ParameterViewModel>();

		public ParameterCollection(Query query, DataSchema schema)
		{
			_query = query;
			_schema = schema;
			Update();
		}

		public void Update()
		{
			_list.Clear();
			// New view models are created each time, so values set before Update are lost.
			_list.AddRange(QueryAnalizer.GetParameters(_query, _schema, true).Select(p => new ParameterViewModel(p)));
		}

		public IEnumerator<ParameterViewModel> GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public int Count { get { return _list.Count; } }

		public ParameterViewModel this[int index] { get { return _list[index]; } }
	}
}
