/*
 * Marks a class with the type of renderer to use for it; one per class, inherited by subclasses.
 */
using System;

namespace GrapeCity.Viewer.Common
{
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
  public class DocumentRendererAttribute : Attribute
  {
    private readonly Type _rendererType;

    public DocumentRendererAttribute(Type rendererType)
    {
      _rendererType = rendererType;
    }

    public Type RendererType
    {
      get { return _rendererType; }
    }
  }
}
