/*
 * Supplies the chart's root property holder and the design-time helpers around it. The holder
 * stores the chart's top-level parts, replaces null with a default or rejects it, attaches each
 * new graph item to itself as parent, and otherwise marks itself dirty, which repaints the owning
 * control when auto-refresh or design mode is on. The converters let a property grid pick
 * referenced components by name and send edits through the designer's change service, finding the
 * control by climbing any graph item's Parent chain up to the holder. ConverterHelper rebuilds
 * objects by matching constructor parameter names to same-named public properties, and filters
 * property and standard-value lists.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart
{
	/// <summary>
	/// Root of the graph-item tree: its Parent is null and it refuses attachment, so a climb up
	/// Parent links always stops here.
	/// </summary>
	internal class SharpGraphPropertyHolder : IGraphItem, ICloneable
	{
		// The names the chart parts use for the owning chart and its state.
		internal ISharpGraph Control => control;
		internal ISharpGraph Graph => control;
		internal ISharpGraph SharpGraph => control;
		internal ISharpGraph afk => control;
		internal ISharpGraph kmm => control;
		internal bool IsDesignTime => IsDesignMode;
		internal bool IsLoading => IsSupressInitialize;
		internal bool IsInitializing { get => IsSupressInitialize; set => IsSupressInitialize = value; }

		/// <summary>
		/// While true, requests to mark the holder dirty are dropped, so no repaint happens during
		/// loading.
		/// </summary>
		internal bool IsSupressInitialize;

		internal bool IsDesignMode;

		internal ISharpGraph control;

		/// <summary>
		/// Starts true, so the chart counts as needing a render before any property is set.
		/// </summary>
		private bool isDirty = true;

		private BackdropItem backdrop = null;

		private Border border = null;

		private GrapeCity.QuaveRen.Chart.Graphics.Line seriesLine = null;

		private SeriesCollection series = null;

		private ChartAreasCollection chartAreas = null;

		private bool autoRefresh = false;

		private UIOptions uiOptions = UIOptions.None;

		private DeviceModes deviceMode;

		private GridLayout gridLayout = null;

		private LegendsCollection legends = null;

		private TitlesCollection titles = null;

		private ColorPalette colorPalette;

		public object Clone()
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// The getter always reports false and the setter ignores its value, so the holder can
		/// never be handed to another item as a child.
		/// </summary>
		bool IGraphItem.IsAttachable
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		IGraphItem IGraphItem.Parent
		{
			get
			{
				return null;
			}
		}

		void IGraphItem.AttachParent(IGraphItem parent)
		{
			throw new InvalidOperationException("Main chart object can't be attached to parent.");
		}

		bool IGraphItem.IsDirty
		{
			get
			{
				return this.isDirty;
			}
			set
			{
				// A dirty request during suppressed initialization leaves the flag unchanged, not
				// just the repaint skipped; clearing the flag (value false) still goes through.
				if (value && IsSupressInitialize)
				{
					return;
				}

				if (value)
				{
					// The flag is stored whether or not a repaint is triggered; only the control
					// invalidation depends on AutoRefresh or design mode.
					if (AutoRefresh || IsDesignMode)
					{
						this.control.Invalidate();

						if (IsDesignMode)
						{
							// In design mode the control is also told it has unsaved changes, on
							// top of the invalidation above.
							control.SetDirty(true);
						}
					}
				}

				this.isDirty = value;
			}
		}

		private SharpGraphPropertyHolder()
		{
		}

		public SharpGraphPropertyHolder(ISharpGraph control)
		{
			this.control = control;
		}

		/// <summary>
		/// Either attaches the new value to this holder or marks the holder dirty, never both here.
		/// A Backdrop or Border that is an IGraphItem goes down the AttachParent path; a boxed bool
		/// from AutoRefresh is never an IGraphItem, so it takes the dirty branch.
		/// </summary>
		private void notifyOnAnyPropertyChange(object newValue)
		{
			if (newValue != null && newValue is IGraphItem)
			{
				((IGraphItem)newValue).AttachParent(this);
			}
			else
			{
				((IGraphItem)this).IsDirty = true;
			}
		}

		public BackdropItem Backdrop
		{
			get
			{
				return backdrop;
			}
			set
			{
				BackdropItem value2 = value;

				// Null is never stored: assigning null installs a fresh default, and that default
				// is what gets attached.
				if (value2 == null)
				{
					value2 = new BackdropItem();
				}

				this.backdrop = value2;
				notifyOnAnyPropertyChange(value2);
			}
		}

		public Border Border
		{
			get
			{
				return border;
			}
			set
			{
				Border value2 = value;

				// Same null rule as Backdrop: null becomes a new default Border before it is
				// stored and attached.
				if (value2 == null)
				{
					value2 = new Border();
				}

				this.border = value2;
				notifyOnAnyPropertyChange(value2);
			}
		}

		public GrapeCity.QuaveRen.Chart.Graphics.Line SeriesLine
		{
			get
			{
				return seriesLine;
			}
			set
			{
				GrapeCity.QuaveRen.Chart.Graphics.Line value2 = value;

				// Null becomes a new default Line, so the getter returns non-null once the setter
				// has run.
				if (value2 == null)
				{
					value2 = new GrapeCity.QuaveRen.Chart.Graphics.Line();
				}

				this.seriesLine = value2;
				notifyOnAnyPropertyChange(value2);
			}
		}

		public GridLayout GridLayout
		{
			get
			{
				return gridLayout;
			}

			set
			{
				// The field receives the default when value is null, but the notification gets the
				// original value; with null that means the dirty branch rather than an attach.
				gridLayout = value;

				if (gridLayout == null)
				{
					gridLayout = new GridLayout();
				}

				notifyOnAnyPropertyChange(value);
			}
		}

		public SeriesCollection Series
		{
			get
			{
				return series;
			}
			set
			{
				// Unlike the single-object properties, the collections reject null outright
				// instead of substituting an empty instance.
				if (value == null)
				{
					throw new ArgumentNullException("Series");
				}

				series = value;
				notifyOnAnyPropertyChange(value);
			}
		}

		public ChartAreasCollection ChartAreas
		{
			get
			{
				return chartAreas;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("ChartAreas");
				}

				chartAreas = value;
				notifyOnAnyPropertyChange(value);
			}
		}

		public LegendsCollection Legends
		{
			get
			{
				return legends;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("Legends");
				}

				legends = value;
				notifyOnAnyPropertyChange(value);
			}
		}

		public TitlesCollection Titles
		{
			get
			{
				return titles;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("Titles");
				}

				titles = value;
				notifyOnAnyPropertyChange(value);
			}
		}

		public bool AutoRefresh
		{
			get
			{
				return autoRefresh;
			}

			set
			{
				// Assigning the current value again does nothing, so no dirty mark or repaint
				// follows.
				if (autoRefresh != value)
				{
					autoRefresh = value;
					notifyOnAnyPropertyChange(value);
				}
			}
		}

		public UIOptions UIOptions
		{
			get
			{
				return uiOptions;
			}

			set
			{
				if (uiOptions != value)
				{
					uiOptions = value;
					notifyOnAnyPropertyChange(value);
				}
			}
		}

		public DeviceModes DeviceMode
		{
			get
			{
				return deviceMode;
			}

			set
			{
				if (deviceMode != value)
				{
					deviceMode = value;
					notifyOnAnyPropertyChange(value);
				}
			}
		}

		public ColorPalette ColorPalette
		{
			get
			{
				return colorPalette;
			}

			set
			{
				// On a real change every series re-applies its property defaults before the holder
				// is notified, so series settings derived from the palette follow the new value.
				if (colorPalette != value)
				{
					colorPalette = value;
					foreach (Series series in Series)
					{
						series.ApplyPropertyDefaults();
					}

					notifyOnAnyPropertyChange(value);
				}
			}
		}

		public System.Globalization.CultureInfo Culture
		{
			get
			{
				// Read from the control on each access rather than cached, so it always reflects
				// the control's current culture.
				return control.GetCultureInfo();
			}
		}
	}

	/// <summary>
	/// Immutable pair of a hit item and a count; only the internal constructor can fill it, as the
	/// parameterless one is private.
	/// </summary>
	public sealed class HitTest
	{
		private Item item;
		private int itemCount;

		private HitTest()
		{
		}

		internal HitTest(Item item, int itemCount)
		{
			this.item = item;
			this.itemCount = itemCount;
		}

		public Item Item
		{
			get
			{
				return item;
			}
		}

		public int ItemCount
		{
			get
			{
				return itemCount;
			}
		}
	}

	[Browsable(false)]
	public abstract class GraphReferenceConverter : TypeConverter
	{
		/// <summary>
		/// Subclasses supply the components reachable from a given graph item; the converter
		/// handles string mapping and multi-selection on top.
		/// </summary>
		protected abstract INamedComponent[] findAvailableComponents(IGraphItem startSearchItem);

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string))
			{
				return true;
			}
			return base.CanConvertFrom(context, sourceType);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			// InstanceDescriptor output is offered only when a subclass overrides ObjectType with
			// a non-null type; string output is always offered.
			if ((destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor)
				&& ObjectType != null) || destinationType == typeof(string))
			{
				return true;
			}
			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			if (value is string)
			{
				string valueString = (string)value;
				// An empty string and "(none)" both mean no reference, matching the "(none)" text
				// ConvertTo writes for null, so a null reference round-trips.
				if (valueString.Length == 0 || valueString == "(none)")
				{
					return null;
				}

				// Names are compared exactly and case-sensitively, and the first component with
				// that name wins; no match throws rather than returning null.
				foreach (INamedComponent component in findAvailableComponents(context))
				{
					if (component.Name == valueString)
					{
						return component;
					}
				}

				throw new InvalidOperationException(String.Format(culture, "Can't find component named {0}", valueString));
			}
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value == null)
			{
				return "(none)";
			}

			if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor)
				&& ObjectType != null)
			{
				// Describes the reference as a call to ObjectType's parameterless constructor with
				// no arguments.
				return new System.ComponentModel.Design.Serialization.InstanceDescriptor(ObjectType.GetConstructor(new Type[] { }), null, false);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			ArrayList collection = new ArrayList();
			// A leading null entry lets the grid offer clearing the reference; it displays as
			// "(none)".
			collection.Add(null);

			INamedComponent[] definedComponents = findAvailableComponents(context);
			ArrayList existingComponentNames = new ArrayList();

			foreach (INamedComponent definedComponent in definedComponents)
			{
				// Unnamed components are left out, and for repeated names only the first component
				// is listed, so each name in the list maps to the component ConvertFrom would also
				// pick.
				if (definedComponent.Name != null && definedComponent.Name.Length > 0
					&& !existingComponentNames.Contains(definedComponent.Name))
				{
					collection.Add(definedComponent);
					existingComponentNames.Add(definedComponent.Name);
				}
			}

			return new StandardValuesCollection(collection);
		}

		private INamedComponent[] findAvailableComponents(ITypeDescriptorContext context)
		{
			INamedComponent[] definedComponents = null;
			// A single selected graph item is searched directly; otherwise the instance is treated
			// as an array from a multi-selection and only components common to every selected item
			// are kept.
			if (context.Instance is IGraphItem)
			{
				definedComponents = findAvailableComponents((IGraphItem)context.Instance);
			}
			else
			{
				foreach (IGraphItem components in (Array)context.Instance)
				{
					definedComponents = Intersect(definedComponents, findAvailableComponents(components));
				}
			}
			return definedComponents;
		}

		private static INamedComponent[] Intersect(INamedComponent[] components1, INamedComponent[] components2)
		{
			// A null first list means no item has been processed yet, so the second list is taken
			// whole; e.g. selections yielding {A,B} then {B,C} end as {B}.
			if (components1 == null)
			{
				return components2;
			}

			ArrayList a2 = new ArrayList(components2);
			ArrayList set = new ArrayList();

			foreach (INamedComponent component in components1)
			{
				// Membership uses ArrayList.Contains, i.e. Equals, and the result keeps the order
				// of the first list.
				if (a2.Contains(component))
				{
					set.Add(component);
				}
			}

			return (INamedComponent[])set.ToArray(typeof(INamedComponent));
		}

		/// <summary>
		/// True restricts the grid to the listed values, so free text must still name an existing
		/// component.
		/// </summary>
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return true;
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		protected virtual Type ObjectType
		{
			get { return null; }
		}
	}

	internal sealed class ConverterHelper
	{
		internal const string NameAuto = "Auto";

		private ConverterHelper()
		{
		}
		// The helpers below are the names the chart classes call these members by.
		internal static System.ComponentModel.Design.Serialization.InstanceDescriptor knb(object obj, Type type) => GetBestConstructor(obj, type);
		internal static System.ComponentModel.Design.Serialization.InstanceDescriptor CreateInstanceDescriptor(object obj, Type type) => GetBestConstructor(obj, type);
		internal static System.ComponentModel.Design.Serialization.InstanceDescriptor MakeInstanceDescriptor(object obj, Type type) => GetBestConstructor(obj, type);
		internal static System.ComponentModel.Design.Serialization.InstanceDescriptor CreateCloneDescriptor(object obj, Type type) => GetBestConstructor(obj, type);
		internal static System.ComponentModel.Design.Serialization.InstanceDescriptor CloneToInstanceDescriptor(object obj, Type type) => GetBestConstructor(obj, type);
		internal static System.ComponentModel.Design.Serialization.InstanceDescriptor GetInstanceDescriptor(object obj, Type type) => GetBestConstructor(obj, type);
		internal static System.ComponentModel.Design.Serialization.InstanceDescriptor GetDefaultCodeDomValue(object obj, Type type) => GetBestConstructor(obj, type);
		internal static PropertyDescriptorCollection kng(PropertyDescriptorCollection properties, params string[] names) => excludeProperties(properties, names);
		internal static PropertyDescriptorCollection Exclude(PropertyDescriptorCollection properties, string[] names) => excludeProperties(properties, names);
		internal static System.Reflection.PropertyInfo[] RemoveProperties(System.Reflection.PropertyInfo[] properties, string[] names) => excludeProperties(properties, names);
		internal static TypeConverter.StandardValuesCollection BuildStandardValuesCollection(ITypeDescriptorContext context, TypeConverter converter, TypeConverter.StandardValuesCollection values) => filterStandardValuesByValidity(context, converter, values);
		internal static TypeConverter.StandardValuesCollection WrapConverterWithAuto(ITypeDescriptorContext context, TypeConverter converter, TypeConverter.StandardValuesCollection values) => filterStandardValuesByValidity(context, converter, values);
		internal static object CloneValue(object obj) => RecreateObject(obj);


		/// <summary>
		/// Prefers rebuilding through a string constructor fed by the object's public parameterless
		/// ToXmlString, found by reflection; failing that it uses the parameterless constructor,
		/// and returns null when neither path applies or obj is null and type has no parameterless
		/// constructor.
		/// </summary>
		public static System.ComponentModel.Design.Serialization.InstanceDescriptor GetBestConstructor(object obj, Type type)
		{
			object xmlString = obj?.GetType().GetMethod("ToXmlString")?.Invoke(obj, new object[] { });
			if (xmlString != null)
			{
				return new System.ComponentModel.Design.Serialization.InstanceDescriptor(type.GetConstructor(new Type[] { typeof(string) }), new
					object[] { xmlString });
			}
			else
			{
				System.Reflection.ConstructorInfo ctor = type.GetConstructor(new Type[] { });
				if (ctor != (System.Reflection.ConstructorInfo)null)
				{
					return new System.ComponentModel.Design.Serialization.InstanceDescriptor(ctor, new object[] {
																  });
				}
			}

			return null;
		}

		public static bool graphObjectsEqual(object obj1, object obj2)
		{
			// Objects that implement property-wise comparison decide equality themselves; anything
			// else falls back to Equals.
			IComparableByProperties icbpStyle = obj1 as IComparableByProperties;
			if (icbpStyle != null)
			{
				return icbpStyle.MatchesProperties(obj2);
			}

			return obj1.Equals(obj2);
		}

		/// <summary>
		/// Rebuilds obj by finding a public constructor whose parameters can be filled from obj's
		/// properties and whose trial result equals obj, then calling it again with copied
		/// arguments so the new object shares no mutable parts with the source.
		/// </summary>
		public static object RecreateObject(object obj)
		{
			if (obj == null)
			{
				return null;
			}

			object[] ctorArgs;
			Type type = obj.GetType();
			object result = null;
			System.Reflection.ConstructorInfo[] publicConstructors = type.GetConstructors(
										System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
			if (publicConstructors == null || publicConstructors.Length == 0)
			{
				throw new InvalidOperationException("Cant find any public constructor for " + type.Name);
			}

			foreach (System.Reflection.ConstructorInfo ctor in publicConstructors)
			{
				result = TrialCallConstructor(ctor, obj, out ctorArgs);
				// The trial result is discarded; it only proves this constructor reproduces obj.
				// Constructors are tried in reflection order and the first that matches is used.
				if (result != null && graphObjectsEqual(result, obj))
				{
					object[] processedArgs = new object[ctorArgs.Length];
					for (int i = 0; i < ctorArgs.Length; i++)
					{
						object arg = ctorArgs[i];
						if (arg == null)
						{
							processedArgs[i] = null;
						}
						else if (arg is Item)
						{
							processedArgs[i] = RecreateObject((Item)arg);
						}
						else if (arg.GetType().IsPrimitive || arg.GetType().IsEnum || arg is Color)
						{
							processedArgs[i] = arg;
						}
						else if (arg is Annotations.AnnotationsCollection && obj is Series)
						{
							//process annotations:
							Annotations.AnnotationsCollection origAnnots = (Annotations.AnnotationsCollection)arg;
							Annotations.AnnotationsCollection newAnnots = new Annotations.AnnotationsCollection();
							foreach (Annotations.Annotation annot in origAnnots)
							{
								newAnnots.Add((Annotations.Annotation)RecreateObject(annot));
							}
							processedArgs[i] = newAnnots;
						}
						else if (arg is ICloneable)
						{
							processedArgs[i] = ((ICloneable)arg).Clone();
						}
						else
						{
							throw new InvalidOperationException(
									"Style Cloning: Can't recreate object of type " + type.FullName + "\n"
									+ "Due to problems with argument of type " + arg.GetType().FullName);
						}
					}

					result = ctor.Invoke(processedArgs);
					return result;
				}
			}

			// Reached when no constructor both builds and matches; Clone is the last resort before
			// giving up.
			ICloneable icbpStyle = obj as ICloneable;
			if (icbpStyle != null)
			{
				return icbpStyle.Clone();
			}
			throw new InvalidOperationException("Can't recreate object of type " + obj.GetType()?.ToString());
		}

		/// <summary>
		/// Fills each parameter from the public property whose name is the parameter name with its
		/// first letter upper-cased, e.g. parameter "lineColor" reads property "LineColor" using
		/// invariant casing. Returns null as soon as one parameter has no such property.
		/// </summary>
		private static object TrialCallConstructor(System.Reflection.ConstructorInfo ctor, object source, out object[] args)
		{
			object result = null;

			System.Reflection.ParameterInfo[] p = ctor.GetParameters();
			args = new object[p.Length];

			System.Reflection.PropertyInfo[] srcProperties = source.GetType().GetProperties(
										System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
			for (int i = 0; i < p.Length; i++)
			{
				string propName = p[i].Name;
				propName = propName.Substring(0, 1).ToUpper(System.Globalization.CultureInfo.InvariantCulture) + propName.Substring(1);

				bool success = false;
				foreach (System.Reflection.PropertyInfo propInfo in srcProperties)
				{
					if (propInfo.Name == propName)
					{
						args[i] = propInfo.GetValue(source, null);
						success = true;
						break;
					}
				}

				if (!success)
				{
					return null;
				}
			}

			foreach (object argItem in args)
			{
				//prevent recursion
				IGraphItem graphItem = argItem as IGraphItem;
				if (graphItem != null)
				{
					// While the throwaway object is built, the source's graph items refuse
					// attachment, so the trial construction cannot re-parent them away from the
					// source.
					graphItem.IsAttachable = false;
				}
			}

			try
			{
				// A constructor that rejects these arguments or throws leaves result null, which
				// makes RecreateObject move on to the next constructor.
				result = ctor.Invoke(args);
			}
			catch (System.MethodAccessException)
			{
			}
			catch (ArgumentException)
			{
			}
			catch (System.Reflection.TargetInvocationException)
			{
			}
			catch (System.Reflection.TargetParameterCountException)
			{
			}
			finally
			{
				foreach (object argItem in args)
				{
					IGraphItem graphItem = argItem as IGraphItem;
					if (graphItem != null)
					{
						// Runs even when the constructor throws, and always sets attachable back
						// to true regardless of the earlier value.
						graphItem.IsAttachable = true;
					}
				}
			}

			return result;
		}

		public static System.Reflection.PropertyInfo[] excludeProperties(System.Reflection.PropertyInfo[] properties, string[] propertiesToExclude)
		{
			ArrayList al = new ArrayList();
			Hashtable excludedHash = new Hashtable();

			// A Hashtable indexer yields null for absent keys, so a null lookup below means the
			// property is kept; matching is on exact, case-sensitive names.
			for (int i = 0; i < propertiesToExclude.Length; i++)
			{
				string propName = propertiesToExclude[i];
				excludedHash[propName] = true;
			}

			// Input order is kept, and duplicate entries in properties survive unless their name
			// is excluded.
			for (int i = 0; i < properties.Length; i++)
			{
				System.Reflection.PropertyInfo current = properties[i];
				if (excludedHash[current.Name] == null)
				{
					al.Add(current);
				}
			}

			return (System.Reflection.PropertyInfo[])al.ToArray(typeof(System.Reflection.PropertyInfo));
		}

		public static PropertyDescriptorCollection excludeProperties(PropertyDescriptorCollection allProperties, string[] propertiesToExclude)
		{
			ArrayList properties1 = new ArrayList();
			// Excluded names are checked with ArrayList.Contains, a linear, case-sensitive string
			// comparison per descriptor.
			ArrayList list = new ArrayList(propertiesToExclude);

			foreach (PropertyDescriptor p in allProperties)
			{
				if (!list.Contains(p.Name))
				{
					properties1.Add(p);
				}
			}

			return new PropertyDescriptorCollection((PropertyDescriptor[])properties1.ToArray(typeof(PropertyDescriptor)));
		}

		/// <summary>
		/// Keeps only the values the converter reports as valid for this context, in their original
		/// order.
		/// </summary>
		public static TypeConverter.StandardValuesCollection filterStandardValuesByValidity(ITypeDescriptorContext context, TypeConverter converter, TypeConverter.StandardValuesCollection valuesCollection)
		{
			ArrayList resNames = new ArrayList();
			foreach (object value in valuesCollection)
			{
				if (converter.IsValid(context, value))
				{
					resNames.Add(value);
				}
			}
			return new TypeConverter.StandardValuesCollection(resNames);
		}
	}

	/// <summary>
	/// Forwards every read to the wrapped descriptor but sends writes through the designer's change
	/// service for the owning component, so the designer sees changes made to nested chart parts as
	/// changes of that component.
	/// </summary>
	internal sealed class TxPropertyDescriptor : PropertyDescriptor
	{
		private PropertyDescriptor parent;
		private object component;

		public TxPropertyDescriptor(PropertyDescriptor parent, object component) : base(parent)
		{
			this.parent = parent;
			this.component = component;
		}

		public override bool CanResetValue(object obj)
		{
			return parent.CanResetValue(obj);
		}

		public override System.Type ComponentType
		{
			get
			{
				return parent.ComponentType;
			}
		}

		public override object GetValue(object obj)
		{
			return parent.GetValue(obj);
		}

		public override bool IsReadOnly
		{
			get
			{
				return parent.IsReadOnly;
			}
		}

		public override Type PropertyType
		{
			get
			{
				return parent.PropertyType;
			}
		}

		public override void ResetValue(object obj)
		{
			parent.ResetValue(obj);
		}

		public override void SetValue(object obj, object value)
		{
			// Without a site, or a site with no change service, the value is set with no change
			// notifications.
			ISite site = MemberDescriptor.GetSite(component);
			System.ComponentModel.Design.IComponentChangeService changeService = null;
			if (site != null)
			{
				changeService = (System.ComponentModel.Design.IComponentChangeService)site.GetService(typeof(System.ComponentModel.Design.IComponentChangeService));
			}

			// The old value is read before the change so the changed notification can report old
			// and new values.
			object oldValue = parent.GetValue(obj);

			if (changeService != null)
			{
				try
				{
					changeService.OnComponentChanging(component, this);
				}
				catch (System.ComponentModel.Design.CheckoutException checkoutException)
				{
					// A canceled checkout aborts the edit silently, leaving the value unchanged;
					// any other checkout failure propagates.
					if (checkoutException == System.ComponentModel.Design.CheckoutException.Canceled)
					{
						return;
					}
					else
					{
						throw checkoutException;
					}
				}
			}

			try
			{
				parent.SetValue(obj, value);

				OnValueChanged(obj, EventArgs.Empty);
			}
			finally
			{
				if (changeService != null)
				{
					// The changed notification is sent even if setting the value throws, keeping
					// it paired with the earlier changing notification.
					changeService.OnComponentChanged(component, this, oldValue, value);
				}
			}
		}

		public override bool ShouldSerializeValue(object obj)
		{
			// When obj's runtime type differs from the component type the wrapped descriptor was
			// built for, e.g. a subclass, the value is always serialized instead of asking the
			// wrapped descriptor.
			if (parent.ComponentType != obj.GetType())
			{
				return true;
			}
			else
			{
				return parent.ShouldSerializeValue(obj);
			}
		}
	}

	[Browsable(false)]
	public class TxExpandableObjectConverter : ExpandableObjectConverter
	{
		public TxExpandableObjectConverter() : base()
		{
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			object component;

			// A graph item is not a component itself, so its owning control must be found by
			// climbing the tree; any other instance is used as the component directly.
			if (context.Instance is IGraphItem)
			{
				component = null;
			}
			else
			{
				component = context.Instance;
			}

			if (component == null)
			{
				IGraphItem graphItem = (IGraphItem)context.Instance;
				while (graphItem.Parent != null)
				{
					graphItem = graphItem.Parent;
				}

				// Only a tree whose root is the chart's property holder yields a control;
				// otherwise component stays null and the base descriptors are returned unwrapped.
				if (graphItem is SharpGraphPropertyHolder)
				{
					component = ((SharpGraphPropertyHolder)graphItem).control;
				}
			}

			PropertyDescriptorCollection baseCollection = base.GetProperties(context, value, attributes);

			if (component != null)
			{
				ArrayList pdcollection = new ArrayList(baseCollection.Count);
				foreach (PropertyDescriptor propertyDescriptor in baseCollection)
				{
					// Each descriptor is wrapped with the control as owner, so edits to nested
					// properties raise change notifications for the control.
					pdcollection.Add(new TxPropertyDescriptor(propertyDescriptor, component));
				}
				return new PropertyDescriptorCollection((PropertyDescriptor[])pdcollection.ToArray(typeof(PropertyDescriptor)));
			}
			else
			{
				return baseCollection;
			}
		}
	}
}
