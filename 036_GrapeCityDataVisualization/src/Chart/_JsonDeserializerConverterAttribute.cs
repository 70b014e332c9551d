using System;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Represents the class used to serialize the varibles. You can create custom class to serialize varibles.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public class _JsonDeserializerConverterAttribute : Attribute
    {

        /// <summary>
        /// Gets the custom convert type.
        /// </summary>
        public Type ConverterType { get; private set; }

        /// <summary>
        /// Gets the arguments passed to custom convert.
        /// </summary>
        public Object[] ConverterArguments { get; private set; }

        /// <summary>
        /// Initializes a new instance of GrapeCity.DataVisualization.Chart._JsonDeserializerConverterAttribute.
        /// </summary>
        /// <param name="converterType">The custom convert type.</param>
        /// <param name="args">Arguments passed to custom convert.</param>
        public _JsonDeserializerConverterAttribute(Type converterType, params Object[] args)
        {
            this.ConverterType = converterType;
            this.ConverterArguments = args == null ? new Object[0] : args;
        }
    }
}
