namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using GrapeCity.Win.Views;
	using GrapeCity.Win.Text;
	using System.ComponentModel;
	using System.Collections.Generic;

	/// <summary>
	/// Represent a display field which use to display the content.
	/// </summary>
	public abstract class DisplayField : INamedObject
	{
        /// <summary>
        /// Initialize a new instance of <see cref="DisplayField"/>
        /// </summary>
        public DisplayField()
		{
		}

		#region Paint

		/// <summary>
		/// The paint event of <see cref="DisplayField"/>.
		/// </summary>
		public event PaintEventHandler Paint;

		private void DisplayFieldImp_Paint(object sender, GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs e)
		{
			if (Paint != null)
			{
				// Saves and restores the graphics state around user handlers, so clip or transform
				// changes made in Paint do not leak into later drawing.
				var state = e.Context.GdiplusGraphics.Save();
					Paint(this, new PaintEventArgs(e.Context.GdiplusGraphics, e.ClipRectangle));
				e.Context.GdiplusGraphics.Restore(state);
			}
		}

		#endregion Paint

		#region DisplayFieldImp

		private GrapeCity.Win.Views.DisplayField _displayFieldImp;

		internal GrapeCity.Win.Views.DisplayField DisplayFieldImp
		{
			get { return _displayFieldImp; }
			set
			{
				if (value == null) { throw new ArgumentNullException(nameof(value)); }
				if (value != _displayFieldImp)
				{
					if (_displayFieldImp != null)
					{
						_displayFieldImp.Paint -= new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventHandler(DisplayFieldImp_Paint);
						_displayFieldImp = null;
					}
					_displayFieldImp = value;
					_displayFieldImp.Paint += new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventHandler(DisplayFieldImp_Paint);
				}
			}
		}

		#endregion DisplayFieldImp

		#region Property

		/// <summary>
		/// Gets or sets the background color of the <see cref="DisplayField"/>.
		/// </summary>
		[SRDescription("DisplayField.BackColor")]
		[DefaultValue(typeof(Color), "Transparent")]
		public Color BackColor
		{
			get { return this.DisplayFieldImp.BackColor; }
			set { this.DisplayFieldImp.BackColor = value; }
		}

		/// <summary>
		/// Gets or sets the foreground color of the <see cref="DisplayField"/>.
		/// </summary>
		[SRDescription("DisplayField.ForeColor")]
		public Color ForeColor
		{
			get { return this.DisplayFieldImp.ForeColor; }
			set { this.DisplayFieldImp.ForeColor = value; }
		}

		/// <summary>
		/// Gets or sets the font of the text displayed by the <see cref="DisplayField"/>
		/// </summary>
		[SRDescription("DisplayField.Font")]
		public Font Font
		{
			get { return this.DisplayFieldImp.Font; }
			set { this.DisplayFieldImp.Font = value; }
		}

		/// <summary>
		/// Gets or sets the opacity of fields,the value between 0 and 1
		/// </summary>
		[DefaultValue(1d)]
		internal double Opacity
		{
			get { return this.DisplayFieldImp.Opacity; }
			set
			{
				// Clamps the value to the range 0 to 1 instead of throwing. Example: 1.5 is stored
				// as 1 and -0.2 is stored as 0.
				if (value > 1)
				{
					value = 1;
				}
				else if (value < 0)
				{
					value = 0;
				}
				this.DisplayFieldImp.Opacity = value;
			}
		}

		/// <summary>
		/// Gets the height and width of the <see cref="DisplayField"/>.
		/// </summary>
		[Browsable(false)]
		public Size Size
		{
			get { return this.DisplayFieldImp.Size; }
		}

		/// <summary>
		/// Gets or sets the space between <see cref="DisplayField"/> and other fields.
		/// </summary>
		[SRDescription("DisplayField.Margin")]
		[DefaultValue(typeof(Padding), "0,0,0,0")]
		public Padding Margin
		{
			get { return this.DisplayFieldImp.Margin; }
			set { this.DisplayFieldImp.Margin = value; }
		}

		/// <summary>
		/// Gets or sets the spacing between the container and the field
		/// </summary>
		[SRDescription("DisplayField.Padding")]
		[DefaultValue(typeof(Padding), "0,0,0,0")]
		public Padding Padding
		{
			get { return this.DisplayFieldImp.Padding; }
			set { this.DisplayFieldImp.Padding = value; }
		}

		/// <summary>
		/// Gets the text of the <see cref="DisplayField"/>
		/// </summary>
		[SRDescription("DisplayField.Text")]
		[DefaultValue("")]
		[Browsable(false)]
		public string Text
		{
			get { return this.DisplayFieldImp.Text; }
		}

		/// <summary>
		/// Converts the specified screen coordinates to coordinates relative to the location of the field.
		/// </summary>
		/// <param name="point"><see cref="Point"/> representing the screen coordinates to convert.</param>
		/// <returns></returns>
		public Point PointContainerToField(Point point)
		{
			return this.DisplayFieldImp.PointContainerToField(point);
		}

		/// <summary>
		/// Converts the specified coordinates to screen coordinates relative to the <see cref="DisplayField"/>.
		/// </summary>
		/// <param name="point"><see cref="Point"/> representing the coordinates to convert.</param>
		/// <returns></returns>
		public Point PointFieldToContainer(Point point)
		{
			return this.DisplayFieldImp.PointFieldToContainer(point);
		}
		#endregion Property

		#region VisualStyle
		internal bool ShouldSerializeFont()
		{
			return this.DisplayFieldImp.ShouldSerializeFont();
		}
		/// <summary>
		/// Clears the font of the <see cref="DisplayField"/>
		/// </summary>
		public void ResetFont()
		{
			this.DisplayFieldImp.ResetFont();
		}

		internal bool ShouldSerializeForeColor()
		{
			return this.DisplayFieldImp.ShouldSerializeForeColor();
		}
		/// <summary>
		/// Clears the forecolor of the <see cref="DisplayField"/>
		/// </summary>
		public void ResetForeColor()
		{
			this.DisplayFieldImp.ResetForeColor();
		}
		#endregion VisualStyle

		#region Name
		string _name = string.Empty;

		/// <summary>
		/// Gets or sets the name of the component.
		/// </summary>
		[DefaultValue("")]
		[SRDescription("DisplayField.Name")]
		public string Name
		{
			get { return _name; }
			set
			{
				// Null is rejected and the empty string is the default, so Name is never null.
				if (value == null)
				{
					throw new ArgumentNullException(nameof(value));
				}
				_name = value;
			}
		}
		#endregion Name
	}

	/// <summary>
	/// Define the collection of <see cref="DisplayField"/>.
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public class DisplayFieldCollection<T> : NamedObjectCollection<T> where T : DisplayField
	{
		private GrapeCity.Win.Views.DisplayFieldCollection _displayFieldImps;

		internal DisplayFieldCollection(GrapeCity.Win.Views.DisplayFieldCollection displayFieldImps)
		{
			if (displayFieldImps == null) { throw new ArgumentNullException(nameof(displayFieldImps)); }
			_displayFieldImps = displayFieldImps;
		}

		internal GrapeCity.Win.Views.DisplayFieldCollection DisplayFieldImps
		{
			get
			{
				return _displayFieldImps;
			}
		}

		#region List

		/// <summary>
		/// Is being called when an item was inserted.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="value"></param>
		protected override void OnInsertComplete(int index, object value)
		{
			// Keeps the inner implementation collection in step with this list at the same index.
			// This only works while both lists change through these hooks.
			DisplayFieldImps.Insert(index, (value as DisplayField).DisplayFieldImp);
			base.OnInsertComplete(index, value);
		}

		/// <summary>
		/// Is being called when some objects added after.
		/// </summary>
		/// <param name="value"></param>
		protected override void OnAddRangeComplete(object[] value)
		{
			var values = new GrapeCity.Win.Views.DisplayField[value.Length];
			for (int i = 0; i < value.Length; i++)
			{
				values[i] = (value[i] as DisplayField).DisplayFieldImp;
			}
			DisplayFieldImps.AddRange(values);
			base.OnAddRangeComplete(value);
		}

		/// <summary>
		/// Is being called when some item was converted.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="oldValue"></param>
		/// <param name="newValue"></param>
		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			DisplayFieldImps[index] = (newValue as DisplayField).DisplayFieldImp;
			base.OnSetComplete(index, oldValue, newValue);
		}

		/// <summary>
		/// Is being called when removed the items of collection.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="value"></param>
		protected override void OnRemoveComplete(int index, object value)
		{
			// Removes by value, not by index, so it depends on each implementation appearing only
			// once, which the owner check in OnValidateNewItems enforces.
			DisplayFieldImps.Remove((value as DisplayField).DisplayFieldImp);
			base.OnRemoveComplete(index, value);
		}

		/// <summary>
		/// Is being called when clear the collection.
		/// </summary>
		protected override void OnClearComplete()
		{
			DisplayFieldImps.Clear();
			base.OnClearComplete();
		}

		/// <summary>
		/// Validate:is being called when some objects are added.
		/// </summary>
		/// <param name="value"></param>
		protected override void OnAddRange(object[] value)
		{
			// Validation runs before the base list changes, so an invalid item in a range throws
			// before anything is added, and the inner field list stays in step.
			OnValidateNewItems(null, value);
			base.OnAddRange(value);
		}

		/// <summary>
		/// Validate:is being called when an object is inserted.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="value"></param>
		protected override void OnInsert(int index, object value)
		{
			OnValidateNewItems(null, new object[] { value });
			base.OnInsert(index, value);
		}

		/// <summary>
		/// Validate:is being called when an object is converted.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="oldValue"></param>
		/// <param name="newValue"></param>
		protected override void OnSet(int index, object oldValue, object newValue)
		{
			OnValidateNewItems(oldValue, new object[] { newValue });
			base.OnSet(index, oldValue, newValue);
		}

		/// <summary>
		/// When add new elements or convert element, verify whether the new elements are valid.
		/// </summary>
		/// <param name="oldItem"><strong>null</strong> when add,otherwise is the old element when convert again.</param>
		/// <param name="newItems">Elements which been added or converted </param>
		protected virtual void OnValidateNewItems(object oldItem, object[] newItems)
		{
			// A field whose implementation already has an Owner cannot be added again. The message
			// tells apart a field already in this same owner from one that belongs to another
			// collection. Items that are not DisplayField are skipped here.
			foreach (var item in newItems)
			{
				var titem = item as DisplayField;
				if (titem != null && titem.DisplayFieldImp.Owner != null)
				{
					if (titem.DisplayFieldImp.Owner == DisplayFieldImps.Owner)
					{
						throw new InvalidOperationException(SR.GetString("ArgumentException.CanNotAddTwice", titem.GetType().Name));
					}
					else
					{
						throw new InvalidOperationException(SR.GetString("ArgumentException.CanNotAddInTwoCollection", titem.GetType().Name));
					}
				}
			}
		}
		#endregion List
	}

	/// <summary>
	/// Presents a collection of <see cref="DateDisplayField"/> objects.
	/// </summary>
	public class DateTimeDisplayFieldCollection : DisplayFieldCollection<DateDisplayField>
	{
		internal DateTimeDisplayFieldCollection(GrapeCity.Win.Views.DateDisplayFieldCollection fieldImps) : base(fieldImps) { }

		/// <summary>
		/// Creates the <see cref="DateDisplayField"/> based on a given pattern, and adds them to the collection.
		/// </summary>
		/// <param name="format">The format pattern.</param>
		public void AddRange(string format)
		{
			base.AddRange(DateDisplayFieldsBuilder.BuildFields(format));
		}
	}
	/// <summary>
	/// Presents a collection of <see cref="TimeSpanDisplayField"/> objects.
	/// </summary>
	public class TimeSpanDisplayFieldCollection : DisplayFieldCollection<TimeSpanDisplayField>
	{
		internal TimeSpanDisplayFieldCollection(GrapeCity.Win.Views.TimeSpanDisplayFieldCollection fieldImps) : base(fieldImps) { }

		/// <summary>
		/// Creates the <see cref="TimeSpanDisplayField"/> based on a given pattern, and adds them to the collection.
		/// </summary>
		/// <param name="format">The pattern from which to create the <see cref="TimeSpanDisplayField"/>.</param>
		public void AddRange(string format)
		{
			// Goes through a virtual core method so internal subclasses can change how a pattern
			// becomes fields.
			this.AddRangeCore(format);
		}

		internal virtual void AddRangeCore(string format)
		{
			base.AddRange(TimeSpanDisplayFieldsBuilder.BuildFields(format));
		}

		/// <summary>
		/// Creates the <see cref="TimeSpanDisplayField"/> based on the given format settings, and adds them to the collection.
		/// </summary>
		/// <param name="pattern">The pattern from which to create the <see cref="TimeSpanDisplayField"/>.</param>
		public void AddRange(string pattern, int decimalPlaces, char decimalPoint, string positivePrefix, string positiveSuffix, string negativePrefix, string negativeSuffix)
		{
			this.AddRangeCore(pattern, decimalPlaces, decimalPoint, positivePrefix, positiveSuffix, negativePrefix, negativeSuffix);
		}

		internal virtual void AddRangeCore(string pattern, int decimalPlaces, char decimalPoint, string positivePrefix, string positiveSuffix, string negativePrefix, string negativeSuffix)
		{
			base.AddRange(TimeSpanDisplayFieldsBuilder.BuildFields(pattern, decimalPlaces, decimalPoint, positivePrefix, positiveSuffix, negativePrefix, negativeSuffix));
		}

		/// <summary>
		/// When add new elements or convert element, verify whether the new elements are valid.
		/// </summary>
		/// <param name="oldItem"><strong>null</strong> when add,otherwise is the old element when convert again.</param>
		/// <param name="newItems">Elements which been added or converted </param>
		protected override void OnValidateNewItems(object oldItem, object[] newItems)
		{
			base.OnValidateNewItems(oldItem, newItems);
			ValidateNewItemsType(oldItem, newItems);
		}

		/// <summary>
		/// Allows at most one TimeSpanDecimalDisplayField in the collection. Two decimal fields
		/// among the new items throw even when the collection is empty, because count reaches 2
		/// before the existing items are checked.
		/// </summary>
		internal virtual void ValidateNewItemsType(object oldItem, object[] newItems)
		{
			int count = 0;
			for (int i = 0; i < newItems.Length; i++)
			{
				if (newItems[i] is TimeSpanDecimalDisplayField)
				{
					count += 1;
				}
			}
			if (count > 0)
			{
				// Counts existing TimeSpanDecimalDisplayField items on top of the new ones,
				// skipping the item being replaced, so a Set that swaps one decimal field for
				// another is not rejected. Example: one decimal field is present and a Set puts a
				// new one in its place; the count stays 1 and no exception is thrown.
				for (int i = 0; i < this.InnerList.Count; i++)
				{
					var field = this.InnerList[i] as TimeSpanDecimalDisplayField;
					if (field != null && field != oldItem)
					{
						count += 1;
					}
				}
				if (count > 1)
				{
					throw new InvalidOperationException(SR.GetString("InvalidOperationException.ExistTheSameTypeInCollection", nameof(TimeSpanDecimalDisplayField)));
				}
			}
		}
	}

	/// <summary>
	/// Presents a collection of <see cref="NumberDisplayField"/> objects.
	/// </summary>
	public sealed class NumberDisplayFieldCollection : DisplayFieldCollection<NumberDisplayField>
	{
		internal NumberDisplayFieldCollection(GrapeCity.Win.Views.NumberDisplayFieldCollection fieldImps) : base(fieldImps) { }

		/// <summary>
		/// Creates the <see cref="NumberDisplayField"/> based on a given pattern, and adds them to the collection.
		/// </summary>
		/// <param name="format"></param>
		public void AddRange(string format)
		{
			base.AddRange(NumberDisplayFieldsBuilder.BuildFields(format));
		}

		/// <summary>
		/// Creates the <see cref="NumberDisplayField"/> based on the given pattern and affixes, and adds them to the collection.
		/// </summary>
		/// <param name="pattern"></param>
		public void AddRange(string pattern, string positivePrefix, string positiveSuffix, string negativePrefix, string negativeSuffix)
		{
			base.AddRange(NumberDisplayFieldsBuilder.BuildFields(pattern, positivePrefix, positiveSuffix, negativePrefix, negativeSuffix));
		}

		/// <summary>
		/// When add new elements or convert element, verify whether the new elements are valid.
		/// </summary>
		/// <param name="oldItem"><strong>null</strong> when add,otherwise is the old element when convert again.</param>
		/// <param name="newItems">Elements which been added or converted </param>
		protected override void OnValidateNewItems(object oldItem, object[] newItems)
		{
			// Runs the owner check first, so a field that already belongs to a collection fails
			// with the add-twice or two-collections message before any type check.
			base.OnValidateNewItems(oldItem, newItems);
			int count = 0;
			for (int i = 0; i < newItems.Length; i++)
			{
				if (newItems[i] is NumberDecimalPartDisplayField)
				{
					count += 1;
				}
			}
			if (count > 0)
			{
				// Same rule as the time-span collection, here for NumberDecimalPartDisplayField:
				// oldItem is excluded, so replacing the only decimal part is allowed, while a
				// second one from either source throws.
				for (int i = 0; i < this.InnerList.Count; i++)
				{
					var field = this.InnerList[i] as NumberDecimalPartDisplayField;
					if (field != null && field != oldItem)
					{
						count += 1;
					}
				}
				if (count > 1)
				{
					throw new InvalidOperationException(SR.GetString("InvalidOperationException.ExistTheSameTypeInCollection", nameof(NumberDecimalPartDisplayField)));
				}
			}
		}
	}

	internal sealed class DateDisplayFieldCollection : DateTimeDisplayFieldCollection
	{
		internal DateDisplayFieldCollection(GrapeCity.Win.Views.DateDisplayFieldCollection fieldImps) : base(fieldImps) { }

		/// <summary>
		/// When add new elements or convert element, verify whether the new elements are valid.
		/// </summary>
		/// <param name="oldItem"><strong>null</strong> when add,otherwise is the old element when convert again.</param>
		/// <param name="newItems">Elements which been added or converted </param>
		protected override void OnValidateNewItems(object oldItem, object[] newItems)
		{
			base.OnValidateNewItems(oldItem, newItems);
			var fieldTypes = new List<Type>();
			for (int i = 0; i < newItems.Length; i++)
			{
				if (newItems[i] is DateInputDisplayField)
				{
					fieldTypes.Add(newItems[i].GetType());
				}
			}
			if (fieldTypes.Count > 0)
			{
				for (int i = 0; i < fieldTypes.Count; i++)
				{
					var type = fieldTypes[i];
					// A date-only collection forbids the time-of-day field types. Only
					// DateInputDisplayField items are collected, so other display fields pass
					// through this check.
					if (type == typeof(DateAmPmDisplayField)
						|| type == typeof(DateHourDisplayField)
						|| type == typeof(DateMinuteDisplayField)
						|| type == typeof(DateSecondDisplayField)
						|| type == typeof(DateShortHourDisplayField))
					{
						throw new InvalidOperationException(SR.GetString("InvalidOperationException.NotAllowedFieldType", type.Name, typeof(GcDate).Name));
					}
				}
			}
		}
	}

	internal sealed class TimeDisplayFieldCollection : DateTimeDisplayFieldCollection
	{
		internal TimeDisplayFieldCollection(GrapeCity.Win.Views.DateDisplayFieldCollection fieldImps) : base(fieldImps) { }

		/// <summary>
		/// When add new elements or convert element, verify whether the new elements are valid.
		/// </summary>
		/// <param name="oldItem"><strong>null</strong> when add,otherwise is the old element when convert again.</param>
		/// <param name="newItems">Elements which been added or converted </param>
		protected override void OnValidateNewItems(object oldItem, object[] newItems)
		{
			base.OnValidateNewItems(oldItem, newItems);
			var fieldTypes = new List<Type>();
			for (int i = 0; i < newItems.Length; i++)
			{
				if (newItems[i] is DateInputDisplayField)
				{
					fieldTypes.Add(newItems[i].GetType());
				}
			}
			if (fieldTypes.Count > 0)
			{
				for (int i = 0; i < fieldTypes.Count; i++)
				{
					var type = fieldTypes[i];
					// A time-only collection forbids the calendar field types, which are the
					// counterpart of the list in DateDisplayFieldCollection.
					if (type == typeof(DateYearDisplayField)
						|| type == typeof(DateEraDisplayField)
						|| type == typeof(DateEraYearDisplayField)
						|| type == typeof(DateMonthDisplayField)
						|| type == typeof(DateDayDisplayField)
						|| type == typeof(DateSystemFormatDisplayField)
						|| type == typeof(DateADDisplayField)
						|| type == typeof(DateWeekdayDisplayField))
					{
						throw new InvalidOperationException(SR.GetString("InvalidOperationException.NotAllowedFieldType", type.Name, typeof(GcTime).Name));
					}
				}
			}
		}
	}

	#region Field

	/// <summary>
	/// Defines the field of <see cref="GcMaskedEdit"/>,<see cref="GcDate"/>,<see cref="GcTime"/>,<see cref="GcTimeSpan"/>,<see cref="GcNumber"/>.
	/// </summary>
	public abstract class Field : INamedObject
	{
		private TextLayoutProxy _textLayoutProxy;

		/// <summary>
		/// Initialize a new <see cref="Field"/> instance.
		/// </summary>
		public Field()
		{
			// The proxy is created once per Field and re-registered with each implementation it is
			// given. Its layout calls go through this Field's virtual CharPositionToX and
			// XToCharPosition, so subclasses can override them.
			_textLayoutProxy = new TextLayoutProxy(this);
		}

		#region event

		/// <summary>
		/// Occurs when the <see cref="Field"/> be focused.
		/// </summary>
		[SRDescription("Field.Enter")]
		public event EventHandler Enter;

		/// <summary>
		/// Occurs when the <see cref="Field"/> be focused out.
		/// </summary>
		[SRDescription("Field.Leave")]
		public event EventHandler Leave;

		/// <summary>
		/// The paint event of <see cref="Field"/>.
		/// </summary>
		[SRDescription("Field.Paint")]
		public event PaintEventHandler Paint;

		#endregion event

		#region FieldImp

		private GrapeCity.Win.Views.Field _fieldImp;

		internal GrapeCity.Win.Views.Field FieldImp
		{
			get { return _fieldImp; }
			set
			{
				// Switching implementations moves all three event handlers and the layout proxy
				// together. Leaving any one of them on the old implementation would make it keep
				// raising events for, or laying out, this field.
				if (value == null) { throw new ArgumentNullException(nameof(value)); }
				if (value != _fieldImp)
				{
					if (_fieldImp != null)
					{
						_fieldImp.Paint -= new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventHandler(FieldImp_Paint);
						_fieldImp.GotFocus -= new EventHandler(FieldImp_GotFocus);
						_fieldImp.LostFocus -= new EventHandler(FieldImp_LostFocus);
						_fieldImp.Specialities.Remove(_textLayoutProxy);
						_fieldImp = null;
					}
					_fieldImp = value;
					_fieldImp.Paint += new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventHandler(FieldImp_Paint);
					_fieldImp.GotFocus += new EventHandler(FieldImp_GotFocus);
					_fieldImp.LostFocus += new EventHandler(FieldImp_LostFocus);
					_fieldImp.Specialities.Add(_textLayoutProxy);
				}
			}
		}

		#endregion FieldImp

		#region property

		/// <summary>
		/// Gets or sets the background color of the <see cref="Field"/>.
		/// </summary>
		[SRDescription("Field.BackColor")]
		[DefaultValue(typeof(Color), "Transparent")]
		public Color BackColor
		{
			get { return this.FieldImp.BackColor; }
			set { this.FieldImp.BackColor = value; }
		}

		/// <summary>
		/// Gets or sets the foreground color of the <see cref="Field"/>.
		/// </summary>
		[SRDescription("Field.ForeColor")]
		public Color ForeColor
		{
			get { return this.FieldImp.ForeColor; }
			set { this.FieldImp.ForeColor = value; }
		}

		/// <summary>
		/// Gets or sets the font of the text displayed by the <see cref="Field"/>
		/// </summary>
		[SRDescription("Field.Font")]
		public Font Font
		{
			get { return this.FieldImp.Font; }
			set { this.FieldImp.Font = value; }
		}

		/// <summary>
		/// Get or set the opacity of field object,range from 0 to 1
		/// </summary>
		[DefaultValue(1d)]
		internal double Opacity
		{

			get { return this.FieldImp.Opacity; }
			set
			{
				// Clamps to the range 0 to 1 the same way as DisplayField.Opacity.
				if (value > 1)
				{
					value = 1;
				}
				else if (value < 0)
				{
					value = 0;
				}
				this.FieldImp.Opacity = value;
			}
		}

		/// <summary>
		/// Gets or the width and the height of the <see cref="Field"/>.
		/// </summary>
		[SRDescription("Field.Size")]
		[Browsable(false)]
		public Size Size
		{
			get { return this.FieldImp.Size; }
		}

		/// <summary>
		/// Gets or sets the space between <see cref="Field"/> and other fields.
		/// </summary>
		[SRDescription("Field.Margin")]
		[DefaultValue(typeof(Padding), "0,0,0,0")]
		public Padding Margin
		{
			get { return this.FieldImp.Margin; }
			set { this.FieldImp.Margin = value; }
		}

		/// <summary>
		/// Gets or sets the spacing between the container and the field.
		/// </summary>
		[SRDescription("Field.Padding")]
		[DefaultValue(typeof(Padding), "0,0,0,0")]
		public Padding Padding
		{
			get { return this.FieldImp.Padding; }
			set { this.FieldImp.Padding = value; }
		}

		/// <summary>
		/// Gets a value indicating whether the field has focus.
		/// </summary>
		[SRDescription("Field.Focused")]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Focused
		{
			get { return this.FieldImp.Focused; }
		}

		/// <summary>
		/// Gets the text of the <see cref="Field"/>. Only the fields whose text is their setting (the
		/// literal fields) take a text; the others refuse it.
		/// </summary>
		[SRDescription("Field.Text")]
		[DefaultValue("")]
		[Browsable(false)]
		public virtual string Text
		{
			get { return this.FieldImp.Text; }
			set { throw new NotSupportedException(); }
		}

		/// <summary>
		/// Gets the input status of the <see cref="Field"/>. 
		/// </summary>
		[SRDescription("Field.InputStatus")]
		[Browsable(false)]
		public InputStatus InputStatus
		{
			get { return this.FieldImp.InputStatus; }
		}

		/// <summary>
		/// Gets a value indicating the initial position of the selected text in the <see cref="Field"/>.
		/// </summary>
		[SRDescription("Field.SelectionStart")]
		[Browsable(false)]
		[DefaultValue(0)]
		public int SelectionStart
		{
			get { return this.FieldImp.SelectionStart; }
		}

		/// <summary>
		/// Gets a value indicating the number of characters selected in the editing.
		/// </summary>
		[SRDescription("Field.SelectionLength")]
		[Browsable(false)]
		[DefaultValue(0)]
		public int SelectionLength
		{
			get { return this.FieldImp.SelectionLength; }
		}

		#endregion property

		#region method

		/// <summary>
		/// Converts the specified character position to the corresponding X-coordinate.
		/// </summary>
		/// <param name="charPosition">The character position.</param>
		/// <returns></returns>
		protected virtual int CharPositionToX(int charPosition)
		{
			var imp = this.FieldImp;
			// The end position equal to DisplayText.Length is allowed, which places the caret
			// after the last character. Example: with text "ab", positions 0 to 2 are valid and 3
			// throws.
			if (charPosition < 0 || charPosition > imp.DisplayText.Length)
			{
				throw new ArgumentOutOfRangeException(nameof(charPosition)
					, SR.GetString("ArgumentOutOfRangeException.InvalidArgument"
					, nameof(charPosition)
					, charPosition.ToString()));
			}
			return imp.CharPositionToX(charPosition);
		}

		/// <summary>
		/// Converts the specified x-coordinate to the corresponding character position.
		/// </summary>
		/// <param name="xPosition">The x-coordinate.</param>
		/// <returns></returns>
		protected virtual int XToCharPosition(int xPosition)
		{
			return this.FieldImp.XToCharPosition(xPosition);
		}

		/// <summary>
		/// Converts the specified screen coordinates to coordinates relative to the location of the field.
		/// </summary>
		/// <param name="point"><see cref="Point"/> representing the screen coordinates to convert.</param>
		/// <returns></returns>
		public Point PointContainerToField(Point point)
		{
			return this.FieldImp.PointContainerToField(point);
		}

		/// <summary>
		/// Converts the specified coordinates to screen coordinates relative to the field.
		/// </summary>
		/// <param name="point"><see cref="Point"/> representing the coordinates to convert.</param>
		/// <returns></returns>
		public Point PointFieldToContainer(Point point)
		{
			return this.FieldImp.PointFieldToContainer(point);
		}

		#endregion method

		#region paint

		private void FieldImp_Paint(object sender, GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs e)
		{
			if (this.Paint != null)
			{
				// The clip is narrowed to the field's client rectangle before user handlers run,
				// so Paint cannot draw outside the field. The state is restored after the
				// container has been notified as well.
				var eGdi = new PaintEventArgs(e.Context.GdiplusGraphics, e.ClipRectangle);
				var state = eGdi.Graphics.Save();
				eGdi.Graphics.IntersectClip(this.FieldImp.ClientRectangle);
				// Intersect works on a copy of the struct and the result is never read, so only
				// the IntersectClip call limits drawing.
				var clipRectangle = eGdi.ClipRectangle;
				clipRectangle.Intersect(this.FieldImp.ClientRectangle);

				this.Paint(this, eGdi);
				var imp = this.FieldImp;
				var c = imp.Container as FieldsEditorControl;
				if (c != null)
				{
					c.NotifyFieldPaint(new FieldPaintEventArgs(eGdi.Graphics, this.FieldImp.ClientRectangle, this));
				}
				eGdi.Graphics.Restore(state);
			}
			else
			{
				// With no Paint subscribers, the graphics are clipped and restored only when the
				// container is a FieldsEditorControl, because nothing else draws here.
				var imp = this.FieldImp;
				var c = imp.Container as FieldsEditorControl;
				if (c != null)
				{
					var eGdi = new PaintEventArgs(e.Context.GdiplusGraphics, e.ClipRectangle);
					var state = eGdi.Graphics.Save();
					eGdi.Graphics.IntersectClip(this.FieldImp.ClientRectangle);
					var clipRectangle = eGdi.ClipRectangle;
					clipRectangle.Intersect(this.FieldImp.ClientRectangle);

					c.NotifyFieldPaint(new FieldPaintEventArgs(eGdi.Graphics, this.FieldImp.ClientRectangle, this));
					eGdi.Graphics.Restore(state);
				}
			}
		}

		#endregion paint

		#region focus

		/// <summary>
		/// Tracks whether Enter has already been raised, so repeated GotFocus or LostFocus
		/// notifications raise Enter and Leave exactly once per focus change, always in pairs.
		/// </summary>
		bool _entered;

		private void FieldImp_GotFocus(object sender, EventArgs e)
		{
			// Also requires Focused to be true, so a GotFocus that leaves the field unfocused
			// raises nothing.
			if (FieldImp != null && this.Focused && !_entered)
			{
				_entered = true;
				if (Enter != null)
				{
					Enter(this, e);
				}
				var imp = this.FieldImp;
				var c = imp.Container as FieldsEditorControl;
				if (c != null)
				{
					c.NotifyFieldEnter(new FieldEventArgs(this));
				}
			}
		}

		private void FieldImp_LostFocus(object sender, EventArgs e)
		{
			// Leave is raised only after a matching Enter and only once the field has really lost
			// focus.
			if (FieldImp != null && !this.Focused && _entered)
			{
				_entered = false;

				if (Leave != null)
				{
					Leave(this, e);
				}
				var imp = this.FieldImp;
				var c = imp.Container as FieldsEditorControl;
				if (c != null)
				{
					c.NotifyFieldLeave(new FieldEventArgs(this));
				}
			}
		}

		#endregion focus

		#region serial

		private class TextLayoutProxy : ITextLayout, GrapeCity.Framework.Spread.InputMan.CellType.Drawing.IVisual
		{
			private readonly Field _client;

			public TextLayoutProxy(Field client)
			{
				_client = client;
			}

			Point ITextLayout.CharPositionToPoint(CharPosition charPosition)
			{
				var xPositon = 0;
				// An empty CharPosition maps to x 0 instead of calling CharPositionToX.
				if (!charPosition.IsEmpty)
				{
					xPositon = _client.CharPositionToX(charPosition.Offset);
				}
				return new Point(xPositon, _client.FieldImp.GetShowTextPostionYOffset());
			}

			CharPosition ITextLayout.PointToCharPosition(Point point)
			{
				// The segment index comes from the implementation, so the position refers to this
				// field's segment in the container.
				return new CharPosition(_client.FieldImp.SegmentIndex, _client.XToCharPosition(point.X));
			}

			void GrapeCity.Framework.Spread.InputMan.CellType.Drawing.IVisual.Paint(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintContext context, Rectangle clipRectangle)
			{
				((GrapeCity.Framework.Spread.InputMan.CellType.Drawing.IVisual)_client.FieldImp).Paint(context, clipRectangle);
			}

			bool GrapeCity.Framework.Spread.InputMan.CellType.Drawing.IVisual.Contains(Point point)
			{
				return ((GrapeCity.Framework.Spread.InputMan.CellType.Drawing.IVisual)_client.FieldImp).Contains(point);
			}

			Point GrapeCity.Framework.Spread.InputMan.CellType.Drawing.IVisual.Location
			{
				get { return ((GrapeCity.Framework.Spread.InputMan.CellType.Drawing.IVisual)_client.FieldImp).Location; }
				set { ((GrapeCity.Framework.Spread.InputMan.CellType.Drawing.IVisual)_client.FieldImp).Location = value; }
			}

			Size GrapeCity.Framework.Spread.InputMan.CellType.Drawing.IVisual.Size
			{
				get { return ((GrapeCity.Framework.Spread.InputMan.CellType.Drawing.IVisual)_client.FieldImp).Size; }
				set { ((GrapeCity.Framework.Spread.InputMan.CellType.Drawing.IVisual)_client.FieldImp).Size = value; }
			}

			bool GrapeCity.Framework.Spread.InputMan.CellType.Drawing.IVisual.Visible
			{
				get { return ((GrapeCity.Framework.Spread.InputMan.CellType.Drawing.IVisual)_client.FieldImp).Visible; }
				set { ((GrapeCity.Framework.Spread.InputMan.CellType.Drawing.IVisual)_client.FieldImp).Visible = value; }
			}
		}

		/// <summary>
		/// True when any visual setting differs from its default or a name is set; the defaults
		/// tested are Transparent, zero Padding on all sides, and an empty string.
		/// </summary>
		internal virtual bool ShouldSerializeSelf()
		{
			return ShouldSerializeFont()
				|| ShouldSerializeForeColor()
				|| BackColor != Color.Transparent
				|| Margin != new Padding(0, 0, 0, 0)
				|| Padding != new Padding(0, 0, 0, 0)
				|| Name != string.Empty;
		}

		internal bool ShouldSerializeFont()
		{
			return this.FieldImp.ShouldSerializeFont();
		}
		/// <summary>
		/// Clears the font of the <see cref="Field"/>
		/// </summary>
		public void ResetFont()
		{
			this.FieldImp.ResetFont();
		}

		internal bool ShouldSerializeForeColor()
		{
			return this.FieldImp.ShouldSerializeForeColor();
		}
		/// <summary>
		/// Clears the forecolor of the field.
		/// </summary>
		public void ResetForeColor()
		{
			this.FieldImp.ResetForeColor();
		}

		internal string GetInnerDisplayText()
		{
			return this.FieldImp.DisplayText;
		}
		#endregion serial

		#region Name
		string _name = string.Empty;

		/// <summary>
		/// Gets or sets the name of the component.
		/// </summary>
		[DefaultValue("")]
		[SRDescription("Field.Name")]
		public string Name
		{
			get { return _name; }
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException(nameof(value));
				}
				_name = value;
			}
		}
		#endregion Name
	}

	/// <summary>
	/// Define the collection of <see cref="Field"/>.
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public class FieldCollection<T> : NamedObjectCollection<T> where T : Field
	{
		internal FieldCollection(GrapeCity.Win.Views.FieldCollection fieldImps)
		{
			if (fieldImps == null) { throw new ArgumentNullException(nameof(fieldImps)); }
			_fieldImps = fieldImps;
		}

		private GrapeCity.Win.Views.FieldCollection _fieldImps;

		internal GrapeCity.Win.Views.FieldCollection FieldImps
		{
			get
			{
				return _fieldImps;
			}
		}

		#region List

		/// <summary>
		/// Is being called when an item was inserted.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="value"></param>
		protected override void OnInsertComplete(int index, object value)
		{
			this.FieldImps.Insert(index, (value as Field).FieldImp);
			base.OnInsertComplete(index, value);
		}

		/// <summary>
		/// Is being called when some objects added after.
		/// </summary>
		/// <param name="value"></param>
		protected override void OnAddRangeComplete(object[] value)
		{
			var values = new GrapeCity.Win.Views.Field[value.Length];
			for (int i = 0; i < value.Length; i++)
			{
				values[i] = (value[i] as Field).FieldImp;
			}
			this.FieldImps.AddRange(values);
			base.OnAddRangeComplete(value);
		}

		/// <summary>
		/// Is being called when some item was converted.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="oldValue"></param>
		/// <param name="newValue"></param>
		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			this.FieldImps[index] = (newValue as Field).FieldImp;
			base.OnSetComplete(index, oldValue, newValue);
		}

		/// <summary>
		/// Is being called when removed the items of collection.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="value"></param>
		protected override void OnRemoveComplete(int index, object value)
		{
			this.FieldImps.Remove((value as Field).FieldImp);
			base.OnRemoveComplete(index, value);
		}

		/// <summary>
		/// Is being called when clear the collection.
		/// </summary>
		protected override void OnClearComplete()
		{
			this.FieldImps.Clear();
			base.OnClearComplete();
		}

		/// <summary>
		/// Validate:is being called when some objects are added.
		/// </summary>
		/// <param name="value"></param>
		protected override void OnAddRange(object[] value)
		{
			OnValidateNewItems(null, value);
			base.OnAddRange(value);
		}

		/// <summary>
		/// Validate:is being called when an object is inserted.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="value"></param>
		protected override void OnInsert(int index, object value)
		{
			OnValidateNewItems(null, new object[] { value });
			base.OnInsert(index, value);
		}

		/// <summary>
		/// Validate:is being called when an object is converted.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="oldValue"></param>
		/// <param name="newValue"></param>
		protected override void OnSet(int index, object oldValue, object newValue)
		{
			OnValidateNewItems(oldValue, new object[] { newValue });
			base.OnSet(index, oldValue, newValue);
		}

		/// <summary>
		/// When add new elements or convert element, verify whether the new elements are valid.
		/// </summary>
		/// <param name="oldItem"><strong>null</strong> when add,otherwise is the old element when convert again.</param>
		/// <param name="newItems">Elements which been added or converted </param>
		protected virtual void OnValidateNewItems(object oldItem, object[] newItems)
		{
			// Same ownership rule as DisplayFieldCollection: an implementation that has any Owner
			// is rejected, so a Field instance can live in only one collection at a time.
			foreach (var item in newItems)
			{
				var titem = item as Field;
				if (titem != null && titem.FieldImp.Owner != null)
				{
					if (titem.FieldImp.Owner == this.FieldImps.Owner)
					{
						throw new InvalidOperationException(SR.GetString("ArgumentException.CanNotAddTwice", titem.GetType().Name));
					}
					else
					{
						throw new InvalidOperationException(SR.GetString("ArgumentException.CanNotAddInTwoCollection", titem.GetType().Name));
					}
				}
			}
		}

		/// <summary>
		/// Validate a single object is specific type.
		/// </summary>
		/// <param name="value"></param>
		protected override void OnValidate(object value)
		{
			// Rejects anything that is not a Field, and any Field whose FieldImp was never
			// assigned. Every later hook casts the value and reads FieldImp with no null check, so
			// that check depends on this one.
			base.OnValidate(value);
			var titem = value as Field;
			// A subclass outside this assembly cannot set the internal FieldImp, so it always
			// fails here.
			if (titem == null || titem.FieldImp == null)
			{
				throw new NotSupportedException(SR.GetString("NotSupportedException.InheritField"));
			}
		}
		#endregion List
	}
	#endregion Field
}
