/*
 * Pairs a value with an index into an image list, so that an owner-drawn list can show the value's
 * text beside a picture. A null value displays as empty text.
 */
using System.Collections.Generic;
using System.Resources;
using System.Windows.Forms.Design;

namespace GrapeCity.QuaveRen.Chart.Win.Descriptors
{
    #region TypeListItem

    /// <summary>
    /// List item which holds the display value and the image index.
    /// </summary>
    internal sealed class TypeListItem
    {
        public readonly object Value;
        public readonly int ImageIndex;

        /// <summary>
        /// Despite their names, txt becomes the displayed Value and val becomes the ImageIndex.
        /// </summary>
        public TypeListItem(object txt, int val)
        {
            this.Value = txt;
            this.ImageIndex = val;
        }

        public override string ToString()
        {
            if (Value != null)
                return Value.ToString();
            else
                return string.Empty;
        }
    }
    #endregion
}
