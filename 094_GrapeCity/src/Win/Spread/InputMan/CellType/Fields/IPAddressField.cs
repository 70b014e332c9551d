/*
 * Wraps view-layer IP address field implementations so they can be used as fields of this cell
 * type. Each constructor rejects a null implementation and stores it in the inherited FieldImp.
 * The number field reads it back as its concrete type through InnerField and forwards the spin
 * increment and spin up and down calls to it. The literal field only stores its implementation.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Windows.Forms.Layout;


namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
	internal abstract class IPAddressField : Field
	{
		protected IPAddressField()
		{
		}
	}
	internal class IPAddressNumberField : IPAddressField
	{
		#region Constructors (1) 

		internal IPAddressNumberField(GrapeCity.Win.Views.IPAddressNumberField fieldImp)
		{
			if (fieldImp == null)
			{
				throw new ArgumentNullException("fieldImp");
			}
			this.FieldImp = fieldImp;
			// Puts four units of space to the left and right of each number part and none above or
			// below.
			this.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
		}

		#endregion Constructors 

		#region Properties (2) 
		internal GrapeCity.Win.Views.IPAddressNumberField InnerField
		{
			get
			{
				// The as cast yields null if FieldImp has been replaced by another type, so every
				// member below depends on the constructor's assignment.
				return this.FieldImp as GrapeCity.Win.Views.IPAddressNumberField;
			}
		}
		[DefaultValue(1)]
		public int SpinIncrement
		{
			get { return this.InnerField.SpinIncrement; }
			set { this.InnerField.SpinIncrement = value; }
		}
		#endregion Properties 

		#region Methods (4) 

		public void SpinDown()
		{
			this.InnerField.SpinDown();
		}
		public void SpinDown(int increment)
		{
			this.InnerField.SpinDown(increment);
		}
		public void SpinUp()
		{
			this.InnerField.SpinUp();
		}
		public void SpinUp(int increment)
		{
			this.InnerField.SpinUp(increment);
		}

		#endregion Methods 
	}
	internal class IPAddressLiteralField : IPAddressField
	{
		#region Constructors (1) 

		internal IPAddressLiteralField(GrapeCity.Win.Views.IPAddressLiteralField fieldImp)
		{
			if (fieldImp == null)
			{
				throw new ArgumentNullException("fieldImp");
			}
			this.FieldImp = fieldImp;
		}

		#endregion Constructors 
	}
}
