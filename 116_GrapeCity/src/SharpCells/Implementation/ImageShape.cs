/*
 * Image shape that stores its picture in a shared ImageTable and keeps only the returned index.
 * Identical image data gets the existing index with its reference count raised, and clones share
 * both the table and the index.
 */
namespace GrapeCity.SharpCells.Implementation
{
	internal class ImageShape : Shape
	{		
		public ImageShape(byte[] imageData, ImageTable table, bool autoSize = true)
		{
			UniqueImage img = new UniqueImage(imageData, autoSize);
			imageIndex = table.Add(img);
			this.ShapeType = ShapeType.Image;
			this.table = table;
		}

		private ImageShape(ImageShape anotherShape)
		{
			this.ShapeId = anotherShape.ShapeId;
			this.ShapeType = anotherShape.ShapeType;
			this.table = anotherShape.table;
			this.imageIndex = anotherShape.imageIndex;
		}

		private readonly ImageTable table;		
		
		private readonly int imageIndex;

		public int ImageIndex 
		{
			get 
			{
				return imageIndex;
			}
		}

		public override object Clone()
		{
			return new ImageShape(this);
		}
	}
}
