/*
 * Attribute holding one read-only Browsable flag whose value is fixed by its constructor argument.
 */
using System;

namespace GrapeCity.Win.Calendar.Design
{
	internal class ColorPageBrowsableAttribute : Attribute
	{
		public bool Browsable
		{
			get { return _browsable; }
		}

		private bool _browsable = true;

		public ColorPageBrowsableAttribute(bool browsable)
		{
			this._browsable = browsable;
		}
	}
}
