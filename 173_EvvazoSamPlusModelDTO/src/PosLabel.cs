using System.ComponentModel.DataAnnotations;

namespace Evvazo.SamPlus.Model.DTO
{
    /// <summary>
    /// PosLabel points to its format only by PosLabelFormatId; there is no navigation property.
    /// </summary>
    public class PosLabel
    {
        [Key]
        public int Id { get; set; }
        public int LabelNo { get; set; }
        // CONSTRAINT: Name = "FK_PosLabel_PosLabelFormat" ignored since there is no navigation property
        public int PosLabelFormatId { get; set; }
        public string LabelTemplate { get; set; }
        public int LabelType { get; set; }
        /// <summary>
        /// ItemLines has no range check, so 0 or negative values pass.
        /// </summary>
        public int ItemLines { get; set; }

    }
}
