/*
 * Represents a picture shape held in legacy VML drawings. FromVmlShape builds one from a VmlShape
 * and its image bytes, and ToVmlShape writes it back, mapping placement, position, lock and
 * visibility flags and the stored color settings onto the VML model. Color adjustments live in the
 * shape's own fields and are edited through the nested ShapePictureFormat, which derives a
 * PictureColorType from them. Cloning and copying to sheets go through ClonePicture with a fresh
 * name, while the model conversion overrides throw NotSupportedException. Deleting marks the shape
 * PendingRemove and opens a workbook update batch that OnDuplicated closes.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using System;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    using GrapeCity.Documents.Excel.Resources;
	internal class PictureShape2 : ShapeBase
	{
		/// <summary>
		/// Lifecycle marker checked by ToVmlShape: once OnDeleted sets PendingRemove, exporting the
		/// shape throws ObjectDisposedException.
		/// </summary>
		public enum SignaturesCollectionSynchronizationState
		{
			NotAdded = 0,
			Added = 1,
			PendingRemove = 2
		}

		/// <summary>
		/// Keeps no values itself. Every setting reads and writes the owner's brightness, contrast,
		/// grayscale and blackAndWhite fields, which ToVmlShape copies out as they are.
		/// </summary>
		private class ShapePictureFormat : IExtendedPictureFormat, IPictureFormat
		{
			private readonly PictureShape2 owner;

			/// <summary>
			/// Brightness uses FractionEncoding while Contrast uses LegacyFractionEncoding, so each
			/// field must be read back with the encoder that wrote it.
			/// </summary>
			public double Brightness
			{
				get
				{
					return FractionEncoding.Decode(owner.brightness);
				}
				set
				{
					owner.brightness = FractionEncoding.Encode(value);
				}
			}

			/// <summary>
			/// Checks run in a fixed order. BlackAndWhite comes before Grayscale because the
			/// BlackAndWhite setter sets both flags. Empty contrast and brightness mean Automatic,
			/// values near 0.15 contrast and 0.85 brightness mean Watermark, and anything else is
			/// Mixed. For example, grayscale true with blackAndWhite false gives Grayscale whatever
			/// adjustments are stored.
			/// </summary>
			public PictureColorType ColorType
			{
				get
				{
					if (owner.blackAndWhite)
					{
						return PictureColorType.BlackAndWhite;
					}
					if (owner.grayscale)
					{
						return PictureColorType.Grayscale;
					}
					if (string.IsNullOrEmpty(owner.contrast) && string.IsNullOrEmpty(owner.brightness))
					{
						return PictureColorType.Automatic;
					}
					if (FloatComparer.AlmostEqual(Contrast, 0.15) && FloatComparer.AlmostEqual(Brightness, 0.85))
					{
						return PictureColorType.Watermark;
					}
					return PictureColorType.Mixed;
				}
				set
				{
					// Grayscale and BlackAndWhite leave contrast and brightness as they are, and
					// only Automatic clears them. Mixed and any other value reach the throw.
					switch (value)
					{
					case PictureColorType.Automatic:
						owner.contrast = string.Empty;
						owner.brightness = string.Empty;
						owner.blackAndWhite = false;
						owner.grayscale = false;
						return;
					case PictureColorType.Grayscale:
						owner.blackAndWhite = false;
						owner.grayscale = true;
						return;
					case PictureColorType.BlackAndWhite:
						owner.blackAndWhite = true;
						owner.grayscale = true;
						return;
					// Writes both strings, so the empty check no longer returns Automatic and the
					// getter moves on to compare the decoded values.
					case PictureColorType.Watermark:
						owner.blackAndWhite = false;
						owner.grayscale = false;
						Brightness = 0.85;
						Contrast = 0.15;
						return;
					}
					throw new ArgumentOutOfRangeException();
				}
			}

			public double Contrast
			{
				get
				{
					return LegacyFractionEncoding.Decode(owner.contrast);
				}
				set
				{
					owner.contrast = LegacyFractionEncoding.Encode(value);
				}
			}

			/// <summary>
			/// The crop, fill, transparency and background members throw NotSupportedException on
			/// any access.
			/// </summary>
			public ICrop Crop
			{
				get
				{
					throw new NotSupportedException();
				}
			}

			public double CropBottom
			{
				get
				{
					throw new NotSupportedException();
				}
				set
				{
					throw new NotSupportedException();
				}
			}

			public double CropLeft
			{
				get
				{
					throw new NotSupportedException();
				}
				set
				{
					throw new NotSupportedException();
				}
			}

			public double CropRight
			{
				get
				{
					throw new NotSupportedException();
				}
				set
				{
					throw new NotSupportedException();
				}
			}

			public double CropTop
			{
				get
				{
					throw new NotSupportedException();
				}
				set
				{
					throw new NotSupportedException();
				}
			}

			public byte[] Fill
			{
				get
				{
					throw new NotSupportedException();
				}
				set
				{
					throw new NotSupportedException();
				}
			}

			/// <summary>
			/// The reported type is fixed at EMF, the same format ToVmlShape writes.
			/// </summary>
			public ImageType Type => ImageType.EMF;

			public bool HasPictureEffects => false;

			public double Transparency
			{
				get
				{
					throw new NotSupportedException();
				}
				set
				{
					throw new NotSupportedException();
				}
			}

			public string Url => null;

			public bool TransparentBackground
			{
				get
				{
					throw new NotSupportedException();
				}
				set
				{
					throw new NotSupportedException();
				}
			}

			public string Reference
			{
				get
				{
					return null;
				}
				set
				{
					throw new NotSupportedException();
				}
			}

			public ShapePictureFormat(PictureShape2 owner)
			{
				this.owner = owner;
			}
		}

		private ShapePictureFormat pictureFormat;

		/// <summary>
		/// Unrotated bounds cached by PictureData on first read; nothing in this class resets the
		/// cache.
		/// </summary>
		private DoubleRect? pictureBounds;

		private ShapeIdentity2 clientData;

		private byte[] pictureBytes;

		private string title;

		/// <summary>
		/// Encoded brightness and contrast strings; null or empty means no adjustment, which
		/// ColorType reports as Automatic.
		/// </summary>
		private string brightness;

		private bool grayscale;

		private bool blackAndWhite;

		private string contrast;

		private SignaturesCollectionSynchronizationState syncState = SignaturesCollectionSynchronizationState.NotAdded;

		/// <summary>
		/// The constructor assigns a non-null identity, so this stays true unless ClientData is
		/// later set to null.
		/// </summary>
		public override bool IsOverlay => ClientData != null;

		public override bool CanScaleCrop => false;

		public override bool CanMove => false;

		public override IExtendedPictureFormat PictureFormat => pictureFormat;

		public override AutoShapeType AutoShapeType
		{
			get
			{
				return ShapeGeometry;
			}
			set
			{
				ShapeGeometry = value;
			}
		}

		public override ShapeType Type => ShapeType.Picture;

		public override ShapeKind Kind => ShapeKind.Picture;

		/// <summary>
		/// Computed from the position, size and Rotation at the first read and then served from the
		/// cache, so later moves do not change it.
		/// </summary>
		internal DoubleRect PictureData
		{
			get
			{
				if (!pictureBounds.HasValue)
				{
					pictureBounds = ComputeUnrotatedBounds(new DoubleRect(LeftPoints, TopPoints, WidthPoints, HeightPoints), Rotation);
				}
				return pictureBounds.Value;
			}
		}

		internal ShapeIdentity2 ClientData
		{
			get
			{
				return clientData;
			}
			set
			{
				clientData = value;
			}
		}

		/// <summary>
		/// A negative width or height throws, but zero is allowed. When no identity is given, a new
		/// one gets a fresh GUID and the name edit.
		/// </summary>
		public PictureShape2(DrawingContext sheet, string name, byte[] imageBytes, double left, double top, double width, double height, ShapeIdentity2 identity = null)
			: base(sheet, name, left, top, width, height)
		{
			if (width < 0.0 || height < 0.0)
			{
				throw new InvalidOperationException(ResourceStrings.ExceptionShapeSize2);
			}
			PlacementMode = Placement.Move;
			ShapeGeometry = AutoShapeType.Mixed;
			InitializeImage(imageBytes, ImageType.EMF);
			if (identity == null)
			{
				identity = new ShapeIdentity2
				{
					ShapeGuid = Guid.NewGuid(),
					Name = "edit"
				};
			}
			ClientData = identity;
		}

		private void InitializeImage(byte[] data, ImageType type)
		{
			// The picture format is created before the fill and line formats. SetImage replaces
			// only the format wrapper and bytes, so the color fields, which live on the shape,
			// survive the swap.
			SetImage(data, type);
			FillFormat = CreateFillFormat();
			LineFormat = CreateLineFormat();
		}

		internal void SetImage(byte[] data, ImageType type)
		{
			CreatePictureFormat();
			pictureBytes = data;
		}

		private void CreatePictureFormat()
		{
			pictureFormat = new ShapePictureFormat(this);
		}

		/// <summary>
		/// Conversions to and from the AnchoredShape and ShapeBase3 models throw; this shape is
		/// written and read through ToVmlShape and FromVmlShape.
		/// </summary>
		public override AnchoredShape Create(WorkbookContext3 context, bool full = true)
		{
			throw new NotSupportedException();
		}

		public override void Apply(AnchoredShape model, WorkbookContext3 context)
		{
			throw new NotSupportedException();
		}

		internal override void ApplyModelExtras(ShapeBase3 model, WorkbookContext3 context)
		{
			throw new NotSupportedException();
		}

		internal override ShapeBase3 CreateModelExtras(WorkbookContext3 context, bool full = true)
		{
			throw new NotSupportedException();
		}

		private FillFormat CreateFillFormat()
		{
			return new FillFormat(this, StyleReference.FillFormat, null, this);
		}

		/// <summary>
		/// New pictures get an outline weight of 0.75.
		/// </summary>
		private LineFormatImpl CreateLineFormat()
		{
			return new LineFormatImpl(this, StyleReference.LineFormat, null)
			{
				Weight = 0.75
			};
		}

		internal override ShapeBase CreateClone(DrawingContext sheet, int rowOffset = 0, int columnOffset = 0)
		{
			return ClonePicture(sheet);
		}

		/// <summary>
		/// A null name makes GenerateShapeName pick the first free numbered picture name. The clone
		/// receives the same byte array reference and a clone of ClientData.
		/// </summary>
		private ShapeBase ClonePicture(DrawingContext sheet)
		{
			return new PictureShape2(sheet, GenerateShapeName(sheet, null), pictureBytes, Left, Top, Width, Height, ClientData.Clone());
		}

		public override ShapeBase CreateOnSheet(DrawingContext sheet)
		{
			return ClonePicture(sheet);
		}

		/// <summary>
		/// Holds the title string that ToVmlShape writes as the VML Title and FromVmlShape reads
		/// back.
		/// </summary>
		public string IsGrouped
		{
			get
			{
				return title;
			}
			set
			{
				title = value;
			}
		}

		public VmlShape ToVmlShape(int relationIndex, VmlDrawing3 drawing)
		{
			// A shape marked PendingRemove by OnDeleted cannot be exported.
			if (LifecycleState == SignaturesCollectionSynchronizationState.PendingRemove)
			{
				ObjectDisposedException ex = new ObjectDisposedException(Name);
				throw ex;
			}
			// Placement becomes two flags: MoveAndSize sets both, Move sets only moveWithCells,
			// and FreeFloating sets neither. They are written as Movable and Resizable, and
			// FromVmlShape reverses the mapping, so Resizable alone reads back as Move.
			bool sizeWithCells = ObjectPlacement == Placement.MoveAndSize;
			bool moveWithCells = ObjectPlacement != Placement.FreeFloating;
			// The VML Id carries the shape name and the VML Name carries the generated id, which
			// is why FromVmlShape takes the shape name from Id.
			string shapeId = GenerateShapeId(drawing);
			// Sizes and margins are written in points, and the z-index is fixed at 1.
			// Style.Visible carries IsUnlocked, and the image-data fields carry the raw
			// blackAndWhite, brightness, contrast and grayscale values. FromVmlShape restores all
			// of these under the same pairing, and the image relation id is rId followed by
			// relationIndex.
			return new VmlShape
			{
				Id = Name,
				Name = shapeId,
				ShapeKind = VmlDrawingKind.GraphicVmlDrawing,
				Title = IsGrouped,
				Style = new ShapeStyle
				{
					Height = new CssLength
					{
						Value = Height,
						Unit = "pt"
					},
					Width = new CssLength
					{
						Value = Width,
						Unit = "pt"
					},
					MarginTop = new CssLength
					{
						Value = Top,
						Unit = "pt"
					},
					MarginLeft = new CssLength
					{
						Value = Left,
						Unit = "pt"
					},
					ZIndex = 1,
					Position = "absolute",
					Visible = IsUnlocked
				},
				PositioningMode = null,
				FillColor = null,
				TextStyle = new LinkInfo(),
				ImageData = new ShapeImageData
				{
					encoding = "rId" + relationIndex,
					picture = new ImageData
					{
						Format = ImageFileFormat.emf,
						Bytes = pictureBytes
					},
					isCropped = blackAndWhite,
					target = brightness,
					altText = contrast,
					isCompressed = grayscale
				},
				Anchor = new DisplayOptions
				{
					editMode = "edit",
					ShowGrid = true,
					AllowMove = true,
					ShowHeaders = true,
					ShowBorders = true,
					ShowFormulas = true,
					ShowComments = true
				},
				Identity = ClientData,
				ClientInfo = new NoteFormat
				{
					Text = "Pict",
					Movable = sizeWithCells,
					Resizable = moveWithCells,
					Hint = "Pict",
					Rotated = true,
					ShowBorder = false,
					IsReadOnly = false,
					HasFrame = IsLocked2,
					Visible = IsVisible,
					Border = new AnchorRecord
					{
						RowIndex = FromColumn,
						RowOffset = FormulaUtil.PixelsToPoints(FromColumnOffsetPoints),
						ColumnIndex = FromRow,
						ColumnOffset = FormulaUtil.PixelsToPoints(FromRowOffsetPoints),
						EndRowIndex = ToColumn,
						EndRowOffset = FormulaUtil.PixelsToPoints(ToColumnOffsetPoints),
						EndColumnIndex = ToRow,
						EndColumnOffset = FormulaUtil.PixelsToPoints(ToRowOffsetPoints)
					}
				}
			};
		}

		internal override void OnCloned()
		{
			// If the sheet's collection already holds a shape with this name, the copy takes the
			// next picture name. The check is skipped when Shapes is not a ShapeCollection2.
			if (Sheet.Shapes is ShapeCollection2 shapes && shapes.FindShapeByName(ShapeName) != null)
			{
				RenameShape(shapes.NextPictureName(false));
			}
		}

		/// <summary>
		/// Counts up from 1025 and returns the first unused id; for example, if _x0000_s1025 and
		/// _x0000_s1026 exist, it returns _x0000_s1027. A GUID suffix is the fallback if the loop
		/// runs out.
		/// </summary>
		public static string GenerateShapeId(VmlDrawing3 drawing)
		{
			for (int i = 1025; i < int.MaxValue - 1; i++)
			{
				string id = "_x0000_s" + i;
				if (drawing.FindById(id) == null)
				{
					return id;
				}
			}
			return "_x0000_s" + Guid.NewGuid();
		}

		/// <summary>
		/// A non-blank requested name is kept if it is unused. Otherwise numbering starts at Count
		/// + 1, so with 3 shapes and a null name it tries Picture 4, then Picture 5, and so on.
		/// </summary>
		public static string GenerateShapeName(DrawingContext sheet, string name)
		{
			ShapeCollection2 shapes = sheet.Shapes;
			if (!string.IsNullOrWhiteSpace(name) && shapes.FindShapeByName(name) == null)
			{
				return name;
			}
			for (int i = shapes.Count + 1; i < int.MaxValue - 1; i++)
			{
				string text = "Picture " + i;
				if (shapes.FindShapeByName(text) == null)
				{
					return text;
				}
			}
			return "Picture " + Guid.NewGuid();
		}

		/// <summary>
		/// Style and its four lengths are read without null checks, so they must be present. A null
		/// Identity makes the constructor create a new one.
		/// </summary>
		public static PictureShape2 FromVmlShape(DrawingContext sheet, VmlShape vmlShape, byte[] imageBytes)
		{
			ShapeStyle style = vmlShape.Style;
			PictureShape2 shape = new PictureShape2(sheet, GenerateShapeName(sheet, vmlShape.Id), imageBytes, style.MarginLeft.Value, style.MarginTop.Value, style.Width.Value, style.Height.Value, vmlShape.Identity)
			{
				IsGrouped = vmlShape.Title,
				IsUnlocked = style.Visible
			};
			ShapeImageData imageData = vmlShape.ImageData;
			// Without ImageData the color fields keep their defaults, which ColorType reads as
			// Automatic.
			if (imageData != null)
			{
				shape.contrast = imageData.altText;
				shape.brightness = imageData.target;
				shape.grayscale = imageData.isCompressed;
				shape.blackAndWhite = imageData.isCropped;
			}
			NoteFormat clientInfo = vmlShape.ClientInfo;
			// Without ClientInfo, lock, placement and visibility keep the values set by the
			// constructor and base class.
			if (clientInfo != null)
			{
				shape.IsLocked2 = clientInfo.HasFrame;
				Placement placement = Placement.FreeFloating;
				if (clientInfo.Resizable)
				{
					placement = Placement.Move;
					if (clientInfo.Movable)
					{
						placement = Placement.MoveAndSize;
					}
				}
				shape.ObjectPlacement = placement;
				shape.IsVisible = clientInfo.Visible;
			}
			return shape;
		}

		/// <summary>
		/// Setting this directly skips OnDeleted and its update batch.
		/// </summary>
		public SignaturesCollectionSynchronizationState LifecycleState
		{
			get
			{
				return syncState;
			}
			set
			{
				syncState = value;
			}
		}

		protected override void OnDeleted()
		{
			syncState = SignaturesCollectionSynchronizationState.PendingRemove;
			// Opens an update batch on the workbook model; OnDuplicated is where this class calls
			// the matching EndUpdate.
			Sheet.WorkbookModel.BeginUpdate();
		}

		internal override void OnDuplicated()
		{
			Sheet.WorkbookModel.EndUpdate();
		}

		internal override ShapeBase CloneToSheet(CellRange4 source, int targetRow, int targetColumn, DrawingContext targetSheet, int index, bool moveInPlace = false)
		{
			// The offsets move the anchors from the source range's top-left to the target. For
			// example, moving from source row 2 to target row 5 shifts both FromRow and ToRow by
			// 3.
			int rowOffset = targetRow - source.Row;
			int columnOffset = targetColumn - source.Column;
			// With moveInPlace on the same sheet, the shape itself is shifted; in every other case
			// a clone on the target sheet is shifted.
			PictureShape2 copy = ((!(moveInPlace && object.ReferenceEquals(targetSheet, Sheet))) ? ((PictureShape2)CreateClone(targetSheet)) : this);
			copy.FromRow += rowOffset;
			copy.FromColumn += columnOffset;
			copy.ToRow += rowOffset;
			copy.ToColumn += columnOffset;
			// Recomputes point positions and size from the shifted anchors.
			copy.RefreshPointsAndSize();
			return copy;
		}
	}
}
