namespace GrapeCity.Documents.Excel.ViewModel
{
    /// <summary>
    /// Builds one picture-shape model for a push button. Fill, picture, link, border and shadow
    /// data all come from the scheme's palette.
    /// </summary>
    internal class PushButtonBuilder:PageSettingsApplier
    {
        private readonly ColorScheme definition;
        public PushButtonBuilder(ColorScheme definition,PrintSheetPage page,PageSettings pageSettings):base(definition,page,pageSettings)
        {
            this.definition=definition;
        }
        protected override void OnUpdateLayout()
        {
            var container=new DrawingContainer();
            var model=new PictureShape();
            this.ApplyPageSettings(model,container);
            model.Type=FormControlKind.PushButton;
            model.Fill=this.definition.Mode;
            // Every following read goes through Palette and its nested members. A null palette, or
            // a null nested member, throws before the model is added.
            model.FillName=this.definition.Palette.g;
            model.FillData=this.definition.Palette.h;
            model.PictureName=this.definition.Palette.j.c;
            model.PictureData=this.definition.Palette.j.d;
            model.LinkName=this.definition.Palette.k.c;
            model.LinkData=this.definition.Palette.k.d;
            model.Border=this.definition.Palette.i;
            model.ShadowFormat=this.definition.Palette.l.e;
            model.Offset2=this.definition.Palette.l.g;
            model.IsVisible=this.definition.Palette.l.f;
            model.IsLocked=this.definition.Palette.l.h;
            container.Elements.Add(model);
            Content=container;
        }
    }
}
