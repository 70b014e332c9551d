using System;

namespace Infragistics.Documents.Excel.Serialization.BIFF8.OBJRecords
{
	/// <summary>The kind of object an OBJ record describes (the ot field of its common subrecord).</summary>
	internal enum ObjectType : ushort
	{
		Group = 0x0000,
		Line = 0x0001,
		Rectangle = 0x0002,
		Oval = 0x0003,
		Arc = 0x0004,
		Chart = 0x0005,
		Text = 0x0006,
		Button = 0x0007,
		Picture = 0x0008,
		Polygon = 0x0009,
		CheckBox = 0x000B,
		OptionButton = 0x000C,
		EditBox = 0x000D,
		Label = 0x000E,
		DialogBox = 0x000F,
		Spinner = 0x0010,
		ScrollBar = 0x0011,
		ListBox = 0x0012,
		GroupBox = 0x0013,
		ComboBox = 0x0014,
		Comment = 0x0019,
		OfficeArt = 0x001E,
	}

	/// <summary>The clipboard format of a picture object's data (the cf field of ftCf).</summary>
	internal enum PictureClipboardFormat : ushort
	{
		EnhancedMetafile = 0x0002,
		Bitmap = 0x0009,
		Unspecified = 0xFFFF,
	}

	/// <summary>
	/// The subrecords of one OBJ record: the common one, then those that the kind of object has.
	/// ObjExtensionMethods reads and writes them in the order the record keeps them.
	/// </summary>
	internal class Obj
	{
		public FtCmo cmo;
		public FtGmo gmo;
		public FtCf pictFormat;
		public FtPioGrbit pictFlags;
		public FtCbls cbls;
		public FtRbo rbo;
		public FtSbs sbs;
		public FtNts nts;
		public FtMacro macro;
		public FtPictFmla pictFmla;
		public ObjLinkFmla linkFmla;
		public FtCblsData checkBox;
		public FtRboData radioButton;
		public FtLbsData list;
		public FtEdoData edit;
		public FtGboData gbo;

		public FtCmo Cmo { get { return this.cmo; } }

		public FtPioGrbit PictFlags { get { return this.pictFlags; } }
	}

	/// <summary>ftCmo: the kind, id and options of the object.</summary>
	internal class FtCmo
	{
		public ObjectType ot;
		public ushort id;
		public ushort optionFlags;
		public uint unused1;
		public uint unused2;
		public uint unused3;

		public ObjectType Ot { get { return this.ot; } }

		public ushort Id { get { return this.id; } }
	}

	/// <summary>ftGmo: the marker of a group.</summary>
	internal class FtGmo
	{
		public ushort unused;
	}

	/// <summary>ftCf: the clipboard format of a picture.</summary>
	internal class FtCf
	{
		public PictureClipboardFormat format = PictureClipboardFormat.Unspecified;
	}

	/// <summary>ftPioGrbit: the flags of a picture object.</summary>
	internal class FtPioGrbit
	{
		private const ushort fCtlBit = 0x0010;
		private const ushort fPrstmBit = 0x0020;

		public ushort data;

		/// <param name="readFromFile">False for the flags that stand in where the record had none.</param>
		public FtPioGrbit(bool readFromFile)
		{
			this.ReadFromFile = readFromFile;
		}

		/// <summary>False for the flags that stand in where the record had none.</summary>
		public bool ReadFromFile { get; private set; }

		/// <summary>The picture is an ActiveX control.</summary>
		public bool FCtl { get { return (this.data & fCtlBit) != 0; } }

		/// <summary>The control's data is in the control stream rather than a storage of its own.</summary>
		public bool FPrstm { get { return (this.data & fPrstmBit) != 0; } }
	}

	/// <summary>ftCbls: reserved data of a check box or option button.</summary>
	internal class FtCbls
	{
		public uint unused1;
		public uint unused2;
		public uint unused3;
	}

	/// <summary>ftRbo: reserved data of an option button.</summary>
	internal class FtRbo
	{
		public uint unused1;
		public ushort unused2;
	}

	/// <summary>ftSbs: the value, range and steps of a scroll bar, spinner, list or combo box.</summary>
	internal class FtSbs
	{
		public uint unused1;
		public ushort iVal;
		public ushort iMin;
		public ushort iMax;
		public ushort dInc;
		public ushort dPage;
		public ushort fHoriz;
		public ushort dxScroll;
		public ushort flags;
	}

	/// <summary>ftNts: the id of a comment.</summary>
	internal class FtNts
	{
		public Guid guid;
		public ushort fSharedNote;
		public uint unused;
	}

	/// <summary>ftMacro: the macro the object runs.</summary>
	internal class FtMacro
	{
		public ObjFmla fmla;

		public ObjFmla Fmla { get { return this.fmla; } }
	}

	/// <summary>ftPictFmla: the formula of a picture, with the place of an ActiveX control's data.</summary>
	internal class FtPictFmla
	{
		public ObjFmla fmla;
		public uint lPosInCtlStm;
		public uint cbBufInCtlStm;
		public PictFmlaKey key;

		public PictFmlaKey Key { get { return this.key; } }

		public Formula GetFormula()
		{
			return this.fmla != null ? this.fmla.GetFormula() : null;
		}
	}

	/// <summary>ftSbsFmla or ftCblsFmla: the cell a control is linked to.</summary>
	internal class ObjLinkFmla
	{
		public ObjFmla fmla;
	}

	/// <summary>ftCblsData: the state of a check box or option button.</summary>
	internal class FtCblsData
	{
		public ushort fChecked;
		public ushort accel;
		public bool fNo3d;
	}

	/// <summary>ftRboData: the next option button of a group.</summary>
	internal class FtRboData
	{
		public ushort idRadNext;
		public bool fFirstBtn;

		/// <summary>The shape of the next option button; its id is written in idRadNext.</summary>
		public WorksheetShape idRadNextShape;
	}

	/// <summary>ftLbsData: the items, selection and fill range of a list or combo box.</summary>
	internal class FtLbsData
	{
		public ushort cbFContinued;
		public ObjFmla fmla;
		public ushort cLines;
		public ushort iSel;
		public ushort flags;
		public ushort idEdit;
		public LbsDropData dropData;
		public string[] rgLines;
		public bool[] bsels;
	}

	/// <summary>ftEdoData: the options of an edit box.</summary>
	internal class FtEdoData
	{
		public ushort ivEdit;
		public bool fMultiLine;
		public bool fVScroll;
		public ushort id;
	}

	/// <summary>ftGboData: the options of a group box.</summary>
	internal class FtGboData
	{
		public ushort accel;
		public bool fNo3d;
	}

	/// <summary>ObjectParsedFormula: a formula's tokens.</summary>
	internal class ObjectParsedFormula
	{
		public uint unused;
		public Rgce rgce;
	}

	/// <summary>ObjFmla: a formula of an object, with the class of an embedded object.</summary>
	internal class ObjFmla
	{
		public ObjectParsedFormula fmla;
		public PictFmlaEmbedInfo embedInfo;

		public Formula GetFormula()
		{
			return this.fmla != null && this.fmla.rgce != null ? this.fmla.rgce.formula : null;
		}
	}

	/// <summary>PictFmlaKey: the license key of an ActiveX control and the cells it is linked to.</summary>
	internal class PictFmlaKey
	{
		public byte[] keyBuf = new byte[0];
		public ObjFmla fmlaLinkedCell;
		public ObjFmla fmlaListFillRange;
	}

	/// <summary>Rgce: the formula of an object's parsed expression.</summary>
	internal class Rgce
	{
		public Formula formula;
	}

	/// <summary>LbsDropData: the style, line count and width of a combo box's drop-down.</summary>
	internal class LbsDropData
	{
		public byte wStyle;
		public ushort cLine;
		public ushort dxMin;
		public string str = string.Empty;
	}

	/// <summary>PictFmlaEmbedInfo: the class name of an embedded object.</summary>
	internal class PictFmlaEmbedInfo
	{
		public string strClass;
	}
}
