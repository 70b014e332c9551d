/*
 * Reference converters that list components of type T for a designer drop-down while filtering out
 * some choices. The closed subclasses only fix T, except the GcDateTime one, which adds a type
 * filter before the shared checks.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	/// <summary>
	/// Represents the type converter for the <see cref="Control"/> property to exclude itself and to list the match items.
	/// </summary>
	internal class ExcludeMeReferenceConverter<T> : ReferenceConverter where T: Control
	{
		public ExcludeMeReferenceConverter()
			: base(typeof(T))
		{
		}

	    protected override bool IsValueAllowed(ITypeDescriptorContext context, object value)
	    {
	        if (context != null)
	        {
	            // When T is Control, a value for which CanExtend on a new GcCommonValidator
	            // returns false is left out of the list.
	            if (typeof(T) == typeof(Control) && !new GcCommonValidator().CanExtend(value))
	            {
	                return false;
	            }
	            // When the edited object is a Validator<T>.ValidateItem, the answer depends only
	            // on whether the value differs from its Target, and the base check is not reached.
	            var validator = context.Instance as Validator<T>.ValidateItem;
	            if (validator != null)
	            {
	                return !ReferenceEquals(validator.Target, value);
	            }
	        }
	        return base.IsValueAllowed(context, value);
	    }
	}

	internal class ExcludeMeControl : ExcludeMeReferenceConverter<Control>
	{
		
	}

	internal class ExcludeMeGcDateTime : ExcludeMeReferenceConverter<GcDateTime>
	{
		/// <summary>
		/// Values whose type is GcDate or GcTime, or derives from either, are refused before the
		/// generic checks run.
		/// </summary>
		protected override bool IsValueAllowed(ITypeDescriptorContext context, object value)
		{
			if (value != null)
			{
				var t = value.GetType();
				if (typeof(GcDate).IsAssignableFrom(t) || typeof(GcTime).IsAssignableFrom(t))
				{
					return false;
				}
			}
			return base.IsValueAllowed(context, value);
		}
	}

	internal class ExcludeMeGcDate : ExcludeMeReferenceConverter<GcDate>
	{
		
	}

	internal class ExcludeMeGcTime : ExcludeMeReferenceConverter<GcTime>
	{

	}

	internal class ExcludeMeGcNumber : ExcludeMeReferenceConverter<GcNumber>
	{
		
	}

	internal class ExcludeMeGcTimeSpan : ExcludeMeReferenceConverter<GcTimeSpan>
	{

	}
}
