using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Controls.Design
{
    /// <summary>
    /// Defines a default size
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class DefaultSizeAttribute : Attribute
    {
        private SizeF m_size;

        /// <summary>
        /// Takes a width and a height to create a default size
        /// </summary>
        /// <param name="width">Width of the SizeF</param>
        /// <param name="height">Height of the SizeF</param>
        public DefaultSizeAttribute(float width, float height)
        {
            m_size.Width = width;
            m_size.Height = height;
        }

        /// <summary>
        /// Get or Set the Size
        /// </summary>
        public SizeF Size
        {
            get
            {
                return m_size;
            }
            set
            {
                m_size = value;
            }
        }
    }
}
