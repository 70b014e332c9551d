/*
 * Supplies the calendar's style data types and the designer type converters that turn them into
 * constructor calls for generated code. Style and SubStyle values are kept under string keys in
 * two collections. Each collection raises its own CollectionChanged event after every add, insert,
 * remove or clear. Each converter returns an InstanceDescriptor that names a public constructor
 * and the current property values in that constructor's parameter order. DayOfWeekHolidayPolicy
 * decides from a date's week of the month whether the day is a holiday. Weekdays holds one such
 * policy per day of the week.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using System.Globalization;
using System.Collections;
using GrapeCity.Win.Calendar.Design;
using GrapeCity.Win.Common;

namespace GrapeCity.Win.Calendar{
	#region StyleConverter
	/// <summary>
	/// Exposes Style's own properties in the property grid and serializes a Style through its
	/// ten-argument constructor.
	/// </summary>
	internal class StyleConverter : CalendarTypeConverter
	{
	
		// return properties supported
		//
		public override bool GetPropertiesSupported(ITypeDescriptorContext a)
		{
			return true;
		}

		// return properties belonged to this class
		//
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext a, object b, Attribute [] c) {
			// Properties are read from the Style type rather than from the instance b, and the set
			// is then passed through the base class's SupportDefaultValue helper.
			return SupportDefaultValue(a, TypeDescriptor.GetProperties(typeof(Style), c));
		}

		// whether can convert to target type or not ?
		//
		public override bool CanConvertTo(ITypeDescriptorContext a, Type b) {
			// Saying yes to InstanceDescriptor lets the designer's code serializer ask ConvertTo
			// for a constructor call instead of a property-by-property assignment.
			if(b == typeof(InstanceDescriptor)){
				return true;
			}
			return base.CanConvertTo(a, b);
		}
		
		// convert to target type
		//
		public override object ConvertTo(ITypeDescriptorContext a, CultureInfo b, object c, Type d) {
			if (d == null)
				throw new ArgumentNullException("destinationType");
			
			if (d == typeof(InstanceDescriptor) && c is Style) {
				Style style = (Style)c;
				// The Type array must list exactly the parameter types of Style's constructor, in
				// order; if no constructor matches, member is null and the call falls back to base
				// conversion.
				MemberInfo member = typeof(Style).GetConstructor( new Type[]{
																				typeof(System.Drawing.Color),
																				typeof(Bevel),
																				typeof(System.Drawing.Color),
																				typeof(System.Windows.Forms.BorderStyle),
																				typeof(System.Drawing.Font),
																				typeof(TextEffect),
																				typeof(System.Drawing.Color),
																				typeof(System.Drawing.Color),
																				typeof(AlignHorizontal),
																				typeof(AlignVertical)} );
				if (member != null) 
				{
					// Arguments follow the constructor's parameter order, so a swapped entry would
					// silently assign, for example, BorderColor to BackColor; the Font is cloned
					// so the descriptor does not hold the same Font object as the live style.
					return new InstanceDescriptor(
						member, new object [] {
												  style.BackColor,
												  style.Bevel,
												  style.BorderColor,
												  style.BorderStyle,
												  (style.Font==null) ? null : style.Font.Clone(),
												  style.TextEffect,
												  style.ForeColor,
												  style.DisabledForeColor,
												  style.TextHAlign,
												  style.TextVAlign } );
				}
			}
			return base.ConvertTo(a, b, c, d);
		}
		
		// create a new instance of this type with propertied set
		//
		public override object CreateInstance(ITypeDescriptorContext a, IDictionary b) {
			// Keys must be the exact property names; a missing key yields null, and unboxing null
			// into Color, Bevel or another value-type parameter throws, while a null Font is
			// passed through unchanged.
			return new Style( (System.Drawing.Color)b[ "BackColor"],
							  (Bevel)b[ "Bevel"],
							  (System.Drawing.Color)b[ "BorderColor"],
							  (System.Windows.Forms.BorderStyle)b[ "BorderStyle"],
							  (System.Drawing.Font)b[ "Font"],
							  (TextEffect)b[ "TextEffect"],
							  (System.Drawing.Color)b[ "ForeColor"],
							  (System.Drawing.Color)b[ "DisabledForeColor"],
							  (AlignHorizontal)b[ "TextHAlign"],
							  (AlignVertical)b[ "TextVAlign"]);
		}
	
		// return can create instance or not
		//
		public override bool GetCreateInstanceSupported(ITypeDescriptorContext a) {
			// Whether the grid may rebuild a Style from edited sub-properties is decided by the
			// base class helper.
			return CanGetCreateInstanceSupported(a);
		}
	}
	#endregion StyleConverter
	#region StyleCollection
	[Serializable]
	[TypeConverter(typeof(StylesConverter))]
	public class StyleCollection : BaseKeyCollection
	{
		#region Events
		/// <summary>
		/// Hides the base collection's event; only this class's OnCollectionChanged raises it, and
		/// it is visible only inside the assembly.
		/// </summary>
		internal new event CollectionChangeEventHandler CollectionChanged = null;
		#endregion Events
		#region Constructor
		public StyleCollection(){
		}
		#endregion
		/// <summary>
		/// StylesConverter emits a call to this constructor, so rebuilding a serialized collection
		/// goes through AddRange and its validation.
		/// </summary>
		public StyleCollection(String[] keys, Style[] styles){
			AddRange(keys, styles);
		}	
		#region CopyTo
		public void CopyTo(Style[] array) {
			ItemList.CopyTo(array, 0);
		}
		public void CopyTo(Style[] array, int arrayIndex) {
			ItemList.CopyTo(array, arrayIndex);
		}
		#endregion
		#region this
		[SRDescription("StyleCollection.this[int]")]
		public new Style this[int index]{
			get{
				return (Style)base[index];
			}
		}
		[SRDescription("StyleCollection.this[string]")]
		public new Style this[string key]{
			get{
				return (Style)base[key];
			}
		}
		#endregion
		#region Add
		/// <summary>
		/// A null or empty key throws ArgumentException; the new default Style is added first and
		/// the event is raised afterwards with that style as its element.
		/// </summary>
		public int Add( string key){
			if( key == "" || key == null) throw new ArgumentException();
			Style sty = new Style();
			int ret = base.Add(key, sty);
			OnCollectionChanged(new CollectionChangeEventArgs( CollectionChangeAction.Add, sty));
			return ret;
		}
		public int Add( string key, Style style){
			if( key == "" || key == null) throw new ArgumentException();
			// A null style is replaced by a fresh default Style, so the collection never stores
			// null entries.
			if( style == null) style = new Style();
			int ret = base.Add(key, style);
			OnCollectionChanged(new CollectionChangeEventArgs( CollectionChangeAction.Add, style));
			return ret;
		}
		/// <summary>
		/// Validation runs over all keys before anything is added, so a bad key leaves the
		/// collection unchanged; unequal array lengths also throw.
		/// </summary>
		public void AddRange( String[] keys, Style[] styles){
			if( keys == null || styles == null) throw new ArgumentException();
			if( keys.Length != styles.Length ) throw new ArgumentException();
			for(int i = 0; i < keys.Length; i++) if( keys[i] == null || keys[i] == "" ) throw new ArgumentException();
			// Null slots are replaced inside the caller's own styles array, so the caller sees the
			// new Style objects afterwards.
			for(int j = 0; j < styles.Length; j++) if( styles[j] == null) styles[j] = new Style ();
			base.AddRange(keys, styles);
			// One Add event is raised for the whole batch, with the entire styles array as its
			// element rather than one event per style.
			OnCollectionChanged(new CollectionChangeEventArgs( CollectionChangeAction.Add, styles));
		}
		#endregion
		#region Insert
		/// <summary>
		/// Same key and null-style rules as Add; the index is passed unchecked to the base Insert.
		/// </summary>
		public void Insert( int index, string key){
			if( key == null || key == "") throw new ArgumentException();
			Style sty = new Style();
			base.Insert(index, key, sty);
			OnCollectionChanged(new CollectionChangeEventArgs( CollectionChangeAction.Add, sty));
		}
		public void Insert( int index, string key, Style style){
			if( key == null || key == "") throw new ArgumentException();
			if( style == null) style = new Style();
			base.Insert(index, key, style);
			OnCollectionChanged(new CollectionChangeEventArgs( CollectionChangeAction.Add, style));
		}
		#endregion
		#region Clear
		public override void Clear(){
			// Clearing an empty collection returns early and raises no event.
			if ( Count == 0 ) return;
			// The styles are copied out before base.Clear so that the Remove event can report
			// every style that was removed.
			Style[] styles = new Style[Count];
			for( int i = 0; i < Count; i++)
				styles[i] = this[i];
			base.Clear();
			OnCollectionChanged(new CollectionChangeEventArgs( CollectionChangeAction.Remove , styles));
		}
		#endregion
		#region Remove
		public override void Remove(string key){
			int i;
			// The scan over Keys exists only so that an absent key throws ArgumentException before
			// anything is changed; for example, with keys "A" and "B", Remove("C") leaves i equal
			// to Count (2).
			for(i = 0; i < Count ; i++ ){
				if( Keys[i] == key ){
					break;
				}
			}
			if( i == Count) throw new ArgumentException();
			// The style is read before removal because it can no longer be looked up by key
			// afterwards, and the event needs it.
			Style sty = this[key];
			base.Remove(key);
			OnCollectionChanged(new CollectionChangeEventArgs( CollectionChangeAction.Remove, sty));
		}
		public override void RemoveAt(int index){
			// Checked here so that an out-of-range index throws before the style is read or the
			// event raised.
			if( index < 0 || index >= Count) throw new ArgumentOutOfRangeException();
			Style sty = this[index];
			base.RemoveAt(index);
			OnCollectionChanged(new CollectionChangeEventArgs( CollectionChangeAction.Remove , sty));
		}
		#endregion
		#region OnCollectionChanged
		protected virtual void OnCollectionChanged(CollectionChangeEventArgs e) {
			if (CollectionChanged != null) CollectionChanged(this, e);
		}
		#endregion
	}
	#endregion StyleCollection

	#region StylesConverter
	/// <summary>
	/// Serializes a StyleCollection as a constructor call whose arguments are the keys and styles
	/// as two parallel arrays.
	/// </summary>
	internal class StylesConverter : TypeConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext a, Type b) {
			if(b == typeof(InstanceDescriptor)){
				return true;
			}
			return base.CanConvertTo(a, b);
		}
			
		// convert to target type
		//
		public override object ConvertTo(ITypeDescriptorContext a, CultureInfo b, object c, Type d) {
			if (d == null)
				throw new ArgumentNullException("destinationType");
			
			if (d == typeof(InstanceDescriptor) && c is StyleCollection) {
				StyleCollection styles = (StyleCollection)c;
				Type type = typeof(StyleCollection);
				MemberInfo member;

				int len = styles.Count;
				// An empty collection maps to the parameterless constructor, because the array
				// constructor's AddRange would only receive two empty arrays.
				if (len > 0) {
					member = type.GetConstructor(new Type [] { typeof(string[]), typeof(Style[])} );
					if (member != null) {
						// Both arrays are sized to Count; keys[i] and styleVals[i] are filled in
						// index order, so the emitted (string[], Style[]) call re-adds each key
						// with its own style.
						string[] keys = new string[len];
						Style[] styleVals = new Style[len];
						styles.Keys.CopyTo(keys,0);
						styles.CopyTo(styleVals);
						if (member != null) return new InstanceDescriptor(member, new object [] { keys, styleVals } );
					}
				}
				else {
					member = type.GetConstructor(new Type [0]);
					if (member != null) return new InstanceDescriptor(member, new object [0]);
				}
			}

			return base.ConvertTo(a, b, c, d);
		}
	}
	#endregion StylesConverter

	#region SubStyleConverter
	/// <summary>
	/// Does for a SubStyle what StyleConverter does for a Style, through SubStyle's five-argument
	/// constructor; its property list is not passed through a default-value helper.
	/// </summary>
	internal class SubStyleConverter : CalendarTypeConverter
	{	
		// return properties supported
		//
		public override bool GetPropertiesSupported(ITypeDescriptorContext a)
		{
			return true;
		}

		// return properties belonged to this class
		//
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext a, object b, Attribute [] c) {
			return TypeDescriptor.GetProperties(typeof(SubStyle), c);
		}

		// whether can convert to target type or not ?
		//
		public override bool CanConvertTo(ITypeDescriptorContext a, Type b) {
			if(b == typeof(InstanceDescriptor)){
				return true;
			}
			return base.CanConvertTo(a, b);
		}
		
		// convert to target type
		//
		public override object ConvertTo(ITypeDescriptorContext a, CultureInfo b, object c, Type d) {
			if (d == null)
				throw new ArgumentNullException("destinationType");
			
			if (d == typeof(InstanceDescriptor) && c is SubStyle) {
				SubStyle Sub = (SubStyle)c;
				MemberInfo member = typeof(SubStyle).GetConstructor( new Type[]{
																				   typeof(System.Drawing.Color),
																				   typeof(System.Drawing.Color),
																				   typeof(System.Drawing.Color),
																				   typeof(bool),
																				   typeof(bool)} );
				if (member != null) 
				{
					// Argument order must match the constructor's parameters: back color, fore
					// color, disabled fore color, then the two flags Bold and UnderLine.
					return new InstanceDescriptor(
						member, new object [] {
												  Sub.BackColor,
												  Sub.ForeColor,
												  Sub.DisabledForeColor,
												  Sub.Bold,
												  Sub.UnderLine } );
				}
			}
			return base.ConvertTo(a, b, c, d);
		}
		
		// create a new instance of this type with propertied set
		//
		public override object CreateInstance(ITypeDescriptorContext a, IDictionary b) {
			// Missing keys give null, and unboxing null into Color or bool throws, so every one of
			// the five property names must be present in b.
			return new SubStyle( (System.Drawing.Color)b[ "BackColor"],
								 (System.Drawing.Color)b[ "ForeColor"],
								 (System.Drawing.Color)b[ "DisabledForeColor"],
								 (bool)b[ "Bold"],
								 (bool)b[ "UnderLine"]);
		}
	
		// return can create instance or not
		//
		public override bool GetCreateInstanceSupported(ITypeDescriptorContext a) {
			return CanGetCreateInstanceSupported(a);
		}
	}
	#endregion SubStyleConverter
	#region SubStyleCollection
	[Serializable]
	[TypeConverter(typeof(SubStylesConverter))]
	public class SubStyleCollection : BaseKeyCollection
	{
		#region Events
		/// <summary>
		/// Separate from the base event and raised only by this class's OnCollectionChanged.
		/// </summary>
		internal new event CollectionChangeEventHandler CollectionChanged = null;
		#endregion Events
		#region Constructor
		public SubStyleCollection(){
		}
		#endregion
		public SubStyleCollection(string[] keys, SubStyle[] subStyles){
			AddRange(keys, subStyles);
		}
		#region CopyTo
		public void CopyTo(SubStyle[] array) {
			// Delegates to the indexed overload, starting at position 0 of the target array.
			CopyTo(array, 0);
		}
		public void CopyTo(SubStyle[] array, int arrayIndex) {
			ItemList.CopyTo(array, arrayIndex);
		}
		#endregion
		#region this
		[SRDescription("SubStyleCollection.this[int]")]
		public new SubStyle this[int index]{
			get{
				return (SubStyle)base[index];
			}
		}
		[SRDescription("SubStyleCollection.this[string]")]
		public new SubStyle this[string key]{
			get{
				return (SubStyle)base[key];
			}
		}
		#endregion
		#region Add
		/// <summary>
		/// Same rules as StyleCollection: the key must be non-null and non-empty, and the Add event
		/// follows the base add.
		/// </summary>
		public int Add( string key){
			if( key == null || key == "") throw new ArgumentException();
			SubStyle sty = new SubStyle();
			int ret = base.Add(key, sty);
			OnCollectionChanged(new CollectionChangeEventArgs( CollectionChangeAction.Add, sty));
			return ret;
		}
		public int Add( string key, SubStyle subStyle){
			if( key == null || key == "") throw new ArgumentException();
			if( subStyle == null) subStyle = new SubStyle();
			int ret = base.Add(key, subStyle);
			OnCollectionChanged(new CollectionChangeEventArgs( CollectionChangeAction.Add, subStyle));
			return ret;
		}
		/// <summary>
		/// Keys are all checked first; null SubStyle slots in the caller's array are then filled
		/// with new instances; one event carries the whole array.
		/// </summary>
		public void AddRange( String[] keys, SubStyle[] subStyles){
			if( keys == null || subStyles == null) throw new ArgumentException();
			if( keys.Length != subStyles.Length ) throw new ArgumentException();
			for(int i = 0; i < keys.Length; i++) if( keys[i] == null || keys[i] == "" ) throw new ArgumentException();
			for(int j = 0; j < subStyles.Length; j++) if( subStyles[j] == null) subStyles[j] = new SubStyle();
			base.AddRange(keys, subStyles);
			OnCollectionChanged(new CollectionChangeEventArgs( CollectionChangeAction.Add, subStyles));
		}
		#endregion
		#region Insert
		public void Insert( int index, string key){
			if( key == null || key == "") throw new ArgumentException();
			SubStyle sty = new SubStyle();
			base.Insert(index, key, sty);
			OnCollectionChanged(new CollectionChangeEventArgs( CollectionChangeAction.Add, sty));
		}
		public void Insert( int index, string key, SubStyle subStyle){
			if( key == null || key == "") throw new ArgumentException();
			if( subStyle == null) subStyle = new SubStyle();
			base.Insert(index, key, subStyle);
			OnCollectionChanged(new CollectionChangeEventArgs( CollectionChangeAction.Add, subStyle));
		}
		#endregion
		#region Clear
		public override void Clear(){
			// No event is raised when there is nothing to clear; otherwise the items are copied
			// first so the Remove event can list them.
			if ( Count == 0 ) return;
			SubStyle[] subStyles = new SubStyle[Count];
			for( int i = 0; i < Count; i++)
				subStyles[i] = this[i];
			base.Clear();
			OnCollectionChanged(new CollectionChangeEventArgs( CollectionChangeAction.Remove , subStyles));
		}
		#endregion
		#region Remove
		/// <summary>
		/// A key that is not found throws ArgumentException, and the SubStyle is read before
		/// removal so it can be reported in the event.
		/// </summary>
		public override void Remove(string key){
			int i;
			for(i = 0; i < Count ; i++ ){
				if( Keys[i] == key ){
					break;
				}
			}
			if( i == Count) throw new ArgumentException();
			SubStyle sty = this[key];
			base.Remove(key);
			OnCollectionChanged(new CollectionChangeEventArgs( CollectionChangeAction.Remove, sty));
		}
		public override void RemoveAt(int index){
			if( index < 0 || index >= Count) throw new ArgumentOutOfRangeException();
			SubStyle sty = this[index];
			base.RemoveAt(index);
			OnCollectionChanged(new CollectionChangeEventArgs( CollectionChangeAction.Remove , sty));
		}
		#endregion
		#region OnCollectionChanged
		protected virtual void OnCollectionChanged(CollectionChangeEventArgs e) {
			if (CollectionChanged != null) CollectionChanged(this, e);
		}
		#endregion
	}
	#endregion SubStyleCollection

	#region SubStylesConverter
	/// <summary>
	/// Emits the parameterless constructor for an empty collection, otherwise the (string[],
	/// SubStyle[]) constructor with keys and values copied in index order.
	/// </summary>
	internal class SubStylesConverter : TypeConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext a, Type b) {
			if(b == typeof(InstanceDescriptor)){
				return true;
			}
			
			return base.CanConvertTo(a, b);
		}
			
		// convert to target type
		//
		public override object ConvertTo(ITypeDescriptorContext a, CultureInfo b, object c, Type d) {
			if (d == null)
				throw new ArgumentNullException("destinationType");
			
			if (d == typeof(InstanceDescriptor) && c is SubStyleCollection) {
				SubStyleCollection subStyles = (SubStyleCollection)c;
				Type type = typeof(SubStyleCollection);
				MemberInfo member;
					
				int len = subStyles.Count;
				if (len > 0) {
					member = type.GetConstructor(new Type [] { typeof(string[]), typeof(SubStyle[])} );
					if (member != null) {
						string[] keys = new string[len];
						SubStyle[] subStyleVals = new SubStyle[len];
						subStyles.Keys.CopyTo(keys,0);
						subStyles.CopyTo(subStyleVals);
						if (member != null) return new InstanceDescriptor(member, new object [] { keys, subStyleVals } );
					}
				}
				else {
					member = type.GetConstructor(new Type [0]);
					if (member != null) return new InstanceDescriptor(member, new object [0]);
				}
			}

			return base.ConvertTo(a, b, c, d);
		}
	}
	#endregion SubStylesConverter


	#region DayOfWeekHolidayPolicy
	/// <summary>
	/// A value type, so copies are independent; the default value has both fields at their zero
	/// values and is exposed as Empty.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(DayOfWeekHolidayPolicyConverter))]
	public struct DayOfWeekHolidayPolicy
	{
		public DayOfWeekHolidayPolicy(WeekFlags weekFlags, HolidayOverride overrideHoliday){
			_weekflags = weekFlags;
			_override = overrideHoliday;
		}
		#region Override
		private HolidayOverride _override;
		[SRDescription("DayOfWeekHolidayPolicy.Override")]
		public HolidayOverride Override{
			get{
				return _override;
			}
			set{
				_override = value;
			}
		}
		#endregion Override
		#region WeekFlags
		private WeekFlags _weekflags;
		[SRDescription("DayOfWeekHolidayPolicy.WeekFlags")]
		public WeekFlags WeekFlags{
			get{
				return _weekflags;
			}
			set{
				_weekflags = value;
			}
		}
		#endregion WeekFlags
		#region IsEmpty
		[ Browsable(false)]
		public bool IsEmpty{
			get{
				// True only when both fields equal their None members; designer code may use this
				// to skip serializing an unset policy.
				return WeekFlags == GrapeCity.Win.Calendar.WeekFlags.None && Override == HolidayOverride.None;
			}
		}
		#endregion IsEmpty
		/// <summary>
		/// Counts weeks as seven-day blocks from the 1st of the month, not as calendar rows; week 1
		/// tests FirstWeek, and week n otherwise tests bit 1 &lt;&lt; (n-1). Example: the 15th
		/// gives (14/7)+1 = 3, so bit value 4 is tested.
		/// </summary>
		public bool IsHoliday(DateTime date){
			int wim = WeekInMonth(date);
			return ((WeekFlags & (wim == 1 ? WeekFlags.FirstWeek : (WeekFlags)(1 << (wim - 1)))) != 0);
		}
		private int WeekInMonth(DateTime a)
		{
			// Day numbers from ToJulian are only subtracted from each other, so the arithmetic
			// works in whole days.
			long firstDay = DateTimeEx.ToJulian(new DateTime(a.Year, a.Month, 1));
			// lastWeekBegins is the day seven days before the month's last day; for a 31-day month
			// that is the 24th, so the 25th through the 31st count as the last week.
			long lastWeekBegins = DateTimeEx.ToJulian(new DateTime(a.Year, a.Month, DateTime.DaysInMonth(a.Year, a.Month))) - 7;
			long pDay = DateTimeEx.ToJulian(a);
			// The last-week check is made only when LastWeek is set, and returns 6, so bit 1 << 5
			// (value 32) is tested. Without that flag the 29th–31st give week 5.
			if((WeekFlags & WeekFlags.LastWeek) != 0 && pDay > lastWeekBegins) return 6;
			return (int)((pDay - firstDay)/7) + 1;
		}
		/// <summary>
		/// A static field rather than a constant; it holds the default struct value with both
		/// fields zero.
		/// </summary>
		public static DayOfWeekHolidayPolicy Empty = new DayOfWeekHolidayPolicy();
	}
	#endregion DayOfWeekHolidayPolicy
	#region DayOfWeekHolidayPolicyConverter
	/// <summary>
	/// Serializes a policy as a call to its (WeekFlags, HolidayOverride) constructor.
	/// </summary>
	internal class DayOfWeekHolidayPolicyConverter : TypeConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext a, Type b){
			if(b == typeof(InstanceDescriptor)) return true;
			return base.CanConvertTo(a, b);
		}
		public override object ConvertTo(ITypeDescriptorContext a, CultureInfo b, object c, Type d){
			// Unlike the other converters in this file, the ArgumentNullException here carries no
			// parameter name.
			if(d == null) throw new ArgumentNullException();
			if(d == typeof(InstanceDescriptor) && c is DayOfWeekHolidayPolicy){
				DayOfWeekHolidayPolicy p = (DayOfWeekHolidayPolicy)c;
				ConstructorInfo member = typeof(DayOfWeekHolidayPolicy).GetConstructor( new Type[] { typeof( WeekFlags), typeof( HolidayOverride)} );
				if(member != null){
					return new InstanceDescriptor( member, new object[] { p.WeekFlags, p.Override} );
				}
			}
			return base.ConvertTo(a, b, c, d);
		}
	}
	#endregion DayOfWeekHolidayPolicyConverter
	#region Weekdays
	/// <summary>
	/// Holds one holiday policy per day of the week; the parameterless constructor leaves all seven
	/// at the default policy.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(WeekdaysConverter))]
	public class Weekdays : System.ICloneable
	{
		public Weekdays(){
		}
		/// <summary>
		/// Sets only Saturday and Sunday; the five weekday policies keep their default values.
		/// </summary>
		public Weekdays(DayOfWeekHolidayPolicy saturday , DayOfWeekHolidayPolicy sunday){
			_sat = saturday;
			_sun = sunday;
		}
		/// <summary>
		/// The array must have exactly seven entries, ordered Sunday at index 0 through Saturday at
		/// 6, matching System.DayOfWeek's numbering; null or any other length throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public Weekdays(DayOfWeekHolidayPolicy[] daysOfWeek){
			if(daysOfWeek == null || daysOfWeek.Length != 7) throw new ArgumentOutOfRangeException();
			_sun = daysOfWeek[0];
			_mon = daysOfWeek[1];
			_tue = daysOfWeek[2];
			_wed = daysOfWeek[3];
			_thu = daysOfWeek[4];
			_fri = daysOfWeek[5];
			_sat = daysOfWeek[6];
		}
		#region this['DayOfWeek']
		[SRDescription("Weekdays.this[System.DayOfWeek]")]
		public DayOfWeekHolidayPolicy this[System.DayOfWeek dayOfWeek]{
			get{
				// Monday through Saturday are matched explicitly; Sunday and any value outside the
				// enum both fall to the default branch and return the Sunday policy.
				switch( dayOfWeek ){
					case System.DayOfWeek.Monday	: return _mon;
					case System.DayOfWeek.Tuesday	: return _tue;
					case System.DayOfWeek.Wednesday	: return _wed;
					case System.DayOfWeek.Thursday	: return _thu;
					case System.DayOfWeek.Friday	: return _fri;
					case System.DayOfWeek.Saturday	: return _sat;
					default : return _sun;
				}
			}
		}
		#endregion this['DayOfWeek']
		#region Sun
		private DayOfWeekHolidayPolicy _sun;
		[SRDescription("Weekdays.Sunday")]
		public DayOfWeekHolidayPolicy Sunday{
			get{
				return _sun;
			}
			set{
				_sun = value;
			}
		}
		#endregion Sun
		#region Mon
		private DayOfWeekHolidayPolicy _mon;
		[SRDescription("Weekdays.Monday")]
		public DayOfWeekHolidayPolicy Monday{
			get{
				return _mon;
			}
			set{
				_mon = value;
			}
		}
		#endregion
		#region Tue
		private DayOfWeekHolidayPolicy _tue;
		[SRDescription("Weekdays.Tuesday")]
		public DayOfWeekHolidayPolicy Tuesday{
			get{
				return _tue;
			}
			set{
				_tue = value;
			}
		}
		#endregion
		#region Wed
		private DayOfWeekHolidayPolicy _wed;
		[SRDescription("Weekdays.Wednesday")]
		public DayOfWeekHolidayPolicy Wednesday{
			get{
				return _wed;
			}
			set{
				_wed = value;
			}
		}
		#endregion
		#region Thu
		private DayOfWeekHolidayPolicy _thu;
		[SRDescription("Weekdays.Thursday")]
		public DayOfWeekHolidayPolicy Thursday{
			get{
				return _thu;
			}
			set{
				_thu = value;
			}
		}
		#endregion
		#region Fri
		private DayOfWeekHolidayPolicy _fri;
		[SRDescription("Weekdays.Friday")]
		public DayOfWeekHolidayPolicy Friday{
			get{
				return _fri;
			}
			set{
				_fri = value;
			}
		}
		#endregion
		#region Sat
		private DayOfWeekHolidayPolicy _sat;
		[SRDescription("Weekdays.Saturday")]
		public DayOfWeekHolidayPolicy Saturday{
			get{
				return _sat;
			}
			set{
				_sat = value;
			}
		}
		#endregion
		#region AllDaysOfWeek
		[ Browsable(false)]
		public DayOfWeekHolidayPolicy[] AllDaysOfWeek{
			get{
				// Builds a new array on every read in the same Sunday-first order the array
				// constructor expects, so changing the returned array does not change this object.
				return new DayOfWeekHolidayPolicy[]{_sun, _mon, _tue, _wed, _thu, _fri, _sat};
			}
		}
		#endregion AllDaysOfWeek
		public object Clone(){
			// Because the policies are structs copied into the new array, the clone shares no
			// policy state with the original.
			return new Weekdays(AllDaysOfWeek);
		}
	}
	#endregion Weekdays
	#region WeekdaysConverter
	/// <summary>
	/// Serializes Weekdays through the seven-element array constructor rather than the
	/// Saturday/Sunday one, so all seven policies survive.
	/// </summary>
	internal class WeekdaysConverter : TypeConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext a, Type b){
			if(b == typeof(InstanceDescriptor)){
				return true;
			}
			return base.CanConvertTo(a, b);
		}
		public override object ConvertTo(ITypeDescriptorContext a, CultureInfo b, object c, Type d){
			if(d == null) throw new ArgumentNullException();
			if(d == typeof(InstanceDescriptor) && c is Weekdays){
				ConstructorInfo member = typeof(Weekdays).GetConstructor( new Type[] { typeof(DayOfWeekHolidayPolicy[])} );
				if(member != null){
					// AllDaysOfWeek already yields the Sunday-to-Saturday order the target
					// constructor checks for.
					return new InstanceDescriptor( member, new object[] { ((Weekdays)c).AllDaysOfWeek} );
				}
			}
			return base.ConvertTo(a, b, c, d);
		}
	}
	#endregion WeekdaysConverter

}
