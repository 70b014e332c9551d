using System.Collections;

namespace GrapeCity.QuaveRen.Chart {
	/// <summary>
	/// Class representing formula object holding formula expression and being data 
	/// provider to the ChartArea in the one time.
	/// </summary>
	internal sealed class FormulaDataProvider : ReferenceDataProvider {

		#region Constructors

		/// <summary>
		/// Default constructor.
		/// </summary>
		public FormulaDataProvider() { }

		#endregion

		#region Public Methods

		/// <summary>
		/// Adds internal data provider. Internal data providers will be provided to the master formula
		/// in such order as they were added.
		/// </summary>
		/// <param name="dataProvider"></param>
		/// <returns></returns>
		public int AddInternalDataProvider(DataProvider dataProvider) {
			return _internalDataProviders.Add(dataProvider);
		}
		#endregion

		#region Properties

		/// <summary>
		/// Formula expression property.
		/// </summary>
		public string Expression {
			get { return _expression; }
			set { _expression = value; }
		}

		/// <summary>
		/// Internal data providers objects containing values being inputs to the formula engine as Tags.
		/// </summary>
		public ArrayList InternalDataProviders {
			get {
				return _internalDataProviders;
			}
		}

		#endregion

		#region Internal Methods

		internal override void SetPartiallyCalculatedPointData(PointData partiallyCalculatedPointData) {
			base.SetPartiallyCalculatedPointData(partiallyCalculatedPointData);
			foreach (object o in _internalDataProviders) {
				// The cast to DataProvider throws if a non-DataProvider object was added through
				// the exposed ArrayList.
				ReferenceDataProvider rdp = (DataProvider)o as ReferenceDataProvider;
				if(rdp != null) {
					// The partial point data is passed down to nested reference providers, so
					// formulas inside formulas see the same point.
					rdp.SetPartiallyCalculatedPointData(partiallyCalculatedPointData);
				}
			}
		}

		/// <summary>
		/// Must be called after Expression is set and before indexing. Setting Expression later
		/// does not update the engine.
		/// </summary>
		internal void AttachCalcEngine(CalcEngine calcEngine) {
			_calcEngine = calcEngine;
			_myFormulaId = calcEngine.AddFormula();
			calcEngine.SetFormulaExpression(_myFormulaId, _expression);
		}
		#endregion

		#region Overriden or Hided Methods

		public override int Count {
			get {
				// The count starts at 1, so a formula with no inner providers, or only empty ones,
				// still yields one value. With inner counts 3 and 5, the result is 5.
				int maxCount = 1;
				// A non-DataProvider element throws InvalidCastException here.
				foreach(DataProvider dp in _internalDataProviders) {
					int count = dp.Count;
					if(count > maxCount) {
						maxCount = count;
					}
				}
				return maxCount;
			}
		}

		public  override object this[int index] {
			get {
				// The engine receives the inner provider list and the index as tags. Shorter inner
				// providers are still queried at indexes past their own count.
				object[] tags = new object[] { _internalDataProviders, index };
				object result;
				_calcEngine.Evaluate(_myFormulaId, tags, out result);
				return result;
			}
		}

		#endregion

		#region Fields

		ArrayList _internalDataProviders = new ArrayList();
		string _expression;
		int _myFormulaId;
		CalcEngine _calcEngine;

		#endregion
	}
}
