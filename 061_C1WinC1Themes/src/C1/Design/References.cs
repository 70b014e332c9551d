/*
 * Wraps an object through reflection, reading its Count property and calling its Item method to
 * produce Reference wrappers. Initialize must return true before Count or the indexer are used,
 * because every instance shares the static reflection members it fills.
 */
#region Using directives

using System;
using System.Reflection;

#endregion

namespace C1.Design
{
	public struct References
	{
		public static bool Initialize()
		{
			referencesType = DTE.GetType(DTE.VSLangProj, "VSLangProj.References");
			if (referencesType == null)
				return false;

			countProperty = DTE.GetPropertyInfo(referencesType, "Count");
			if (countProperty == null)
				return false;

			itemMethod = DTE.GetMethodInfo(referencesType, "Item");
			if (itemMethod == null)
				return false;

			return true;
		}

		public References(object obj)
		{
			o = obj;
		}

		public int Count
		{
			get
			{
				return (int)countProperty.GetValue(o, null);
			}
		}

		public Reference this[int index]
		{
			get
			{
				return new Reference(itemMethod.Invoke(o, new object[] { index }));
			}
		}

		public bool IsValid
		{
			get
			{
				return o != null;
			}
		}

		private static Type referencesType;
		private static PropertyInfo countProperty;
		private static MethodInfo itemMethod;
		/// <summary>
		/// A null object makes IsValid false.
		/// </summary>
		private object o;
	}

}
