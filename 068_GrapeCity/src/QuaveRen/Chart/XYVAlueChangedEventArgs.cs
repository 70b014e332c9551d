/*
 * Carries a property name with its old and new string values for a change event. The parameterless
 * constructor leaves the name empty and both values null.
 */
using System;

namespace GrapeCity.QuaveRen.Chart
{
	public class XYVAlueChangedEventArgs : EventArgs
	{
		private string _oldValue;
		private string _newValue;
		private string _propertyName = "";

		internal XYVAlueChangedEventArgs()
		{
		}

		internal XYVAlueChangedEventArgs(string propertyName, string oldValue, string newValue)
		{
			_propertyName = propertyName;
			_oldValue = oldValue;
			_newValue = newValue;
		}

		public string PropertyName
		{
			get{return _propertyName;}
		}

		public string OldValue
		{
			get{return _oldValue;}
		}

		public string NewValue
		{
			get{return _newValue;}
		}
	}
}
