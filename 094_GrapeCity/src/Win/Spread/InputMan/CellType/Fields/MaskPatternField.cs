/*
 * Exposes a view-layer mask pattern implementation as a designer-visible field. MaskField supplies
 * a CanFocus flag, true by default, which Focus checks before delegating. MaskPatternField creates
 * its implementation in its constructor, keeps it in the inherited FieldImp, and forwards each
 * property to it. Two getters and setters add rules of their own. PasswordChar can return the
 * system password character in place of the stored one. Text can be set only while the field's
 * container is a FieldsEditorControl.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Windows.Forms.Layout;

using GrapeCity.Framework.Spread.InputMan.CellType;
using GrapeCity.Win.Spread.InputMan.CellType.Design;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
	public abstract class MaskField : Field
	{
		#region Constructors (1) 

		protected MaskField()
		{
		}

		#endregion Constructors 

		#region Properties (1) 
		/// <summary>
		/// Focus returns false without calling the implementation when this is false.
		/// </summary>
		internal virtual bool CanFocus
		{
			get
			{
				return true;
			}
		}

		#endregion Properties 
	}
	internal class MaskPatternField : MaskField
	{
		#region Constructors (2) 

		public MaskPatternField()
		{
			// CreateFieldImp is virtual, so an override runs here, before the body of any derived
			// constructor.
			this.FieldImp = this.CreateFieldImp();
		}

		public MaskPatternField(string pattern, int minLength, int maxLength)
		{
			this.FieldImp = new GrapeCity.Win.Views.MaskPatternField(pattern, minLength, maxLength);
		}

		#endregion Constructors 

		#region Properties (9) 
		[
		SRDescription("MaskPatternField.MinLength"),
		DefaultValue(1),
		]
		public int MinLength
		{
			get
			{
				return this.FieldImp.MinLength;
			}
			set
			{
				this.FieldImp.MinLength = value;
			}
		}
		[
		SRDescription("MaskPatternField.MaxLength"),
		DefaultValue(ushort.MaxValue),
		]
		public int MaxLength
		{
			get
			{
				return this.FieldImp.MaxLength;
			}
			set
			{
				this.FieldImp.MaxLength = value;
			}
		}
		[
		SRDescription("MaskPatternField.AutoConvert")
		]
		public bool AutoConvert
		{
			get
			{
				return this.FieldImp.AutoConvert;
			}
			set
			{
				this.FieldImp.AutoConvert = value;
			}
		}
		[
		SRDescription("MaskPatternField.Pattern"),
		DefaultValue(""),
		TypeConverter(typeof(MaskFormatPatternTypeConverter))
		]
		public string Pattern
		{
			get
			{
				return this.FieldImp.Pattern;
			}
			set
			{
				this.FieldImp.Pattern = value;
			}
		}
		[

		SRDescription("MaskPatternField.PromptChar"),
		]
		public char PromptChar
		{
			get
			{
				return this.FieldImp.PromptChar;
			}
			set
			{
				this.FieldImp.PromptChar = value;
			}
		}
		/// <summary>
		/// Hides the base property with a typed view; the getter returns null if the stored
		/// implementation is not a view-layer MaskPatternField.
		/// </summary>
		internal new GrapeCity.Win.Views.MaskPatternField FieldImp
		{
			get
			{
				return base.FieldImp as GrapeCity.Win.Views.MaskPatternField;
			}
			set
			{
				base.FieldImp = value;
			}
		}
		[
		SRDescription("MaskPatternField.UseSystemPasswordChar"),
		DefaultValue(false)
		]
		public bool UseSystemPasswordChar
		{
			get
			{
				return this.FieldImp.UseSystemPasswordChar;
			}
			set
			{
				this.FieldImp.UseSystemPasswordChar = value;
			}
		}
		[
		SRDescription("MaskPatternField.PasswordChar"),
		DefaultValue('\0')
		]
		public char PasswordChar
		{
			get
			{
				// The system password character is substituted only at run time:
				// UseSystemPasswordChar must be true and the container must be a GcMask outside
				// design mode. In any other case, including a container that is not a GcMask, the
				// stored PasswordChar is returned.
				GcMask maskEditor = this.FieldImp.Container as GcMask; 
				if (UseSystemPasswordChar && maskEditor !=null && !maskEditor.IsDesignMode)
				{
					return GrapeCity.Framework.Spread.InputMan.CellType.Drawing.ExtendedSystemInformation.SystemPasswordChar;
				}
				return this.FieldImp.PasswordChar;
			}
			set
			{
				this.FieldImp.PasswordChar = value;
			}
		}
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		]
		public new string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				// The checks run in a fixed order: the container first, then null. After that, any
				// ArgumentException from the implementation is rethrown with a localized message
				// that names Text and the rejected value.
				if (!(this.FieldImp.Container is FieldsEditorControl))
				{
					throw new InvalidOperationException(SR.GetString("Field_CannotSetText"));
				}
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}
				try
				{
					this.FieldImp.Text = value;
				}
				catch (ArgumentException)
				{
					throw new ArgumentException(SR.GetString("InvalidArgument", "Text", value.ToString()), "value");
				}
			}
		}

		#endregion Properties 

		#region Methods (5) 

		// Internal Methods (5) 

		internal virtual GrapeCity.Win.Views.MaskPatternField CreateFieldImp()
		{
			return new GrapeCity.Win.Views.MaskPatternField();
		}
		/// <summary>
		/// These ShouldSerialize and Reset pairs follow the component-model naming convention that
		/// designers use for AutoConvert and PromptChar. Neither property declares a DefaultValue
		/// attribute.
		/// </summary>
		internal bool ShouldSerializeAutoConvert()
		{
			return this.FieldImp.ShouldSerializeAutoConvert();
		}
		internal void ResetAutoConvert()
		{
			this.FieldImp.ResetAutoConvert();
		}
		internal bool ShouldSerializePromptChar() 
		{
			return this.FieldImp.ShouldSerializePromptChar(); 
		}
		internal void ResetPromptChar()
		{
			this.FieldImp.ResetPromptChar(); 
		}

		#endregion Methods 

		#region Methods (1)
		public bool Focus()
		{
			if (!CanFocus)
			{
				return false;
			}
			return FieldImp.InternalFocus();
		}

		#endregion Methods 

		#region Methods (1) 

		/// <summary>
		/// Returns the stored character, skipping the system password substitution that the
		/// PasswordChar getter applies.
		/// </summary>
		internal char GetInnerPasswordCharSettings()
		{
			return this.FieldImp.PasswordChar;
		}

		#endregion Methods 
	}
}
