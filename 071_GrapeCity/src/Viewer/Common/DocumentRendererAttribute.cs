/*
 * Marks a class with the type of its document renderer; one attribute per class is allowed, and
 * derived classes inherit it.
 */
using System;
using System.Runtime.CompilerServices;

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
