/*
 * Defines how a theme property finds its value when it holds no constant. It looks first to its
 * own reference, then to the matching child of an ancestor's reference, and then to a default that
 * an ancestor supplies. GetReference and CanReference together keep reference chains free of
 * cycles, while HasValue and IsValueDefault rank constant, reference and default in that order.
 * Alongside are the exception raised when a property has no value, the RefInfo pair returned by
 * reference lookup, and state snapshots that compare a property's or a container's reference,
 * value and source.
 */
using System;
using System.Collections.Generic;
using C1.Win.C1Themes.Serialization;
using System.ComponentModel;

namespace C1.Win.C1Themes
{
    [EditorBrowsable(EditorBrowsableState.Never)]
	public class ThemePropValueNotSpecifiedException : Exception
	{
		private ThemePropBase mProp;

		public ThemePropValueNotSpecifiedException(ThemePropBase prop) 
			: base(string.Format(Strings.C1Theme.ThemePropValueNotSpecified, prop.FullName))
		{
			mProp = prop;
		}

		public ThemePropBase Prop
		{
			get { return mProp; }
		}
	}


    [EditorBrowsable(EditorBrowsableState.Never)]
	public struct RefInfo
	{
		/// <summary>
		/// Pairs a null reference with RefType.None; this is the result whenever no reference can
		/// be resolved.
		/// </summary>
		private static RefInfo mEmpty = new RefInfo(null, RefType.None);
		private ThemePropBase mReference;
		private RefType mType;

		public RefInfo(ThemePropBase reference, RefType type)
		{
			mReference = reference;
			mType = type;
		}

		public static RefInfo Empty
		{
			get { return mEmpty; }
		}

		public ThemePropBase Reference
		{
			get { return mReference; }
		}

		public RefType Type
		{
			get { return mType; }
		}
	}


    [EditorBrowsable(EditorBrowsableState.Never)]

	public class PropState : ItemState
	{
		public object Value;
		public ValueSource ValueSource;

		public override bool Compare(ItemState value)
		{
			PropState v = value as PropState;
			if (v == null)
				return false;
			return (Ref == v.Ref) && (ValueSource == v.ValueSource) && Utils.Utils.IsEqual(Value, v.Value);
		}
	}


    [EditorBrowsable(EditorBrowsableState.Never)]

	public abstract class ThemePropBase : ThemeItem
	{
		protected const string c_propValue = "Value";

		protected virtual object ConvertReferenceValue(object value)
		{
			return Converter.ConvertFrom(value);
		}

		public abstract ValueConverter Converter { get; }

		public override IList<ThemeItem> GetReferences(bool directReferencesOnly)
		{
			ThemeItem item = null;
			if (directReferencesOnly)
				item = Ref;
			else
				item = GetReference().Reference;
			if (item == null)
				return null;
			return new ThemeItem[] { item };
		}

		/// <summary>
		/// Rejects the property itself, non-properties and items the converter does not accept. It
		/// then follows the target's chain of resolved references, and reaching this property would
		/// form a cycle, so false is returned: if B refers to A, A cannot take B.
		/// </summary>
		public override bool CanReference(ThemeItem themeItem)
		{
			if (themeItem == this)
				return false;
			ThemePropBase p = themeItem as ThemePropBase;
			if (p == null)
				return false;
			if (!Converter.CanReference(themeItem))
				return false;
			while (p != null)
			{
				p = p.GetReference().Reference;
				if (p == this)
					return false;
			}
			return true;
		}

		// determine reference ThemePropXXX or RefInfo.EmptyRef || if parent has reference - determine child by name started after parent
		public virtual RefInfo GetReference()
		{
			// A direct reference wins. Otherwise the nearest ancestor with a reference is found,
			// and this property's relative name from that ancestor is looked up as a path among
			// the referenced item's children. The match is used only if CanReference accepts it,
			// so a cycle yields Empty.
			if (Ref != null)
				return new RefInfo(Ref, RefType.Ref);
			ThemeItem parentWithRef = Parent;
			while ((parentWithRef != null) && (parentWithRef.Ref == null))
				parentWithRef = parentWithRef.Parent;
			if (parentWithRef == null)
				return RefInfo.Empty;
			ThemePropBase item = parentWithRef.Ref.Children.GetItemByPath(GetRelativeName(parentWithRef)) as ThemePropBase;
			if (item == null)
				return RefInfo.Empty;
			if (!CanReference(item))
				return RefInfo.Empty;
			return new RefInfo(item, RefType.ParentRef);
		}

		public virtual DefaultValue GetDefaultValue()
		{
			// Walks up from the parent and returns the first default that an ancestor supplies for
			// this property. The walk stops at a C1Theme, which is never asked.
			ThemeItem parent = Parent;
			while ((parent != null) && !(parent is C1Theme))
			{
				DefaultValue dValue = parent.GetChildPropDefaultValue(this);
				if (dValue.HasValue)
					return dValue;
				parent = parent.Parent;
			}
			return DefaultValue.NoValue;
		}

		public override ThemeItemAttrs Attrs
		{
			get { return ThemeItemAttrs.FixedChildren; }
		}

		public abstract bool IsValueConst { get; }

		public object Value
		{
			get { return GetValue(); }
			set { SetValue(value); }
		}

		/// <summary>
		/// A constant counts first, then a referenced property that has a value, then an ancestor
		/// default.
		/// </summary>
		public virtual bool HasValue
		{
			get
			{
				if (IsValueConst)
					return true;
				RefInfo r = GetReference();
				if ((r.Reference != null) && r.Reference.HasValue)
					return true;
				return GetDefaultValue().HasValue;
			}
		}

		/// <summary>
		/// True only when the value would come from an ancestor default, that is, with no constant
		/// and no referenced property that has a value.
		/// </summary>
		public virtual bool IsValueDefault
		{
			get
			{
				if (IsValueConst)
					return false;
				RefInfo r = GetReference();
				if ((r.Reference != null) && r.Reference.HasValue)
					return false;
				return GetDefaultValue().HasValue;
			}
		}

		public override bool IsEmpty
		{
			get
			{
				// A property holding a constant is never empty, whatever the base class decides.
				if (IsValueConst)
					return false;
				return base.IsEmpty;
			}
		}

		public new ThemePropBase Ref
		{
			get { return (ThemePropBase)base.Ref; }
			set { base.Ref = value; }
		}

		protected abstract object GetValue();

		protected abstract void SetValue(object value);
	}


    [EditorBrowsable(EditorBrowsableState.Never)]
	public class ContainerPropState : ItemState
	{
		public List<ItemState> Children = new List<ItemState>();

		/// <summary>
		/// Equal only when the references match and the children match pairwise, in the same order
		/// and with the same count.
		/// </summary>
		public override bool Compare(ItemState value)
		{
			ContainerPropState v = value as ContainerPropState;
			if (v == null)
				return false;
			if ((Ref != v.Ref) || (Children.Count != v.Children.Count))
				return false;
			for (int i = 0; i < Children.Count; i++)
			{
				if (!Children[i].Compare(v.Children[i]))
					return false;
			}
			return true;
		}
	}
}
