/*
 * Shows a slicer as a shape whose Model is the owner viewed as a GroupModel, which is null for any
 * other owner type. Duplicate wraps the model's copy.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
	internal class SlicerShape : ShapeBase2
	{
		internal GroupModel Model
		{
			get => owner as GroupModel;
			set => owner = value;
		}

		public override ShapeType Type => ShapeType.Slicer;

		public override IShape Duplicate()
		{
			return GetOrCreateExtension<SlicerShape>(Model.Duplicate());
		}
	}
}
