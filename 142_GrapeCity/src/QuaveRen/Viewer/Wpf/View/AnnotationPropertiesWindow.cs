/*
 * Hosts a Windows Forms property grid inside a WPF control so that annotations can be edited.
 * OnApplyTemplate builds the grid, wraps it in a WindowsFormsHost placed in the template's grid,
 * and stores a factory that wraps each Annotation in an AnnotationDescriptor. SetSelectedObject
 * must run after OnApplyTemplate, because both the grid and the factory are set there. It wraps
 * the annotations and passes them to the grid through reflection. The descriptor shows the
 * annotation's own properties but replaces the layout ones with its own, and those setters reject
 * bounds that leave the page before writing to the annotation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using GrapeCity.QuaveRen.Document.Section.Annotations;
using GrapeCity.QuaveRen.Viewer.Wpf.Internal;

namespace GrapeCity.QuaveRen.Viewer.Wpf.View
{
  [TemplatePart(Name = WindowGrid, Type = typeof (Grid))]
  [DesignTimeVisible(false)]
  internal sealed partial class AnnotationPropertiesWindow : UserControl
  {
    private const string WindowGrid = "WindowGrid";
    private Func<Annotation, object> _wrapperCreator;
    private object _propertyGrid;
    private object _selectedValue;

    public AnnotationPropertiesWindow() => DefaultStyleKey = typeof (AnnotationPropertiesWindow);

    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();
      // The template must contain a Grid named WindowGrid, because the host is added to its
      // Children.
      Grid templateChild = GetTemplateChild(WindowGrid) as Grid;
      var windowsFormsHost = new WindowsFormsHost();
      var propertyGrid = new PropertyGridHost();
      windowsFormsHost.Child = propertyGrid;
      _propertyGrid = propertyGrid;
      _wrapperCreator = annotation => new AnnotationDescriptor(annotation);
      windowsFormsHost.HorizontalAlignment = HorizontalAlignment.Stretch;
      windowsFormsHost.VerticalAlignment = VerticalAlignment.Stretch;
      windowsFormsHost.ApplyTemplate();
      templateChild.Children.Add(windowsFormsHost);
      InvalidateVisual();
    }

    /// <summary>
    /// Holds whatever SetSelectedObject last passed to the grid. That is an array of wrappers on
    /// the SelectedObjects path, or a single wrapper or null on the fallback path.
    /// </summary>
    internal object SelectedObject => _selectedValue;

    internal void SetSelectedObject(IEnumerable annotations)
    {
      // OfType drops items that are not Annotation. On this path every remaining annotation is
      // wrapped and the whole array is given to the grid.
      PropertyInfo propertyInfo = _propertyGrid.GetType().GetProperty("SelectedObjects");
      if (propertyInfo != null)
      {
        _selectedValue = annotations.OfType<Annotation>().Select(a => _wrapperCreator(a)).ToArray();
        propertyInfo.GetSetMethod().Invoke(_propertyGrid, new[] {_selectedValue});
      }
      else
      {
        // On the fallback path only the first wrapper is used, or null when the sequence holds no
        // Annotation.
        PropertyInfo property = _propertyGrid.GetType().GetProperty("SelectedObject");
        // When the grid has neither property, nothing is set and _selectedValue keeps its earlier
        // value.
        if (property == null)
          return;
        _selectedValue = annotations.OfType<Annotation>().Select(a => _wrapperCreator(a)).FirstOrDefault();
        property.GetSetMethod().Invoke(_propertyGrid, new[] {_selectedValue});
      }
    }

    /// <summary>
    /// Turns on double-buffered painting for the hosted grid.
    /// </summary>
    private class PropertyGridHost : System.Windows.Forms.PropertyGrid
    {
      public PropertyGridHost() =>
        SetStyle(System.Windows.Forms.ControlStyles.UserPaint | System.Windows.Forms.ControlStyles.AllPaintingInWmPaint | System.Windows.Forms.ControlStyles.DoubleBuffer, true);
    }

    private partial class AnnotationDescriptor : ICustomTypeDescriptor
    {
      private readonly Annotation _annotation;
      private readonly PropertyDescriptorCollection _pdc;

      /// <summary>
      /// The property list is built once here, so the grid always sees the same filtered collection
      /// for this annotation.
      /// </summary>
      public AnnotationDescriptor(Annotation annotation)
      {
        _annotation = annotation;
        _pdc = FilterProperties(TypeDescriptor.GetProperties(annotation));
      }

      /// <summary>
      /// Unchanged values skip validation. Otherwise the current Bounds with X replaced is checked
      /// before the annotation is touched, so a rejected value leaves it as it was.
      /// </summary>
      [Category("Layout")]
      public float X
      {
        get => _annotation.X;
        set
        {
          if (X == value)
            return;
          ValidateBoundsIf(b =>
          {
            b.X = value;
            return b;
          }, r => r, WpfResources.Error_AnnotationX);
          _annotation.X = value;
        }
      }

      [Category("Layout")]
      public float Y
      {
        get => _annotation.Y;
        set
        {
          if (Y == value)
            return;
          ValidateBoundsIf(b =>
          {
            b.Y = value;
            return b;
          }, r => r, WpfResources.Error_AnnotationY);
          _annotation.Y = value;
        }
      }

      [Category("Layout")]
      public float Width
      {
        get => _annotation.Width;
        set
        {
          if (Width == value)
            return;
          ValidateBoundsIf(b =>
          {
            b.Width = value;
            return b;
          }, r => r, WpfResources.Error_AnnotationWidth);
          _annotation.Width = value;
        }
      }

      [Category("Layout")]
      public float Height
      {
        get => _annotation.Height;
        set
        {
          if (Height == value)
            return;
          ValidateBoundsIf(b =>
          {
            b.Height = value;
            return b;
          }, r => r, WpfResources.Error_AnnotationHeight);
          _annotation.Height = value;
        }
      }

      /// <summary>
      /// Browsable(false) hides this from the grid, but the setter still runs page validation.
      /// </summary>
      [Browsable(false)]
      public RectangleF Bounds
      {
        get => _annotation.Bounds;
        set
        {
          ValidateBoundsIf(b => b, r => r, WpfResources.Error_AnnotationBounds);
          _annotation.Bounds = value;
        }
      }

      /// <summary>
      /// This is the source of the page size that ValidateBoundsIf measures against.
      /// </summary>
      private RectangleF PageRectangle => _annotation.PageRectangle;

      /// <summary>
      /// Everything except properties and property owners is answered from the annotation itself,
      /// ignoring custom type descriptors.
      /// </summary>
      AttributeCollection ICustomTypeDescriptor.GetAttributes() => TypeDescriptor.GetAttributes(_annotation, true);

      string ICustomTypeDescriptor.GetClassName() => TypeDescriptor.GetClassName(_annotation, true);

      string ICustomTypeDescriptor.GetComponentName() => TypeDescriptor.GetComponentName(_annotation, true);

      TypeConverter ICustomTypeDescriptor.GetConverter() => TypeDescriptor.GetConverter(_annotation, true);

      EventDescriptor ICustomTypeDescriptor.GetDefaultEvent() => TypeDescriptor.GetDefaultEvent(_annotation, true);

      PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty() => TypeDescriptor.GetDefaultProperty(_annotation);

      object ICustomTypeDescriptor.GetEditor(Type editorBaseType) =>
        TypeDescriptor.GetEditor(_annotation, editorBaseType, true);

      EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
      {
        return TypeDescriptor.GetEvents(_annotation, true);
      }

      EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes) =>
        TypeDescriptor.GetEvents(_annotation, attributes, true);

      /// <summary>
      /// Both overloads return the same cached collection, and the attribute filter is ignored.
      /// </summary>
      PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties() => _pdc;

      PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes) => _pdc;

      /// <summary>
      /// For names in __properties the wrapper is the owner, so the grid's edits go through the
      /// validating setters. All other edits go straight to the annotation, and a null descriptor
      /// maps to "", which gives the annotation.
      /// </summary>
      object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd) =>
        __properties.ContainsKey(pd?.Name ?? "") ? this : (object) _annotation;

      /// <summary>
      /// The descriptors are copied into a new collection so entries can be removed and added. Each
      /// name in __properties replaces the annotation's descriptor of that name, if one exists,
      /// with one bound to AnnotationDescriptor.
      /// </summary>
      private PropertyDescriptorCollection FilterProperties(PropertyDescriptorCollection collection)
      {
        var properties = new PropertyDescriptor[collection.Count];
        collection.CopyTo(properties, 0);
        var descriptorCollection = new PropertyDescriptorCollection(properties);
        foreach (KeyValuePair<string, Type> property in __properties)
        {
          PropertyDescriptor propertyDescriptor = descriptorCollection[property.Key];
          if (propertyDescriptor != null)
            descriptorCollection.Remove(propertyDescriptor);
          descriptorCollection.Add(TypeDescriptor.CreateProperty(typeof (AnnotationDescriptor), property.Key,
            property.Value));
        }

        return descriptorCollection;
      }

      /// <summary>
      /// The page rectangle is scaled by 1/ScreenDpi on both axes, and only its Width and Height
      /// are used. For example, with ScreenDpi 96 and a page 960 wide, the limit is 10, so X 8 with
      /// Width 3 gives Right 11 and throws.
      /// </summary>
      private void ValidateBoundsIf(Func<RectangleF, RectangleF> ifAction, Func<RectangleF, RectangleF> pageRect,
        string message)
      {
        RectangleF rect = pageRect(PageRectangle).ToRect().Scale(1f / DpiInfo.ScreenDpi, 1f / DpiInfo.ScreenDpi)
          .ToSystem();
        RectangleF rectangleF = ifAction(Bounds);
        if (rectangleF.X >= 0.0 && rectangleF.Y >= 0.0 && (rectangleF.Right >= 0.0 && rectangleF.Right <= rect.Width) &&
            rectangleF.Bottom >= 0.0 && rectangleF.Bottom <= rect.Height)
          return;
        // A plain Exception carrying the resource message reaches the caller, and the assignment
        // after the call does not happen.
        throw new Exception(message);
      }

      /// <summary>
      /// These names drive both the replacement descriptors in FilterProperties and the owner
      /// choice in GetPropertyOwner.
      /// </summary>
      private static readonly IDictionary<string, Type> __properties = new Dictionary<string, Type>
      {
        {"X", typeof (float)},
        {"Y", typeof (float)},
        {"Height", typeof (float)},
        {"Width", typeof (float)},
        {"Bounds", typeof (RectangleF)},
        {"PageRectangle", typeof (RectangleF)}
      };
    }
  }
}
