/*
 * Shows a fixed tool window with a PropertyGrid that edits the annotations passed to
 * SetSelectedObject. Each Annotation is wrapped in an AnnotationWrapper, which gives the grid its
 * own property list: the annotation's browsable properties, with X, Y, Width, Height, Bounds and
 * PageRectangle re-pointed to same-named wrapper properties. Through GetPropertyOwner the grid
 * reads and writes those six via the wrapper, whose setters run ValidateBoundsIf before assigning
 * to the annotation. Every other property is read and written on the annotation directly.
 */
namespace GrapeCity.QuaveRen.Viewer.Win.Views
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using GrapeCity.QuaveRen.Document.Section.Annotations;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;
    using Rendering;

    [Obfuscation(Feature = "renaming", Exclude = true)]
    internal class AnnotationPropertiesForm : Form
    {
        private PropertyGrid propertyGrid;
        private System.ComponentModel.Container components;

        public AnnotationPropertiesForm()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout, size and text come from the form's resource file through ApplyResources; layout
        /// stays suspended until every control has been added.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(AnnotationPropertiesForm));
            this.propertyGrid = new PropertyGrid();
            this.SuspendLayout();
            resources.ApplyResources(this.propertyGrid, "propertyGrid");
            this.propertyGrid.LineColor = SystemColors.ScrollBar;
            this.propertyGrid.Name = "propertyGrid";
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.propertyGrid);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnnotationPropertiesForm";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Items that are not Annotation instances are dropped, so an empty or foreign sequence
        /// leaves the grid with nothing selected; with several annotations the grid edits them
        /// together.
        /// </summary>
        public void SetSelectedObject(IEnumerable annotations)
        {
            propertyGrid.SelectedObjects = annotations.OfType<Annotation>().Select(a => new AnnotationWrapper(a)).ToArray();
        }

        /// <summary>
        /// Acts as the grid's view of one annotation and supplies the property descriptors from
        /// _pdc instead of the annotation type's own.
        /// </summary>
        class AnnotationWrapper : ICustomTypeDescriptor
        {
            /// <summary>
            /// Names and types of the properties the wrapper takes over; FilterProperties and
            /// GetPropertyOwner both key on these names.
            /// </summary>
            private readonly static IDictionary<string, System.Type> __properties = new Dictionary<string, System.Type>
            {
                {"X", typeof(float)},
                {"Y", typeof(float)},
                {"Height", typeof(float)},
                {"Width", typeof(float)},
                {"Bounds", typeof(RectangleF)},
                {"PageRectangle", typeof(RectangleF)},
            };

            private readonly Annotation _annotation;
            private readonly PropertyDescriptorCollection _pdc;

            public AnnotationWrapper(Annotation annotation)
            {
                _annotation = annotation;
                var type = annotation.GetType();
                // Only properties marked browsable on the annotation's runtime type are kept, so
                // subclasses contribute their own extra properties.
                var pdc = TypeDescriptor.GetProperties(type, new[] { new BrowsableAttribute(true) });
                _pdc = FilterProperties(pdc);
            }

            [Category("Layout")]
            public float X
            {
                get { return _annotation.X; }
                set
                {
                    // Equal values return early, so re-entering an unchanged number skips
                    // validation and the assignment.
                    if (X != value)
                    {
                        // RectangleF is a struct, so the lambda edits a copy of Bounds; if the
                        // copy fails the check, the exception comes before the assignment and the
                        // annotation keeps its old X.
                        ValidateBoundsIf(b => { b.X = value; return b; }, r => r, Properties.Resources.Error_AnnotationX);
                        _annotation.X = value;
                    }
                }
            }

            [Category("Layout")]
            public float Y
            {
                get { return _annotation.Y; }
                set
                {
                    if (Y != value)
                    {
                        ValidateBoundsIf(b => { b.Y = value; return b; }, r => r, Properties.Resources.Error_AnnotationY);
                        _annotation.Y = value;
                    }
                }
            }

            [Category("Layout")]
            public float Width
            {
                get { return _annotation.Width; }
                set
                {
                    if (Width != value)
                    {
                        ValidateBoundsIf(b => { b.Width = value; return b; }, r => r, Properties.Resources.Error_AnnotationWidth);
                        _annotation.Width = value;
                    }
                }
            }

            [Category("Layout")]
            public float Height
            {
                get { return _annotation.Height; }
                set
                {
                    if (Height != value)
                    {
                        ValidateBoundsIf(b => { b.Height = value; return b; }, r => r, Properties.Resources.Error_AnnotationHeight);
                        _annotation.Height = value;
                    }
                }
            }

            [Browsable(false)]
            public RectangleF Bounds
            {
                get { return _annotation.Bounds; }
                set
                {
                    ValidateBoundsIf(b => b, r => r, Properties.Resources.Error_AnnotationBounds);
                    _annotation.Bounds = value;
                }
            }

            [Browsable(false)]
            public RectangleF PageRectangle
            {
                get { return _annotation.PageRectangle; }
                set
                {
                    // Checks the current bounds against the proposed page rectangle, so a page
                    // that would no longer hold the annotation is refused before it is stored.
                    ValidateBoundsIf(b => b, r => value, Properties.Resources.Error_AnnotationBounds);
                    _annotation.PageRectangle = value;
                }
            }

            AttributeCollection ICustomTypeDescriptor.GetAttributes()
            {
                return TypeDescriptor.GetAttributes(_annotation, true);
            }

            string ICustomTypeDescriptor.GetClassName()
            {
                return TypeDescriptor.GetClassName(_annotation, true);
            }

            string ICustomTypeDescriptor.GetComponentName()
            {
                return TypeDescriptor.GetComponentName(_annotation, true);
            }

            TypeConverter ICustomTypeDescriptor.GetConverter()
            {
                return TypeDescriptor.GetConverter(_annotation, true);
            }

            EventDescriptor ICustomTypeDescriptor.GetDefaultEvent()
            {
                return TypeDescriptor.GetDefaultEvent(_annotation, true);
            }

            PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty()
            {
                return TypeDescriptor.GetDefaultProperty(_annotation);
            }

            object ICustomTypeDescriptor.GetEditor(System.Type editorBaseType)
            {
                return TypeDescriptor.GetEditor(_annotation, editorBaseType, true);
            }

            EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
            {
                return TypeDescriptor.GetEvents(_annotation, true);
            }

            EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes)
            {
                return TypeDescriptor.GetEvents(_annotation, attributes, true);
            }

            PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
            {
                return _pdc;
            }

            /// <summary>
            /// The attribute filter is ignored; both overloads hand back the same collection built
            /// in the constructor.
            /// </summary>
            PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes)
            {
                return _pdc;
            }

            /// <summary>
            /// The grid uses the owner as the target object for reads and writes, so the six listed
            /// names resolve to this wrapper and everything else, including a null descriptor, to
            /// the annotation.
            /// </summary>
            object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd)
            {
                return pd == null || !__properties.ContainsKey(pd.Name) ? _annotation : (object) this;
            }

            private PropertyDescriptorCollection FilterProperties(PropertyDescriptorCollection collection)
            {
                PropertyDescriptor[] size = new PropertyDescriptor[collection.Count];
                collection.CopyTo(size, 0);
                // The copy is built as a writable collection, so the Remove and Add calls below
                // can change it.
                PropertyDescriptorCollection pdc = new PropertyDescriptorCollection(size, false);

                foreach (KeyValuePair<string, System.Type> prop in __properties)
                {
                    PropertyDescriptor pd = pdc[prop.Key];
                    if (pd != null)
                    {
                        pdc.Remove(pd);
                        // The replacement descriptor reflects on AnnotationWrapper, so a name is
                        // swapped only if the annotation type already exposed it as browsable;
                        // absent names are never added.
                        pdc.Add(TypeDescriptor.CreateProperty(typeof (AnnotationWrapper), prop.Key, prop.Value));
                    }
                }

                return pdc;
            }

            /// <summary>
            /// ifAction yields the candidate bounds and pageRect the candidate page rectangle;
            /// passing identity for either keeps the current value, and any failure throws with the
            /// given message.
            /// </summary>
            private void ValidateBoundsIf(Func<RectangleF, RectangleF> ifAction, Func<RectangleF, RectangleF> pageRect, string message)
            {
                var bounds = ifAction(Bounds);
                var res = GraphicsPageView.ScreenResolution;
                // Scales the page by the reciprocal of the screen resolution on each axis; with a
                // resolution of 96 on X, a page width of 960 becomes 10.
                var page = pageRect(PageRectangle).ToRect().Scale(1f/res.X, 1f/res.Y).ToSystem();
                // Only the page's width and height are compared, not its origin: with a page width
                // of 10, bounds at X 2 with width 9 give Right 11 and are rejected.
                var valid = bounds.X >= 0f && bounds.Y >= 0f
                    && bounds.Right >= 0f && bounds.Right <= page.Width
                    && bounds.Bottom >= 0f && bounds.Bottom <= page.Height;
                if (!valid)
                    throw new System.Exception(message);
            }
        }
    }
}
