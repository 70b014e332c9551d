/*
 * Wall wrappers over a ThicknessFormatBase: WallImpl takes Format from Extension, takes the parent
 * chart from Context and has a virtual Thickness. SideWallImpl overrides Thickness with the same
 * forwarding, and BackWallImpl adds nothing.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
	internal class WallImpl : ExtensionFactory, IWall
	{
        internal ThicknessFormatBase Model2
		{
			get => owner as ThicknessFormatBase;
			set => owner = value;
        }

		public IChartFormat Format => Model2.Extension;

		public IChart Parent => GetOrCreateExtension<ChartImpl>(Model2.Context);

		public virtual int Thickness
		{
			get => Model2.Thickness;
			set => Model2.Thickness = value;
		}
    }

    internal class SideWallImpl : WallImpl
    {
		public override int Thickness
		{
			get => Model2.Thickness;
			set => Model2.Thickness = value;
		}
	}

    internal class BackWallImpl : WallImpl
    {
    }
}
