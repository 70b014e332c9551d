/*
 * defPPr is 0 and each lvlNPPr is N, so a level number maps straight to its value.
 */
namespace GrapeCity.Drawing{
    enum TextParagraphPropertiesType
    {
        defPPr,
        lvl1PPr,
        lvl2PPr,
        lvl3PPr,
        lvl4PPr,
        lvl5PPr,
        lvl6PPr,
        lvl7PPr,
        lvl8PPr,
        lvl9PPr
    }
}
