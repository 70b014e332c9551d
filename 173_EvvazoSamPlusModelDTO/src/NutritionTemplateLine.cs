/*
 * One numbered line of text within a nutrition template.
 */
namespace Evvazo.SamPlus.Model.DTO
{
    public class NutritionTemplateLine
    {
        public int LineNo { get; set; }
        public string LineText { get; set; }
    }
}
