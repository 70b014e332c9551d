/*
 * Shows the layout and other browsable properties of the selected annotations in a Windows Forms
 * PropertyGrid hosted inside this WPF control. OnApplyTemplate builds the host and grid and sets
 * the wrapper factory, so it must run before SetSelectedObject. SetSelectedObject wraps each
 * annotation in an AnnotationWrapper and hands the wrappers to the grid through reflection. The
 * wrapper passes most property reads and writes to the annotation itself. X, Y, Width, Height,
 * Bounds and PageRectangle are routed through the wrapper's own properties, which check the
 * resulting bounds against the DPI-scaled page rectangle before writing to the annotation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Media;
using GrapeCity.QuaveRen.Common.Utilities;
using GrapeCity.QuaveRen.Document.Section.Annotations;
using GrapeCity.QuaveRen.Viewer.Win;
using GrapeCity.QuaveRen.Viewer.Win.Internal;
using Binding = System.Windows.Data.Binding;
using Brush = System.Drawing.Brush;
using RectangleF = System.Drawing.RectangleF;

namespace GrapeCity.QuaveRen.Viewer.Wpf.View
{
	[TemplatePart(Name = "WindowGrid", Type = typeof(Grid))]
	[System.ComponentModel.DesignTimeVisible(false)]
	internal sealed class AnnotationPropertiesWindow : UserControl
	{
		/// <summary>
		/// Name of the Grid template part that receives the WindowsFormsHost.
		/// </summary>
		private const string WindowGrid = "WindowGrid";

		/// <summary>
		/// Set in OnApplyTemplate; SetSelectedObject uses it to build one wrapper per annotation.
		/// </summary>
		private Func<Annotation, object> _wrapperCreator;
		/// <summary>
		/// Held as object and reached only through reflection in SetSelectedObject.
		/// </summary>
		private object _propertyGrid;
		/// <summary>
		/// Either the wrapper array or the single wrapper last handed to the grid, exposed through
		/// SelectedObject.
		/// </summary>
		private object _selectedValue;

		public AnnotationPropertiesWindow() {
			DefaultStyleKey = typeof(AnnotationPropertiesWindow);
		}

		public override void OnApplyTemplate() {
			base.OnApplyTemplate();
			// The template must provide a Grid named WindowGrid; otherwise the as-cast yields null
			// and the Add below throws.
			Grid gridPanel = GetTemplateChild(WindowGrid) as Grid;
			var hostElement = new System.Windows.Forms.Integration.WindowsFormsHost();
			var pgElement = new WinPropertyGrid();
			hostElement.Child = pgElement;
			_propertyGrid = pgElement;
			_wrapperCreator = a => new AnnotationWrapper(a);
			hostElement.HorizontalAlignment = HorizontalAlignment.Stretch;
			hostElement.VerticalAlignment = VerticalAlignment.Stretch;
			hostElement.ApplyTemplate();
			gridPanel.Children.Add(hostElement);
			InvalidateVisual();
		}

		internal object SelectedObject => _selectedValue;

		internal void SetSelectedObject(System.Collections.IEnumerable annotations) {
			// Both names are looked up by reflection; the multi-select property is preferred when
			// it exists, which is the case for the PropertyGrid created here.
			var propertyInfo = _propertyGrid.GetType().GetProperty("SelectedObjects");
			var propertyInfo2 = _propertyGrid.GetType().GetProperty("SelectedObject");
			if (propertyInfo != null) {
				// OfType drops anything that is not an Annotation, so two annotations and a string
				// give an array of two wrappers; an empty input gives an empty array, which
				// empties the grid.
				_selectedValue = annotations.OfType<Annotation>()
					.Select(a => _wrapperCreator(a)).ToArray();
				propertyInfo.GetSetMethod().Invoke(_propertyGrid, new object[] { _selectedValue });
			} else if (propertyInfo2 != null) {
				// Only the first wrapper is kept, or null when there is no annotation.
				_selectedValue =
					annotations.OfType<Annotation>().Select(a => _wrapperCreator(a)).FirstOrDefault();
				propertyInfo2.GetSetMethod().Invoke(_propertyGrid, new object[] { _selectedValue });
			}
		}

		/// <summary>
		/// Turns on user painting, painting only in WM_PAINT and double buffering, so the hosted
		/// grid redraws with less flicker.
		/// </summary>
		class WinPropertyGrid : System.Windows.Forms.PropertyGrid
		{
			public WinPropertyGrid()
			{
				this.SetStyle(System.Windows.Forms.ControlStyles.UserPaint | System.Windows.Forms.ControlStyles.AllPaintingInWmPaint | System.Windows.Forms.ControlStyles.DoubleBuffer, true);
			}
		}

		/// <summary>
		/// Acts as the grid's type descriptor for one annotation: the grid reads the property list
		/// from _pdc and asks GetPropertyOwner which object each descriptor should be invoked on.
		/// </summary>
		[SmartAssembly.Attributes.DoNotObfuscateType]
		class AnnotationWrapper : ICustomTypeDescriptor
		{
			private readonly Annotation _annotation;
			private readonly PropertyDescriptorCollection _pdc;

			/// <summary>
			/// Property names and types that FilterProperties swaps for the wrapper's own members;
			/// GetPropertyOwner uses the same keys.
			/// </summary>
			private static readonly IDictionary<string, Type> __properties = new Dictionary<string, Type> {
				{ "X", typeof(float) },
				{ "Y", typeof(float) },
				{ "Height", typeof(float) },
				{ "Width", typeof(float) },
				{ "Bounds", typeof(RectangleF) },
				{ "PageRectangle", typeof(RectangleF) },
			};

			public AnnotationWrapper(Annotation annotation) {
				_annotation = annotation;
				// Only properties that carry Browsable(true) metadata are collected.
				var pdc = TypeDescriptor.GetProperties(annotation.GetType(), new Attribute[] { new BrowsableAttribute(true) });
				_pdc = FilterProperties(pdc);
			}

			[Category("Layout")]
			public float X {
				get { return _annotation.X; }
				set {
					// An unchanged value skips validation. Otherwise the current bounds with the
					// new X are checked; e.g. width 2 and X 7 give Right 9, which exceeds a scaled
					// page width of 8.5, so the setter throws with the X message and the
					// annotation keeps its old X.
					if (X != value) {
						ValidateBoundsIf(
							b => {
								b.X = value;
								return b;
							},
							r => r,
							WpfResources.Error_AnnotationX);
						_annotation.X = value;
					}
				}
			}

			[Category("Layout")]
			public float Y {
				get { return _annotation.Y; }
				set {
					if (Y != value) {
						ValidateBoundsIf(
							b => {
								b.Y = value;
								return b;
							},
							r => r,
							WpfResources.Error_AnnotationY);
						_annotation.Y = value;
					}
				}
			}
			[Category("Layout")]
			public float Width {
				get { return _annotation.Width; }
				set {
					if (Width != value) {
						ValidateBoundsIf(
							b => {
								b.Width = value;
								return b;
							},
							r => r,
							WpfResources.Error_AnnotationWidth);
						_annotation.Width = value;
					}
				}
			}
			[Category("Layout")]
			public float Height {
				get { return _annotation.Height; }
				set {
					if (Height != value) {
						ValidateBoundsIf(
							b => {
								b.Height = value;
								return b;
							},
							r => r,
							WpfResources.Error_AnnotationHeight);
						_annotation.Height = value;
					}
				}
			}

			[Browsable(false)]
			public RectangleF Bounds {
				get { return _annotation.Bounds; }
				set {
					ValidateBoundsIf(
						b => b,
						r => r,
						WpfResources.Error_AnnotationBounds);
					_annotation.Bounds = value;
				}
			}

			[Browsable(false)]
			public RectangleF PageRectangle {
				get { return _annotation.PageRectangle; }
				set {
					ValidateBoundsIf(
						b => b,
						r => value,
						WpfResources.Error_AnnotationBounds);
					_annotation.PageRectangle = value;
				}
			}

			/// <summary>
			/// Metadata queries are forwarded to the annotation with noCustomTypeDesc set to true,
			/// so the annotation's own type information is reported.
			/// </summary>
			AttributeCollection ICustomTypeDescriptor.GetAttributes() {
				return TypeDescriptor.GetAttributes(_annotation, true);
			}
			string ICustomTypeDescriptor.GetClassName() {
				return TypeDescriptor.GetClassName(_annotation, true);
			}
			string ICustomTypeDescriptor.GetComponentName() {
				return TypeDescriptor.GetComponentName(_annotation, true);
			}
			TypeConverter ICustomTypeDescriptor.GetConverter() {
				return TypeDescriptor.GetConverter(_annotation, true);
			}
			EventDescriptor ICustomTypeDescriptor.GetDefaultEvent() {
				return TypeDescriptor.GetDefaultEvent(_annotation, true);
			}
			PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty() {
				return TypeDescriptor.GetDefaultProperty(_annotation);
			}
			object ICustomTypeDescriptor.GetEditor(Type editorBaseType) {
				return TypeDescriptor.GetEditor(_annotation, editorBaseType, true);
			}
			EventDescriptorCollection ICustomTypeDescriptor.GetEvents() {
				return TypeDescriptor.GetEvents(_annotation, true);
			}
			EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes) {
				return TypeDescriptor.GetEvents(_annotation, attributes, true);
			}
			/// <summary>
			/// Both overloads ignore any attribute filter and return the collection built in the
			/// constructor.
			/// </summary>
			PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties() {
				return _pdc;
			}
			PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes) {
				return _pdc;
			}
			/// <summary>
			/// Descriptors for the six layout names were created on AnnotationWrapper, so the
			/// wrapper must be their owner; every other descriptor, or a null one, is invoked on
			/// the annotation.
			/// </summary>
			object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd) {
				if (pd == null || !__properties.ContainsKey(pd.Name)) {
					return _annotation;
				}
				return this;
			}

			/// <summary>
			/// The copy is created with readOnly false so that Remove and Add work. Only names the
			/// annotation actually exposes are replaced, each by a descriptor on the wrapper type
			/// with the type from the table; replaced entries are appended at the end of the
			/// collection.
			/// </summary>
			private PropertyDescriptorCollection FilterProperties(PropertyDescriptorCollection collection) {
				var array = new PropertyDescriptor[collection.Count];
				collection.CopyTo(array, 0);
				var pdc = new PropertyDescriptorCollection(array, false);
				PropertyDescriptor pd;
				foreach (var item in __properties) {
					pd = pdc[item.Key];
					if (pd != null) {
						pdc.Remove(pd);
						pdc.Add(TypeDescriptor.CreateProperty(typeof(AnnotationWrapper), item.Key, item.Value));
					}
				}
				return pdc;
			}

			/// <summary>
			/// ifAction gives the candidate bounds and pageRect the page rectangle, which is
			/// divided by ScreenDpi on both axes. The bounds must start at non-negative X and Y,
			/// and Right and Bottom must fit within that width and height. If ScreenDpi were 96, a
			/// page width of 816 would allow Right up to 8.5. Failure throws a plain Exception
			/// carrying the given message.
			/// </summary>
			private void ValidateBoundsIf(Func<RectangleF, RectangleF> ifAction, Func<RectangleF, RectangleF> pageRect,
										  string message) {
				var bounds = ifAction(Bounds);
				var rect = pageRect(PageRectangle).ToRect().Scale(1f / RenderGlobals.ScreenDpi, 1f / RenderGlobals.ScreenDpi).ToSystem();
				bool contained = bounds.X >= 0
								 && bounds.Y >= 0
								 && bounds.Right >= 0
								 && bounds.Right <= rect.Width
								 && bounds.Bottom >= 0
								 && bounds.Bottom <= rect.Height;
				if (!contained) {
					throw new Exception(message);
				}
			}
		}
	}
}
