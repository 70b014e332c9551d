/*
 * Holds the basic outcome of a validation, the target control and whether it passed, with both
 * setters internal; ToString gives the target's Name and IsValid, or the type name when no target
 * is set.
 */
using System.Windows.Forms;
using System.Diagnostics;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
	[DebuggerNonUserCode]
	internal class ValidateContext
	{
		private Control _target;
		private bool _isValid;

		public bool IsValid
		{
			get { return _isValid; }
			internal set { _isValid = value; }
		}

		public Control Target
		{
			get { return _target; }
			internal set { _target = value; }
		}

		public override string ToString()
		{
			if (_target == null)
				return base.ToString();
			return string.Format("Target:{0},IsValid:{1}", _target.Name, IsValid.ToString());
		}
	}
}
