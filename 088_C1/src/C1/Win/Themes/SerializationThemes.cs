/*
 * Defines theme properties whose value is resolved through a fixed chain: a concrete value stored
 * in the property, then an explicit Ref to another property, then the property at the same
 * relative path under the item referenced by the nearest ancestor that has a Ref, and finally a
 * default supplied by an ancestor below the C1Theme root. ThemeProp<T> stores the concrete value
 * together with a flag bit and walks this chain in TryGetValue. ThemeContainerProp holds no value
 * of its own and derives HasValue, IsValueConst, IsValueDefault and IsEmpty from its child
 * properties. RefInfo reports which reference was found and how, PropState and ContainerPropState
 * are snapshots compared field by field, and ThemePropValueNotSpecifiedException is thrown when
 * the chain yields nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;
using C1.Win.Themes.Serialization;
using System.Drawing.Text;
using System.Drawing.Drawing2D;


namespace C1.Win.Themes
{
	/// <summary>
	/// Thrown by ThemeProp&lt;T&gt;.GetValue when TryGetValue finds no value; prop.FullName is read
	/// while building the message, before the body runs, so prop must not be null.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	class ThemePropValueNotSpecifiedException : Exception
	{
		private ThemePropBase themeProperty;

		public ThemePropValueNotSpecifiedException(ThemePropBase prop)
			: base(string.Format(Strings.C1Theme.ThemePropValueNotSpecified, prop.FullName))
		{
			themeProperty = prop;
		}

		public ThemePropBase Prop
		{
			get
			{
				return themeProperty;
			}
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	struct RefInfo
	{
		/// <summary>
		/// Shared result (null, RefType.None) returned whenever no reference can be resolved.
		/// </summary>
		private static RefInfo empty = new RefInfo(null, RefType.None);

		private ThemePropBase reference;
		private RefType type;

		public RefInfo(ThemePropBase reference, RefType type)
		{
			this.reference = reference;
			this.type = type;
		}

		public ThemePropBase Reference
		{
			get
			{
				return reference;
			}
		}

		public RefType Type
		{
			get
			{
				return type;
			}
		}

		public static RefInfo Empty
		{
			get
			{
				return empty;
			}
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	class PropState : ItemState
	{
		public object Value;
		public ValueSource ValueSource;

		public override bool Compare(ItemState value)
		{
            var o = value as PropState;
            if (o == null)
                return false;
            return Ref == o.Ref && ValueSource == o.ValueSource && 
                Utils.Utils.IsEqual(Value, o.Value);
        }
	}

	#region ThemePropBase

	[EditorBrowsable(EditorBrowsableState.Never)]
	abstract class ThemePropBase : ThemeItem
	{
		protected const string c_propValue = "Value";

		protected abstract object GetValue();
		protected abstract void SetValue(object value);

		// конвертер, используемый при расчете значения по ссылке
		public abstract ValueConverter Converter { get; }

		public abstract Boolean IsValueConst { get; }

		/// <summary>
		/// Turns the referenced property's value into this property's value type;
		/// ThemeProp&lt;T&gt; casts the result to T, so the Converter must return a T.
		/// </summary>
		protected virtual object ConvertReferenceValue(object value)
		{
			return Converter.ConvertFrom(value);
		}

        /// <summary>
        /// With directReferencesOnly only the explicit Ref counts; otherwise whatever GetReference
        /// resolves, including an inherited ParentRef. Returns null rather than an empty list when
        /// there is none.
        /// </summary>
        public override IList<ThemeItem> GetReferences(bool directReferencesOnly)
        {
            ThemeItem res = null;
            if (directReferencesOnly)
                res = Ref;
            else
                res = GetReference().Reference;
            if (res == null)
                return null;
            return new ThemeItem[] { res };
        }

        /// <summary>
        /// Rejects itself, non-properties and items the Converter refuses, then follows the
        /// resolved reference chain from the candidate; reaching this property means the new link
        /// would close a loop. Example: A refs B and B refs C, so C.CanReference(A) walks A, B, C,
        /// meets C and returns false.
        /// </summary>
        public override bool CanReference(ThemeItem themeItem)
        {
            if (themeItem == this)
                return false;
            var ref1 = themeItem as ThemePropBase;
            if (ref1 == null || !Converter.CanReference(themeItem))
                return false;
            while (ref1 != null)
            {
                if (ref1 == this)
                    return false;
                ref1 = ref1.GetReference().Reference;
            }
            return true;
        }

		/// <summary>
		/// An explicit Ref always wins. Otherwise climb to the nearest ancestor with a Ref and look
		/// up this property's path relative to that ancestor inside the referenced item's children;
		/// e.g. a group G referencing H makes G\Font\Size resolve to H\Font\Size.
		/// </summary>
		public virtual RefInfo GetReference()
		{
            if (Ref != null)
                return new RefInfo(Ref, RefType.Ref);
			ThemeItem parent = Parent;
			while ((parent != null) && (parent.Ref == null))
				parent = parent.Parent;
			if (parent == null)
				return RefInfo.Empty;

			ThemePropBase ham = parent.Ref.Children.GetItemByPath(GetRelativeName(parent)) as ThemePropBase;
			if (ham == null)
				return RefInfo.Empty;

			// A path match that would lead back to this property through the reference chain is
			// dropped, so inherited links never create a cycle.
			if (!CanReference(ham))
				return RefInfo.Empty;

			return new RefInfo(ham, RefType.ParentRef);
		}

		/// <summary>
		/// Asks ancestors nearest first, stopping before the C1Theme root; the first DefaultValue
		/// with HasValue wins, otherwise NoValue.
		/// </summary>
		public virtual DefaultValue GetDefaultValue()
		{
			ThemeItem parent = Parent;
			while (!(parent is C1Theme) && parent != null)
			{
				DefaultValue defVal = parent.GetChildPropDefaultValue(this);
				if (defVal.HasValue)
					return defVal;
				parent = parent.Parent;
			}
			return DefaultValue.NoValue;
		}

		public override ThemeItemAttrs Attrs
		{
			get
			{
				return ThemeItemAttrs.FixedChildren;
			}
		}

		/// <summary>
		/// Значение свойства
		/// </summary>
		public Object Value
		{
			get
			{
				return GetValue();
			}
			set
			{
				SetValue(value);
			}
		}

		/// <summary>
		/// Follows the same order as TryGetValue: concrete value, then a resolved reference that
		/// itself has a value (recursively through its chain), then a default.
		/// </summary>
		public virtual Boolean HasValue
		{
			get
			{
				if (IsValueConst)
				{
					return true;
				}
				RefInfo r = GetReference();
				if (r.Reference != null && r.Reference.HasValue)
				{
					return true;
				}
				return (GetDefaultValue().HasValue);
			}
		}

		/// <summary>
		/// True only when the value would come from the default: no concrete value and no reference
		/// that has a value.
		/// </summary>
		public virtual Boolean IsValueDefault
		{
			get
			{
				if (IsValueConst)
				{
					return false;
				}
				RefInfo r = GetReference();
				if (r.Reference != null && r.Reference.HasValue)
				{
					return false;
				}
				return (GetDefaultValue().HasValue);
			}
		}

		public override Boolean IsEmpty
		{
			get
			{
				// A property holding a concrete value is never empty, whatever the base rules say.
				if (IsValueConst)
				{
					return false;
				}
				return base.IsEmpty;
			}
		}

		public ThemePropBase Ref
		{
			get
			{
				// The cast assumes base.Ref only ever holds a ThemePropBase or null; the setter
				// below keeps that for assignments made through this property.
				return (ThemePropBase)base.Ref;
			}
			set
			{
				base.Ref = value;
			}
		}
	}
	#endregion ThemePropBase

	#region ThemeProp<T>

	[EditorBrowsable(EditorBrowsableState.Never)]
	abstract class ThemeProp<T> : ThemePropBase
	{
		/// <summary>
		/// The flag is needed because default(T) can itself be a legitimate concrete value, e.g. 0
		/// or null, so m_Value alone cannot tell "set" from "unset".
		/// </summary>
		private const byte PROP_CONCRETE_VALUE_FLAG = 0x02;

		/// <summary>
		/// Конкретное значение свойства
		/// </summary>
		protected T m_Value;

		#region Protected methods

		protected override void SerializeReset()
		{
			// Clearing the flag before deserialization makes a property with no value element in
			// the stream fall back to its reference or default.
			SetFlag(PROP_CONCRETE_VALUE_FLAG, false);
			m_Value = default(T);
			base.SerializeReset();
		}

		protected override object GetValue()
		{
			T res;
			// Unlike TryGetValue, a failed resolution throws instead of returning default(T).
			if (!TryGetValue(out res))
				throw new ThemePropValueNotSpecifiedException(this);
			return res;
		}

		protected override void SetValue(object value)
		{
			// A value that Utils.IsNull accepts stores default(T) but still sets the flag, so the
			// property becomes constant rather than unset; a value of another type fails at the
			// cast.
			if (Utils.Utils.IsNull(value))
				m_Value = default(T);
			else
				m_Value = (T)value;
            SetFlag(PROP_CONCRETE_VALUE_FLAG, true);
		}

		/// <summary>
		/// Identity by default; AssignValueFrom goes through it so subclasses holding mutable
		/// values can copy them instead of sharing.
		/// </summary>
		protected virtual T CloneValue(T value)
		{
			return value;
		}

		#endregion Protected methods

		/// <summary>
		/// Set property to empty state.
		/// </summary>
		public override void MakeEmpty()
		{
			SetFlag(PROP_CONCRETE_VALUE_FLAG, false);
			m_Value = default(T);
			base.MakeEmpty();
		}

		/// <returns>true если получилось вычислить значение, false - в противном случае.</returns>
		public Boolean TryGetValue(out T value)
		{
			// 1. grab concrete value
			// 2. grab value from Ref
			// 3. search value from parent by name
			// 4. get default value
			if (GetFlag(PROP_CONCRETE_VALUE_FLAG))
			{
				value = m_Value;
				return true;
			}
			// The referenced property's Value runs its own resolution chain before conversion, so
			// a chain of references is resolved recursively.
			RefInfo r = GetReference();
			if (r.Reference != null && r.Reference.HasValue)
			{
                value = (T)ConvertReferenceValue(r.Reference.Value);
				return true;
			}

			// get def val
			DefaultValue defVal = GetDefaultValue();
			if (defVal.HasValue)
			{
				// Defaults are cast straight to T without the Converter, so a DefaultValue must
				// already hold a T.
				value = (T)defVal.Value;
				return true;
			}
			value = default(T);
			return false;
		}

		public override void AssignValueFrom(ThemeItem source)
		{
			base.AssignValueFrom(source);
			// Flag and value are copied only from another ThemeProp<T> of the same T; any other
			// source updates just the base part.
			ThemeProp<T> r = source as ThemeProp<T>;
			if (r == null)
			{
				return;
			}

            SetFlag(PROP_CONCRETE_VALUE_FLAG, r.GetFlag(PROP_CONCRETE_VALUE_FLAG));
			m_Value = CloneValue(r.m_Value);
		}

        public override IList<ThemeItem> GetReferences(bool directReferencesOnly)
        {
            // Without a concrete value references come from the resolution chain; with one, only
            // references held inside the value itself (when it implements IThemeItemRefOwner) are
            // reported.
            if (!IsValueConst)
                return base.GetReferences(directReferencesOnly);
            var itr = m_Value as IThemeItemRefOwner;
            if (itr == null)
                return null;
            List<ThemeItem> l = new List<ThemeItem>();
            itr.GetReferences(l);
            return l;
        }

		public override void ReplaceReference(ThemeItem oldRef, ThemeItem newRef)
		{
			// When the explicit Ref is removed (newRef null) the current value is kept by
			// materialising oldRef's value as a concrete value, with references nested in it also
			// replaced; if oldRef has no value the property is left with neither Ref nor value. A
			// non-null newRef simply retargets.
			if (Ref == oldRef)
			{
				if (newRef == null)
				{
					Ref = null;
					if (((ThemePropBase)oldRef).HasValue)
					{
                        T c = (T)ConvertReferenceValue(((ThemePropBase)oldRef).Value);
                        var itr = c as IThemeItemRefOwner;
                        if (itr != null)
                            c = (T)itr.ReplaceReference(oldRef, newRef);
						Value = c;
					}
				}
				else
				{
					Ref = (ThemePropBase)newRef;
				}
				return;
			}
			// Only a concrete value can contain references of its own; a property that merely
			// inherits its value has nothing to rewrite.
			if (IsValueConst)
			{
				IThemeItemRefOwner valOwner = m_Value as IThemeItemRefOwner;
				if (valOwner != null)
					m_Value = (T)valOwner.ReplaceReference(oldRef, newRef);
				return;
			}
        }

		public override Boolean IsStateEqual(ThemeItem ti)
		{
			ThemeProp<T> tp = ti as ThemeProp<T>;
			if (tp == null)
				return false;

			// Two concrete values are compared directly, or by IThemeItemRefOwner.IsStateEqual
			// when the value owns references; two non-concrete properties compare only their Ref
			// paths, so inherited and default values are not considered; a mix is never equal.
			if (IsValueConst && tp.IsValueConst)
			{
				IThemeItemRefOwner itrO = m_Value as IThemeItemRefOwner;
				return (itrO == null) ? Utils.Utils.IsEqual(m_Value, tp.m_Value) : itrO.IsStateEqual(tp.m_Value);
			}
			if (IsValueConst || tp.IsValueConst)
				return false;
			return Utils.Utils.IsRefPathEqual(Ref, tp.Ref);
		}

		#region Public properties

		/// <summary>
		/// Получить значение свойства (на самом деле возможно это конкретное значение, либо расчет его из ссылки и далее по дереву)
		/// </summary>
		public T Value
		{
			get
			{
				// Same resolution as the untyped base Value, and it throws
				// ThemePropValueNotSpecifiedException the same way.
				return (T)GetValue();
			}
			set
			{
				SetValue(value);
			}
		}

		/// <summary>
		/// Проверяет определенно ли это значение
		/// </summary>
		public override Boolean IsValueConst
		{
			get
			{
				return GetFlag(PROP_CONCRETE_VALUE_FLAG);
			}
		}
		#endregion Public properties
	}
	#endregion ThemeProp<T>

	#region ThemeContainerProp

	[EditorBrowsable(EditorBrowsableState.Never)]
	class ContainerPropState : ItemState
	{
		public List<ItemState> Children = new List<ItemState>();

		public override bool Compare(ItemState value)
		{
            var o = value as ContainerPropState;
            if (o == null)
                return false;

            if (this.Ref != o.Ref || Children.Count != o.Children.Count)
                return false;

            for (int i = 0; i != Children.Count; i++)
            {
                if (!Children[i].Compare(o.Children[i]))
                    return false;
            }

            return true;
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	abstract class ThemeContainerProp : ThemePropBase
	{
		#region Public methods
		public override void AssignValueFrom(ThemeItem source)
		{
			base.AssignValueFrom(source);
			ThemeContainerProp tc = source as ThemeContainerProp;
			if (tc == null)
			{
				return;
			}

			// нужно обработать только случай вложенных объектов в объектах, потому что при присвоении ссылки, все дочерние объекты в редакторах пропадают
			if (HasChildren && tc.HasChildren)
			{
				// если не потомки, то игнорируем присваиваемые объекты
				if (Children.Count == tc.Children.Count)
				{
					for (int i = 0; i < Children.Count; i++)
						Children[i].AssignValueFrom(tc.Children[i]);
				}
			}
		}

		/// <summary>
		/// Set property to empty state.
		/// </summary>
		public override void MakeEmpty()
		{
			// Children are emptied first, then the container's own state through the base call.
			if (HasChildren)
			{
				foreach (ThemeItem ti in Children)
					((ThemePropBase)ti).MakeEmpty();
			}
			base.MakeEmpty();
		}

		public override Boolean IsStateEqual(ThemeItem ti)
		{
			ThemeContainerProp tp = ti as ThemeContainerProp;
			if (tp == null)
				return false;

			// After the base comparison children are compared by index, which expects ti to have
			// at least as many children as this container.
			if (!base.IsStateEqual(ti))
				return false;

			if (!HasChildren)
				return true;

			// проверяем содержимое
			for (int i = 0; i < Children.Count; i++)
			{
				if (!Children[i].IsStateEqual(tp.Children[i]))
					return false;
			}
			return true;
		}
		#endregion

		#region Public properties
		public override ThemeItemAttrs Attrs
		{
			get
			{
				// InitChildren makes ThemeItemCollection deserialize into the existing children by
				// name instead of clearing and recreating them.
				return ThemeItemAttrs.InitChildren;
			}
		}

		/// <summary>
		/// Проверка всех дочерних объектов
		/// </summary>
		public override Boolean HasValue
		{
			get
			{
				// A container with no children has no value; otherwise every child must have one,
				// and the same rule shape is used by IsValueConst and IsValueDefault below.
				if (!HasChildren)
					return false;

				foreach (ThemeItem ti in Children)
				{
					if (!((ThemePropBase)ti).HasValue)
						return false;
				}
				return true;
			}
		}

		public override Boolean IsValueConst
		{
			get
			{
				if (!HasChildren)
					return false;

				foreach (ThemeItem ti in Children)
				{
					if (!((ThemePropBase)ti).IsValueConst)
						return false;
				}
				return true;
			}
		}

		public override Boolean IsValueDefault
		{
			get
			{
				if (!HasChildren)
					return false;

				foreach (ThemeItem ti in Children)
				{
					if (!((ThemePropBase)ti).IsValueDefault)
						return false;
				}
				return true;
			}
		}

		/// <summary>
		///Empty - групповой объект, который не задан через Ref и все его дочерние свойства тоже Empty.
		///Его не будет в разметочном коде
		/// </summary>
		public override Boolean IsEmpty
		{
			get
			{
				// A container with a Ref or with no children is never empty; otherwise it is empty
				// only if every child is empty.
				if (Ref != null)
					return false;
				if (!HasChildren)
					return false;

				foreach (ThemeItem ti in Children)
				{
					if (!((ThemePropBase)ti).IsEmpty)
						return false;
				}
				return true;
			}
		}
		#endregion Public properties
	}
	#endregion ThemeContainerProp
}
