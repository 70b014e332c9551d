/*
 * Describes one label data field: its value and type, which events clear it, its validation rule
 * and message, preset function settings, optional choices and related flags and numbers.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Evvazo.SamPlus.Model.DTO
{
    public class PosLabelData
    {
        [Key]
        public int Id { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
        public LabelDataType Type { get; set; }
        public bool Mandatory { get; set; }
        /// <summary>
        /// Each Clear flag is set separately, so a field can be marked to clear on any combination
        /// of print, new batch, start of day and new item.
        /// </summary>
        public bool ClearOnPrint { get; set; }
        public bool ClearOnNewBatch { get; set; }
        public bool ClearAtStartOfDay { get; set; }
        public bool ClearOnNewItem { get; set; }

        // Constraint: ForeignKeyConstraint1 ignored since POS entites are too complex to keep track of
        public ICollection<PosLabelDataOption> OptionList { get; set; }
        public UpdateAction UpdateAction { get; set; }
        /// <summary>
        /// ValidationRule and ValidationMessage are plain strings, and nothing in this class
        /// applies them.
        /// </summary>
        public string ValidationRule { get; set; }
        public string ValidationMessage { get; set; }
        public int PresetFunctionValue { get; set; }

        /// <summary>
        /// PresetFunctionTarget holds at most 20 characters and PresetFunctionData at most 255;
        /// these limits only take effect when the object is validated.
        /// </summary>
        [StringLength(20)]
        public string PresetFunctionTarget { get; set; }

        [StringLength(255)]
        public string PresetFunctionData { get; set; }

        public bool ReadOnly { get; set; }
        public string AIs { get; set; }
        public string AIField { get; set; }
        public bool MasterMode { get; set; }
        public int ItemLink { get; set; }
        public bool UsePlusMinus { get; set; }
        public int UserDataNumber { get; set; }

    }
}
