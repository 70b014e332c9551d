/*
 * Describes a numbered text of a given type together with its lines.
 */
using System.Collections.Generic;

namespace Evvazo.SamPlus.Model.DTO
{
    public class Text
    {
        public int Id { get; set; }
        public int TextNo { get; set; }
        public int Type { get; set; }

        /// <summary>
        /// TextLines is virtual and has no initializer.
        /// </summary>
        public virtual ICollection<TextLine> TextLines { get; set; }

    }
}
