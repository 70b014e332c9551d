/*
 * Lowest group level, found in MainGroup.SubGroups, with an int MainGroupCode.
 */
using System.ComponentModel.DataAnnotations;

namespace Evvazo.SamPlus.Model.DTO
{
    public class SubGroup : GroupBase
    {
        public int MainGroupCode { get; set; }
    }
}
