/*
 * Produces the printable model for a push button: a fresh DrawingContainer holding one
 * PictureShape, which gets the page settings first, then the push button kind and the definition's
 * mode.
 */
namespace GrapeCity.Documents.Excel.ViewModel
{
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
            model.FillName=this.definition.Palette.Caption;
            model.FillData=this.definition.Palette.Image;
            // Caption and image are copied for three appearances in turn (the palette's own,
            // DownAppearance and RolloverAppearance), followed by the caption-image relation and
            // the four image scale settings.
            model.PictureName=this.definition.Palette.DownAppearance.Caption;
            model.PictureData=this.definition.Palette.DownAppearance.Image;
            model.LinkName=this.definition.Palette.RolloverAppearance.Caption;
            model.LinkData=this.definition.Palette.RolloverAppearance.Image;
            model.Border=this.definition.Palette.CaptionImageRelation;
            model.ShadowFormat=this.definition.Palette.ImageScale.Mode;
            model.Offset2=this.definition.Palette.ImageScale.Position;
            model.IsVisible=this.definition.Palette.ImageScale.Proportional;
            model.IsLocked=this.definition.Palette.ImageScale.IgnoreBorder;
            container.Elements.Add(model);
            Content=container;
        }
    }
}
