/*
 * Resolves a binding path to a value of any type. The path is split into segments by the
 * escaped-character utility, the resolved value is returned as is, and the unsupported-path hook
 * returns the undefined marker.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
	/// <summary>
	/// _AnyValueBinding
	/// </summary>
	public class _AnyValueBinding : _BaseBinding<object>
	{
		public _AnyValueBinding(string path) : base(path)
		{
		}

		/// <summary>
		/// _BaseBinding.getPropertyNameList
		/// </summary>
		protected override List<string> _splitPath(string path)
		{
			if (path != null)
			{
				return _EscapedCharacterStringUtility.slicePathArray(path);
			}
			// A null path yields an empty segment list.
			return new List<string>();
		}

		/// <summary>
		/// #TextBinding.Source.get
		/// </summary>
		protected override object _convert(object value)
		{
			return value;
		}

		/// <summary>
		/// #_Exceptions_ObjectIsUndefined
		/// </summary>
		protected override object _getValueFromUnsupportedPath(object obj, string path)
		{
			return _NativeExtension.Undefined;
		}
	}
}
