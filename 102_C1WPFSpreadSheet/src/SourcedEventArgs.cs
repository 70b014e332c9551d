/*
 * Event data holding a settable Source object, null until assigned.
 */
using System;

namespace C1.WPF.SpreadSheet
{
	public class SourcedEventArgs : EventArgs
	{
		object _source;
		public object Source
		{
			get { return _source; }
			set { _source = value; }
		}
	}
}
