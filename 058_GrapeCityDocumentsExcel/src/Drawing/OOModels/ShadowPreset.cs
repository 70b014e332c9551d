/*
 * Twenty shadow presets, each valued one less than its numeric suffix.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal enum ShadowPreset
    {
        /// <summary>
        /// shdw1 is 0 and the default, so shdw20 is 19.
        /// </summary>
        shdw1,
        shdw2,
        shdw3,
        shdw4,
        shdw5,
        shdw6,
        shdw7,
        shdw8,
        shdw9,
        shdw10,
        shdw11,
        shdw12,
        shdw13,
        shdw14,
        shdw15,
        shdw16,
        shdw17,
        shdw18,
        shdw19,
        shdw20
    }
}
