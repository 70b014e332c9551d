using System;

namespace GrapeCity.QuaveRen
{
    /// <summary>
    /// Represents a resource description.
    /// </summary>
    public readonly struct ResourceInfo
    {
        /// <summary>
        /// Gets name of the resource.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets type of the resource.
        /// </summary>
        public ResourceType Type { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceInfo"/> structure.
        /// </summary>
        /// <param name="name">Name of the resource.</param>
        /// <param name="type">Type of the resource.</param>
        public ResourceInfo(string name, ResourceType type)
        {
            Name = name;
            Type = type;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceInfo"/> structure.
        /// </summary>
        /// <param name="name">Name of the resource.</param>
        [Obsolete("This constructor is obsolete.", true)]
        public ResourceInfo(string name)
        {
            Name = name;
            Type = ResourceType.Other;
        }
    }
}
