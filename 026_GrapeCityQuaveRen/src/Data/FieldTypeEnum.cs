/*
 * Public field type enum: None is zero, followed by six data types.
 */
namespace GrapeCity.QuaveRen.Data
{
    public enum FieldTypeEnum
    {
        None,
        String,
        Date,
        Int32,
        Float,
        Double,
        Boolean
    }
}
