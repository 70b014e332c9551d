/*
 * Stores a typed theme property value, which is either set explicitly or resolved through a
 * reference or a default. A flag bit records whether a value was set. TryGetValue checks, in
 * order, the explicit value, the referenced property's value converted by ConvertReferenceValue,
 * and then GetDefaultValue. Value, reset, emptying, copying, reference replacement and state
 * comparison all follow this flag.
 */
using System;
using System.Collections.Generic;
using C1.Win.C1Themes.Serialization;
using C1.Win.C1Themes.Utils;
using System.ComponentModel;

namespace C1.Win.C1Themes
{
	/// <exclude/>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public abstract class ThemeProp<T> : ThemePropBase
	{
		/// <summary>
		/// A bit in the flags shared with the base class; it marks a value that was set explicitly.
		/// </summary>
		private const byte IS_VALUE_SPECIFIED = 0x2;
		protected T m_Value;

		protected override void SerializeReset()
		{
			SetFlag(IS_VALUE_SPECIFIED, false);
			m_Value = default(T);
			base.SerializeReset();
		}

		protected override object GetValue()
		{
			T val;
			if (!TryGetValue(out val))
				throw new ThemePropValueNotSpecifiedException(this);
			return val;
		}
		protected override void SetValue(object value)
		{
			if (Utils.Utils.IsNull(value))
				m_Value = default(T);
			else
				m_Value = (T)value;
			SetFlag(IS_VALUE_SPECIFIED, true);
		}
    /// <summary>
    /// Called by AssignValueFrom when copying the stored value; this version returns it unchanged.
    /// </summary>
    protected virtual T CloneValue(T value)
    {
      return value;
    }

    public override void MakeEmpty()
		{
			SetFlag(IS_VALUE_SPECIFIED, false);
			m_Value = default(T);
			base.MakeEmpty();
		}

		public bool TryGetValue(out T value)
		{
			if (GetFlag(IS_VALUE_SPECIFIED))
			{
				value = m_Value;
				return true;
			}
			// With no explicit value, the referenced property is used, but only if it has a value.
			var rt = GetReference();
			if (rt.Reference != null && rt.Reference.HasValue)
			{
				value = (T)ConvertReferenceValue(rt.Reference.Value);
				return true;
			}
			var defVal = GetDefaultValue();
			if (defVal.HasValue)
			{
				value = (T)defVal.Value;
				return true;
			}
			// Nothing resolves; reading Value then throws ThemePropValueNotSpecifiedException.
			value = default(T);
			return false;
		}

		public T Value
		{
			get { return (T)GetValue(); }
			set { SetValue(value); }
		}

		public override void AssignValueFrom(ThemeItem source)
		{
			base.AssignValueFrom(source);
			var x = source as ThemeProp<T>;
			if (x == null)
				return;
			SetFlag(IS_VALUE_SPECIFIED, x.GetFlag(IS_VALUE_SPECIFIED));
      m_Value = CloneValue(x.m_Value);
		}

		public override bool IsValueConst
		{
			get { return GetFlag(IS_VALUE_SPECIFIED); }
		}

		public override IList<ThemeItem> GetReferences(bool directReferencesOnly)
		{
			if (!IsValueConst)
				return base.GetReferences(directReferencesOnly);
			// A constant value reports only the references it holds itself, and null when it
			// cannot hold any.
			IThemeItemRefOwner val = m_Value as IThemeItemRefOwner;
			if (val == null)
				return null;
			System.Collections.Generic.List<ThemeItem> l = new System.Collections.Generic.List<ThemeItem>();
			val.GetReferences(l);
			return l;
		}

		public override void ReplaceReference(ThemeItem oldRef, ThemeItem newRef)
		{
			if (Object.ReferenceEquals(Ref, oldRef))
			{
				if (newRef == null)
				{
					// Removing the reference keeps the resolved look: the old target's value is
					// copied in as a constant, and nested references to that target are replaced
					// as well.
					Ref = null;
					if (((ThemePropBase)oldRef).HasValue)
					{
						var v = (T)ConvertReferenceValue(((ThemePropBase)oldRef).Value);
						var rf = v as IThemeItemRefOwner;
						if (rf != null)
							v = (T)rf.ReplaceReference(oldRef, newRef);
						Value = v;
					}
				}
				else
					Ref = (ThemePropBase)newRef;
				return;
			}
			// When this property does not point at oldRef, only references inside a constant value
			// are replaced.
			if (IsValueConst)
			{
				var rf = m_Value as IThemeItemRefOwner;
				if (rf != null)
					m_Value = (T)rf.ReplaceReference(oldRef, newRef);
				return;
			}
		}

		public override bool IsStateEqual(ThemeItem ti)
		{
			var x = ti as ThemeProp<T>;
			if (x == null)
				return false;
			if (IsValueConst && x.IsValueConst)
			{
				var rf = m_Value as IThemeItemRefOwner;
				if (rf == null)
					return Utils.Utils.IsEqual(m_Value, x.m_Value);
				return rf.IsStateEqual(x.m_Value);
			}
			// A constant value and a referenced value never count as equal state.
			if (IsValueConst || x.IsValueConst)
				return false;
			return Utils.Utils.IsRefPathEqual(Ref, x.Ref);
		}
	}
}
