/*
 * Evaluates one compiled formula per index over a list of child value collections. BindEngine
 * registers the formula text with a DataSourceBase engine and keeps the handle it returns. The
 * indexer then passes the children list and the index to that engine. SetPointData pushes the
 * current point into any point-based children, and Count sets how many indices there are.
 */
using System.Collections;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal sealed class CompositeValueProvider : PointValueProvider
	{
		private string _name;
		private int _functionHandle;
		private DataSourceBase _engine;
		private ArrayList _children = new ArrayList();

		public int AddChild(IIndexedCollection child)
		{
			return _children.Add(child);
		}

		public string Name
		{
			get{return _name;}
			set{_name=value;}
		}

		public ArrayList Children
		{
			get{return _children;}
		}

		internal override void SetPointData(PointData dataPoint)
		{
			base.SetPointData(dataPoint);
			foreach (object child in _children)
			{
				PointValueProvider provider = ((IIndexedCollection)child) as PointValueProvider;
				if (provider != null)
					provider.SetPointData(dataPoint);
			}
		}

		internal void BindEngine(DataSourceBase engine)
		{
			_engine = engine;
			if (engine == null)
				return;
			// With FormulaCompiler, GetCount allocates a fresh handle and entry, and SetProperty
			// stores the expression under that handle.
			_functionHandle = engine.GetCount();
			engine.SetProperty(_functionHandle, _name);
		}

		public override int Count
		{
			get
			{
				// Count is the largest child count and is never below 1: children with 3 and 5
				// values give 5, and no children give 1.
				int count = 1;
				foreach (object child in _children)
				{
					int childCount = ((IIndexedCollection)child).Count;
					if (childCount > count)
						count = childCount;
				}
				return count;
			}
		}

		public override object this[int index]
		{
			get
			{
				object[] args = new object[]{_children, index};
				object result = null;
				// Without a bound engine every index yields null.
				if (_engine != null)
					_engine.CalculateOverXYDimensions(_functionHandle, args, out result);
				return result;
			}
		}
	}
}
