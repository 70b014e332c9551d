/*
 * Builds a JSON mapping model for a few extension-list types and reads or writes no streams
 * itself. ApplyConfiguration registers four entities: a root whose optional body maps to extLst, a
 * name/value pair, a uri entry with an optional creationId, and an ext container whose shape
 * depends on the JSON token type.
 */
using GrapeCity.Documents.Excel.AutoIo.Ssjson;
using System;
using System.IO;
using Newtonsoft.Json.Linq;

namespace GrapeCity.Documents.Excel.AutoIo
{
#pragma warning disable 1591
    internal class DrawingSerializer : SourceGenerator
    {
        public override string FolderName => "Drawing";

        /// <summary>
        /// Both stream directions throw, so this class is useful only for the model it configures.
        /// </summary>
        public override void Write(Stream stream) => throw new NotSupportedException();

        public override void Read(Stream stream) => throw new NotSupportedException();

        protected override void ApplyConfiguration(ModelBuilder builder)
        {
            builder.AddEntity((MemberListBuilder<JsonRoot> e) => e.Optional((JsonRoot t) => t.Body).Name("extLst"));

            builder.AddEntity((MemberListBuilder<JsonNameValue> e) =>
            {
                e.Required((JsonNameValue d) => d.Name).Name("");
                e.Required((JsonNameValue d) => d.Value).Name("id");
            });

            builder.AddEntity((MemberListBuilder<JsonElement2> e) =>
            {
                e.Required((JsonElement2 d) => d.Label).Name("uri");
                e.Optional((JsonElement2 d) => d.Pair).Name("creationId");
            });

            // An ext value that is a JSON array fills Elements with each item, while a JSON object
            // fills the single optional Header instead.
            builder.AddEntity((MemberListBuilder<JsonContent> e) => e.Optional((JsonContent t) => t.Content).Name("ext").Configure((TokenMapBuilder<JsonContainer> c) =>
            {
                c.AddToken(JTokenType.Array).Many((JsonContainer v) => v.Elements);
                c.AddToken(JTokenType.Object).Optional((JsonContainer v) => v.Header);
            }));
        }
    }
}
#pragma warning restore 1591
