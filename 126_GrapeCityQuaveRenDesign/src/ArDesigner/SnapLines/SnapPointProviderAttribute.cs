using System;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SnapLines
{
    /// <summary>
    /// Attribute that specifies implementation of <see cref="ISnapPointProvider"/>
    /// that provides snap points for the component(s) on the design surface.
    /// </summary>
    /// <remarks>
    /// Writing <see cref="ISnapPointProvider"/> implementation for a component is not mandatory.
    /// If the attribute is not specified for the component the provider will provide snap points
    /// for the component position only (margins and bounds with respect to design surface and
    /// control location).
    /// </remarks>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    internal sealed class SnapPointProviderAttribute : Attribute
    {
        private readonly Type _providerType;

        /// <summary>
        /// Initializes new instance of <see cref="SnapPointProviderAttribute"/>.
        /// </summary>
        public SnapPointProviderAttribute(Type providerType)
        {
            // A null type is rejected at declaration time rather than when the provider is later
            // created.
            if (providerType == null) throw new ArgumentNullException(nameof(providerType));
            // The type is not checked to implement ISnapPointProvider here; that holds only by
            // convention at the use site.
            _providerType = providerType;
        }

        /// <summary>
        /// <see cref="Type"/> of <see cref="ISnapPointProvider"/> implementation.
        /// </summary>
        public Type ProviderType => _providerType;
    }
}
