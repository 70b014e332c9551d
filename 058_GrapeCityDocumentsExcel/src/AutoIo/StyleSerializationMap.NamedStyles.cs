/*
 * Declares serialization member mappings for two style records, binding each member to a
 * serialized name through a fluent builder; both records put their text key under the same
 * "typeName" name.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
    using GrapeCity.Documents.Excel.AutoIo.Styles;
    internal partial class StyleSerializationMap : SourceGenerator
    {
        private sealed partial class DelegateCache
        {
            internal void MapDefaultStyle(MemberListBuilder<LevelledText> a)
            {
                a.Required((LevelledText e) => e.Text).Name("typeName");
                // Level is also required, but it declares 1 as its default value.
                a.Required((LevelledText e) => e.Level).Name("editorType").Default(1);
            }
            internal void MapNamedStyle(MemberListBuilder<KeyPair> a)
            {
                a.Required((KeyPair e) => e.Key).Name("typeName");
                a.Required((KeyPair e) => e.Value).Name("format");
            }
        }
    }
}
