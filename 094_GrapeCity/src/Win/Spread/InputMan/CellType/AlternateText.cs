/*
 * Defines the objects that hold replacement texts for special editor values (null, zero, empty
 * era) in number, time-span and date editors, plus the settings for autocomplete. Each
 * alternate-text container builds four AlternateText wrappers around editor-specific
 * implementations in its constructor. It registers the edit-time pair with the owner's
 * AlternateTextManager and the display pair with its DisplayAlternateTextManager, so editor and
 * container share the same objects. ShouldSerialize methods let the component model persist a
 * group only when its text or fore color is set. AutoComplete relays its highlight style's change
 * events, prefixing each property name with "HighlightStyle.".
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType;
using GrapeCity.Win.Views;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
	/// <summary>
	/// Holds the null and zero replacement texts of a NumberEditor, each in an edit-time and a
	/// display form, and shows them as expandable sub-properties in a property grid.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class NumberAlternateText
	{
		/// <summary>
		/// The four wrappers are created once in the constructor and never replaced, since the
		/// properties below have no setters.
		/// </summary>
		private AlternateText _null;
		private AlternateText _displayNull;
		private AlternateText _zero;
		private AlternateText _displayZero;

		/// <summary>
		/// Requires a non-null owner and throws ArgumentNullException otherwise. Zero is registered
		/// before null in each manager, and the edit-time managers are filled before the display
		/// ones. The implementation objects are unwrapped through AlternateTextImp so the managers
		/// hold the same instances this container exposes.
		/// </summary>
		internal NumberAlternateText(NumberEditor owner)
		{
			if (owner == null)
			{
				throw new ArgumentNullException("owner");
			}
			this._zero = new AlternateText(new NumberZeroAlternateText(owner));
			this._null = new AlternateText(new NumberNullAlternateText(owner));
			owner.AlternateTextManager.AlternateTexts.Add(this._zero.AlternateTextImp as GrapeCity.Win.Views.AlternateText);
			owner.AlternateTextManager.AlternateTexts.Add(this._null.AlternateTextImp as GrapeCity.Win.Views.AlternateText);
			this._displayZero = new AlternateText(new NumberZeroDisplayAlternateText(owner));
			this._displayNull = new AlternateText(new NumberNullDisplayAlternateText(owner));
			owner.DisplayAlternateTextManager.AlternateTexts.Add(this._displayZero.AlternateTextImp as GrapeCity.Win.Views.DisplayAlternateText);
			owner.DisplayAlternateTextManager.AlternateTexts.Add(this._displayNull.AlternateTextImp as GrapeCity.Win.Views.DisplayAlternateText);
		}

		/// <summary>
		/// Content visibility makes designer serialization write the sub-object's own properties
		/// instead of assigning a new object, which fits a getter-only property.
		/// </summary>
		[SRDescription("NumberAlternateText.Null")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		public AlternateText Null
		{
			get
			{
				return this._null;
			}
		}
		[SRDescription("NumberAlternateText.DisplayNull")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		public AlternateText DisplayNull
		{
			get
			{
				return this._displayNull;
			}
		}
		[SRDescription("NumberAlternateText.Zero")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		public AlternateText Zero
		{
			get
			{
				return this._zero;
			}
		}
		[SRDescription("NumberAlternateText.DisplayZero")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		public AlternateText DisplayZero
		{
			get
			{
				return this._displayZero;
			}
		}

		#region ShouldSerialize

		/// <summary>
		/// True when either the text or the fore color needs persisting. For example, a changed
		/// ForeColor with default text still yields true, so the whole Null group is written.
		/// </summary>
		internal bool ShouldSerializeNull()
		{
			return this.Null.ShouldSerializeText() || this.Null.ShouldSerializeForeColor();
		}

		internal bool ShouldSerializeDisplayNull()
		{
			return this.DisplayNull.ShouldSerializeText() || this.DisplayNull.ShouldSerializeForeColor();
		}
		internal bool ShouldSerializeZero()
		{
			return this.Zero.ShouldSerializeText() || this.Zero.ShouldSerializeForeColor();
		}

		internal bool ShouldSerializeDisplayZero()
		{
			return this.DisplayZero.ShouldSerializeText() || this.DisplayZero.ShouldSerializeForeColor();
		}
		#endregion

	}
	/// <summary>
	/// Same layout as NumberAlternateText, but backed by TimeSpanEditor-specific implementations
	/// and registered with a TimeSpanEditor's managers.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class TimeSpanAlternateText
	{
		private AlternateText _null;
		private AlternateText _displayNull;
		private AlternateText _zero;
		private AlternateText _displayZero;

		/// <summary>
		/// Rejects a null owner, then registers zero before null, with the edit-time pair first and
		/// the display pair second.
		/// </summary>
		internal TimeSpanAlternateText(TimeSpanEditor owner)
		{
			if (owner == null)
			{
				throw new ArgumentNullException("owner");
			}
			this._zero = new AlternateText(new TimeSpanZeroAlternateText(owner));
			this._null = new AlternateText(new TimeSpanNullAlternateText(owner));
			owner.AlternateTextManager.AlternateTexts.Add(this._zero.AlternateTextImp as GrapeCity.Win.Views.AlternateText);
			owner.AlternateTextManager.AlternateTexts.Add(this._null.AlternateTextImp as GrapeCity.Win.Views.AlternateText);
			this._displayZero = new AlternateText(new TimeSpanZeroDisplayAlternateText(owner));
			this._displayNull = new AlternateText(new TimeSpanNullDisplayAlternateText(owner));
			owner.DisplayAlternateTextManager.AlternateTexts.Add(this._displayZero.AlternateTextImp as GrapeCity.Win.Views.DisplayAlternateText);
			owner.DisplayAlternateTextManager.AlternateTexts.Add(this._displayNull.AlternateTextImp as GrapeCity.Win.Views.DisplayAlternateText);
		}

		[SRDescription("TimeSpanAlternateText.Null")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		public AlternateText Null
		{
			get
			{
				return this._null;
			}
		}
		[SRDescription("TimeSpanAlternateText.DisplayNull")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		public AlternateText DisplayNull
		{
			get
			{
				return this._displayNull;
			}
		}
		[SRDescription("TimeSpanAlternateText.Zero")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		public AlternateText Zero
		{
			get
			{
				return this._zero;
			}
		}
		[SRDescription("TimeSpanAlternateText.DisplayZero")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		public AlternateText DisplayZero
		{
			get
			{
				return this._displayZero;
			}
		}

		#region ShouldSerialize

		/// <summary>
		/// True if Null has either a text or a fore color to persist.
		/// </summary>
		internal bool ShouldSerializeNull()
		{
			return this.Null.ShouldSerializeText() || this.Null.ShouldSerializeForeColor();
		}

		internal bool ShouldSerializeDisplayNull()
		{
			return this.DisplayNull.ShouldSerializeText() || this.DisplayNull.ShouldSerializeForeColor();
		}
		internal bool ShouldSerializeZero()
		{
			return this.Zero.ShouldSerializeText() || this.Zero.ShouldSerializeForeColor();
		}

		internal bool ShouldSerializeDisplayZero()
		{
			return this.DisplayZero.ShouldSerializeText() || this.DisplayZero.ShouldSerializeForeColor();
		}
		#endregion

	}
	/// <summary>
	/// Date counterpart: an empty-era text replaces the zero text, because a date has no zero
	/// value. It pairs with null in the same edit-time and display layout.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class DateAlternateText
	{
		private AlternateText _null;
		private AlternateText _displayNull;
		private AlternateText _emptyEra;
		private AlternateText _displayEmptyEra;

		/// <summary>
		/// Rejects a null owner. The empty-era entry is added to each manager before the null
		/// entry.
		/// </summary>
		internal DateAlternateText(DateEditor owner)
		{
			if (owner == null)
			{
				throw new ArgumentNullException("owner");
			}
			this._emptyEra = new AlternateText(new DateEmptyEraAlternateText(owner));
			this._null = new AlternateText(new DateNullAlternateText(owner));
			owner.AlternateTextManager.AlternateTexts.Add(this._emptyEra.AlternateTextImp as GrapeCity.Win.Views.AlternateText);
			owner.AlternateTextManager.AlternateTexts.Add(this._null.AlternateTextImp as GrapeCity.Win.Views.AlternateText);
			this._displayEmptyEra = new AlternateText(new DateEmptyEraDisplayAlternateText(owner));
			this._displayNull = new AlternateText(new DateNullDisplayAlternateText(owner));
			owner.DisplayAlternateTextManager.AlternateTexts.Add(this._displayEmptyEra.AlternateTextImp as GrapeCity.Win.Views.DisplayAlternateText);
			owner.DisplayAlternateTextManager.AlternateTexts.Add(this._displayNull.AlternateTextImp as GrapeCity.Win.Views.DisplayAlternateText);
		}

		[SRDescription("DateAlternateText.Null")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		public AlternateText Null
		{
			get
			{
				return this._null;
			}
		}
		[SRDescription("DateAlternateText.DisplayNull")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		public AlternateText DisplayNull
		{
			get
			{
				return this._displayNull;
			}
		}
		[SRDescription("DateAlternateText.EmptyEra")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		public AlternateText EmptyEra
		{
			get
			{
				return this._emptyEra;
			}
		}
		[SRDescription("DateAlternateText.DisplayEmptyEra")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		public AlternateText DisplayEmptyEra
		{
			get
			{
				return this._displayEmptyEra;
			}
		}

		#region ShouldSerialize

		internal bool ShouldSerializeNull()
		{
			return this.Null.ShouldSerializeText() || this.Null.ShouldSerializeForeColor();
		}

		internal bool ShouldSerializeDisplayNull()
		{
			return this.DisplayNull.ShouldSerializeText() || this.DisplayNull.ShouldSerializeForeColor();
		}

		/// <summary>
		/// Virtual so a subclass can stop the empty-era group from being persisted while still
		/// constructing it.
		/// </summary>
		internal virtual bool ShouldSerializeEmptyEra()
		{
			return this.EmptyEra.ShouldSerializeText() || this.EmptyEra.ShouldSerializeForeColor();
		}

		internal virtual bool ShouldSerializeDisplayEmptyEra()
		{
			return this.DisplayEmptyEra.ShouldSerializeText() || this.DisplayEmptyEra.ShouldSerializeForeColor();
		}
		#endregion
	}
	/// <summary>
	/// Reuses the date container for time editors. The base constructor still creates and registers
	/// both empty-era texts, but this class hides them from browsing and serialization.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	internal class TimeAlternateText : DateAlternateText
	{
		internal TimeAlternateText(DateEditor owner)
			: base(owner)
		{
		}

		/// <summary>
		/// The new modifier hides the base property only to attach Hidden and non-browsable
		/// attributes. The getter still returns the same object the base class created.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[NotifyParentProperty(true)]
		public new AlternateText EmptyEra
		{
			get
			{
				return base.EmptyEra;
			}
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[NotifyParentProperty(true)]
		public new AlternateText DisplayEmptyEra
		{
			get
			{
				return base.DisplayEmptyEra;
			}
		}

		#region ShouldSerialize

		/// <summary>
		/// Always false, so empty-era values are never written for a time editor, whatever they
		/// hold.
		/// </summary>
		internal override bool ShouldSerializeEmptyEra()
		{
			return false;
		}

		internal override bool ShouldSerializeDisplayEmptyEra()
		{
			return false;
		}
		#endregion

	}
	/// <summary>
	/// Autocomplete settings that raise the internal PropertyChanged event only when an assigned
	/// value differs from the current one.
	/// </summary>
	public class AutoComplete
	{
		/// <summary>
		/// Null means no font was chosen. The getter then reports Control.DefaultFont, and the
		/// ShouldSerialize check relies on this field staying null.
		/// </summary>
		Font _candidateListItemFont;
		bool _highlightMatchedText;
		AutoCompleteMatchingMode _matchingMode;
		AutoCompleteHighlightStyle _highlightStyle;

		[SRDescription("AutoComplete.CandidateListItemFont")]
		[SRCategory("Category.Appearance")]
		public Font CandidateListItemFont
		{
			// Never returns null: an unset or reset font reads as Control.DefaultFont.
			get
			{
				return this._candidateListItemFont ?? Control.DefaultFont;
			}
			set
			{
				if (this._candidateListItemFont != value)
				{
					this._candidateListItemFont = value;
					NotifyPropertyChanged("CandidateListItemFont");
				}
			}
		}
		[SRDescription("AutoComplete.HighlightMatchedText")]
		[SRCategory("Category.Behavior")]
		[DefaultValue(false)]
		public bool HighlightMatchedText
		{
			get
			{
				return this._highlightMatchedText;
			}
			set
			{
				if (this._highlightMatchedText != value)
				{
					this._highlightMatchedText = value;
					NotifyPropertyChanged("HighlightMatchedText");
				}
			}
		}
		[SRDescription("AutoComplete.MatchingMode")]
		[SRCategory("Category.Behavior")]
		[DefaultValue(AutoCompleteMatchingMode.MatchStartWith)]
		public AutoCompleteMatchingMode MatchingMode
		{
			get
			{
				return this._matchingMode;
			}
			set
			{
				// Validation happens before the comparison, so an undefined value such as
				// (AutoCompleteMatchingMode)99 throws InvalidEnumArgumentException and leaves the
				// current mode unchanged.
				if (!Enum.IsDefined(typeof(AutoCompleteMatchingMode), value))
				{
					throw new InvalidEnumArgumentException("value", (int)value, typeof(AutoCompleteMatchingMode));
				}
				if (this._matchingMode != value)
				{
					this._matchingMode = value;
					NotifyPropertyChanged("MatchingMode");
				}
			}
		}
		[SRDescription("AutoComplete.HighlightStyle")]
		[SRCategory("Category.Appearance")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public AutoCompleteHighlightStyle HighlightStyle
		{
			// Created lazily and subscribed at once, so callers never receive null and changes
			// inside the style are always relayed. Setting null and reading again yields a fresh
			// default style.
			get
			{
				if (this._highlightStyle == null)
				{
					this._highlightStyle = new AutoCompleteHighlightStyle();
					this._highlightStyle.PropertyChanged += OnHighlightStylePropertyChanged;
				}
				return this._highlightStyle;
			}
			set
			{
				// The old style is unsubscribed before the swap so its later edits no longer reach
				// this object. The new one is subscribed so its edits do.
				if (this._highlightStyle != value)
				{
					if (this._highlightStyle != null)
					{
						this._highlightStyle.PropertyChanged -= OnHighlightStylePropertyChanged;
					}
					this._highlightStyle = value;
					if (this._highlightStyle != null)
					{
						this._highlightStyle.PropertyChanged += OnHighlightStylePropertyChanged;
					}
					NotifyPropertyChanged("HighlightStyle");
				}
			}
		}

		/// <summary>
		/// Relays a nested change under a dotted name. For example, a ForeColor change on the style
		/// is reported as "HighlightStyle.ForeColor".
		/// </summary>
		void OnHighlightStylePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			NotifyPropertyChanged(string.Format("HighlightStyle.{0}", e.PropertyName));
		}

		internal event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Virtual so a subclass can intercept every notification, including the relayed
		/// highlight-style ones.
		/// </summary>
		internal virtual void NotifyPropertyChanged(string propertyName)
		{
			OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
		}
		void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			// With no subscribers, a change is stored silently.
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, e);
			}
		}

		/// <summary>
		/// Checks the field rather than the property, so the Control.DefaultFont fallback is never
		/// persisted.
		/// </summary>
		internal bool ShouldSerializeCandidateListItemFont()
		{
			return this._candidateListItemFont != null;
		}

		/// <summary>
		/// Goes through the setter, so a previously set font raises CandidateListItemFont on reset.
		/// </summary>
		internal void ResetCandidateListItemFont()
		{
			this.CandidateListItemFont = null;
		}

		/// <summary>
		/// Reading HighlightStyle here may create the default style as a side effect. The result is
		/// true if the style has its own font or a non-empty fore or back color.
		/// </summary>
		internal bool ShouldSerializeHighlightStyle()
		{
			return this.HighlightStyle.ShouldSerializeFont()
				|| this.HighlightStyle.ForeColor != Color.Empty
				|| this.HighlightStyle.BackColor != Color.Empty;
		}

		/// <summary>
		/// Clearing through the setter unsubscribes the old style and raises HighlightStyle. The
		/// next read then builds a new default style.
		/// </summary>
		internal void ResetHighlightStyle()
		{
			this.HighlightStyle = null;
		}
	}

	/// <summary>
	/// Highlight appearance for matched text. Empty colors and a null font mean nothing was set,
	/// and the font falls back to Control.DefaultFont when read.
	/// </summary>
	public class AutoCompleteHighlightStyle
	{
		Color _backColor = Color.Empty;
		Color _foreColor = Color.Empty;
		Font _font = null;

		[SRDescription("AutoCompleteHighlightStyle.BackColor")]
		[SRCategory("Category.Appearance")]
		[DefaultValue(typeof(Color), "Empty")]
		public Color BackColor
		{
			get
			{
				return this._backColor;
			}
			set
			{
				if (this._backColor != value)
				{
					this._backColor = value;
					NotifyPropertyChanged("BackColor");
				}
			}
		}
		[SRDescription("AutoCompleteHighlightStyle.ForeColor")]
		[SRCategory("Category.Appearance")]
		[DefaultValue(typeof(Color), "Empty")]
		public Color ForeColor
		{
			get
			{
				return this._foreColor;
			}
			set
			{
				if (this._foreColor != value)
				{
					this._foreColor = value;
					NotifyPropertyChanged("ForeColor");
				}
			}
		}
		[SRDescription("AutoCompleteHighlightStyle.Font")]
		[SRCategory("Category.Appearance")]
		public Font Font
		{
			get
			{
				// Like CandidateListItemFont, this never returns null. The stored field, not this
				// getter, decides serialization.
				return this._font ?? Control.DefaultFont;
			}
			set
			{
				// Assigning the current value raises nothing, which avoids redundant relays
				// through AutoComplete.
				if (this._font != value)
				{
					this._font = value;
					NotifyPropertyChanged("Font");
				}
			}
		}

		void NotifyPropertyChanged(string propertyName)
		{
			OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
		}

		void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, e);
			}
		}

		internal event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// True only when a font was explicitly assigned.
		/// </summary>
		internal bool ShouldSerializeFont()
		{
			return this._font != null;
		}

		/// <summary>
		/// Writes the field directly instead of using the setter, so no PropertyChanged is raised
		/// and AutoComplete receives no relayed change for this reset.
		/// </summary>
		internal void ResetFont()
		{
			this._font = null;
		}
	}

}
