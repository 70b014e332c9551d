/*
 * Mutable struct of named-style fields; its default value has a null Name and zero ids.
 */
namespace GrapeCity.Documents.Excel
{
    internal struct StyleRecord
    {
        public string Name;
        public int XfId;
        public int BuiltinId;
        public bool Hidden;
        public bool CustomBuiltin;
        public int Level;
    }
}
