/*
 * Event arguments that carry one FrameworkElement3D, stored by the constructor without checks and
 * read back through the read-only Object property.
 */
using System;
using C1.WPF.SpreadSheet;

namespace C1.WPF.SpreadSheet.DorviRo
{
	internal class Object3DEventArgs : EventArgs
	{
		private FrameworkElement3D _obj = null;
		public Object3DEventArgs(FrameworkElement3D obj)
		{
			_obj = obj;
		}
		public FrameworkElement3D Object
		{
			get { return _obj; }
		}
	}
}
