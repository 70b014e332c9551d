using System;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// The Category of the building block.
    /// </summary>
    public class Category
    {
        /// <summary>
        /// Null until set; the setter never stores null or whitespace, so HasName distinguishes
        /// unnamed categories.
        /// </summary>
        String _name;
        BuildingBlockGallery _gallery = BuildingBlockGallery.Default;

        internal Category()
        {
        }

        /// <summary>
        /// Copies the name only when present, since assigning a missing name through the setter
        /// would throw.
        /// </summary>
        internal Category(Category category)
        {
            if (category.HasName)
            {
                Name = category.Name;
            }
            Gallery = category.Gallery;
        }

        /// <summary>
        /// Gets or sets the name of this Category.
        /// </summary>
        public String Name
        {
            get { return _name; }
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    throw new PropertyNullOrWhiteSpaceException();
                }
                _name = value;
            }
        }

        internal bool HasName => !string.IsNullOrWhiteSpace(_name);

        /// <summary>
        /// Gets or sets the gallery of this Category.
        /// </summary>
        public BuildingBlockGallery Gallery
        {
            get { return _gallery; }
            set { _gallery = value; }
        }
    }
}
