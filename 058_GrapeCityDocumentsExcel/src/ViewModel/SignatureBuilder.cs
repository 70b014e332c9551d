/*
 * Produces the printable model for a signature field: a TaggedShape in a fresh DrawingContainer
 * carrying page settings, the signature kind, the alignment and the wrapped flag.
 */
namespace GrapeCity.Documents.Excel.ViewModel
{
    internal class SignatureBuilder:PageSettingsApplier
    {
        private readonly ListStyle definition;
        public SignatureBuilder(ListStyle definition,PrintSheetPage page,PageSettings pageSettings):base(definition,page,pageSettings)
        {
            this.definition=definition;
        }
        protected override void OnUpdateLayout()
        {
            var container=new DrawingContainer();
            var model=new TaggedShape();
            this.ApplyPageSettings(model,container);
            model.Type=FormControlKind.Signature;
            model.Outline=this.definition.Alignment;
            model.IsHidden=this.definition.Wrapped;
            // Entries are appended one by one, in order, and an empty list adds no tags. Because
            // the model is new on each pass, earlier passes leave no tags behind.
            for(var index=0;index<this.definition.Entries.Count;index++)
            {
                model.Tags.Add(this.definition.Entries[index]);
            }
            container.Elements.Add(model);
            Content=container;
        }
    }
}
