/*
 * Three field modes with explicit values: Field is 0, EncodeField is 1 and HalfEncodeField is 2.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    public enum EncodeType
    {
        Field = 0,
        EncodeField = 1,
        HalfEncodeField = 2,
    }
}
