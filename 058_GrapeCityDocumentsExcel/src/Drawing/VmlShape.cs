/*
 * Models one VML shape: identity, kind, colors and flags, plus sub-objects for client data, CSS
 * style, protection, text settings, size, anchor and text box, most of them created on first read
 * of their property. Image content is loaded as bytes into ImageData.picture, either from a file
 * path or from a stream. Row and Column are stored in ClientInfo, and Clone copies each present
 * sub-object and the image stream so the copy can be changed independently.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using System;
    using System.IO;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
  /// <summary>
  /// VML形状
  /// </summary>
  internal class VmlShape
  {
    public VmlShape()
    {
      // The textStyle field initializer has already run, so TextStyle is non-null here. Reading
      // TextBox creates the TextBoxOptions that receives the "none" wrap mode.
      Id = "";
      PositioningMode = "auto";
      TextBox.WrapMode = "none";
      FillColor = "#ffffe1";
      TextStyle.Address = "mso-direction-alt:auto";
      TextStyle.SubAddress = "text-align:left";
    }

    #region 属性
    private NoteFormat clientInfo = null;
    private ShapeStyle style = null;
    private ShapeOptions protection = null;
    private TextFormat2 textSettings = null;
    private CssLength size = null;
    private ShapeImageData imageData = null;
    private DisplayOptions anchor = null;
    private string imagePath;
    private Stream imageStream;

    /// <summary>
    /// Stored in ClientInfo.Left. Reading it creates ClientInfo if absent and returns 0 when Left
    /// is null.
    /// </summary>
    public int Row
    {
      get { return ClientInfo.Left ?? 0; }
      set { ClientInfo.Left = value; }
    }

    /// <summary>
    /// Stored in ClientInfo.Top, with the same creation and null-to-0 behavior as Row.
    /// </summary>
    public int Column
    {
      get { return ClientInfo.Top ?? 0; }
      set { ClientInfo.Top = value; }
    }

    private string id;
    public string Id
    {
      get { return id; }
      set { id = value; }
    }

    private string name;
    public string Name
    {
      get { return name; }
      set { name = value; }
    }

    private VmlDrawingKind shapeKind;
    /// <summary>
    /// 形状类型
    /// </summary>
    public VmlDrawingKind ShapeKind
    {
      get { return shapeKind; }
      set { shapeKind = value; }
    }

    private string title;
    public string Title
    {
      get { return title; }
      set { title = value; }
    }

    private string fillColor;
    /// <summary>
    /// 文本框的背景色
    /// </summary>
    public string FillColor
    {
      get { return fillColor; }
      set { fillColor = value; }
    }

    private string strokeColor;
    /// <summary>
    /// 文本框的外框线色
    /// </summary>
    public string StrokeColor
    {
      get { return strokeColor; }
      set { strokeColor = value; }
    }

    private string positioningMode;
    public string PositioningMode
    {
      get { return positioningMode; }
      set { positioningMode = value; }
    }

    private bool isLocked;
    public bool IsLocked
    {
      get { return isLocked; }
      set { isLocked = value; }
    }

    private bool isVisible;
    public bool IsVisible
    {
      get { return isVisible; }
      set { isVisible = value; }
    }

    private bool isEnabled;
    public bool IsEnabled
    {
      get { return isEnabled; }
      set { isEnabled = value; }
    }

    /// <summary>
    /// 图片的文件路径
    /// </summary>
    public string ImagePath
    {
      get { return imagePath; }
      // The path is stored before the file is read, so if opening the file throws, ImagePath keeps
      // the new value while ImageData is unchanged. A null or empty path clears both the path and
      // ImageData.
      set
      {
        imagePath = value;
        LoadImageFile(value);
      }
    }

    /// <summary>
    /// 图片的Stream
    /// </summary>
    public Stream ImageStream
    {
      get { return imageStream; }
      // Clears ImagePath and consumes the stream from its current position; a null stream clears
      // ImageData.
      set
      {
        imageStream = value;
        imagePath = null;
        LoadImage(value);
      }
    }

    /// <summary>
    /// An existing ShapeImageData is reused and keeps its other fields; only its picture is
    /// replaced with a new ImageData holding the bytes.
    /// </summary>
    private void LoadImage(Stream stream)
    {
      if (stream != null)
      {
        if (imageData == null)
        {
          imageData = new ShapeImageData();
        }
        byte[] bytes = ReadAllBytes(stream);
        imageData.picture = new ImageData();
        imageData.picture.Bytes = bytes;
      }
      else
      {
        imageData = null;
      }
    }

    private void LoadImageFile(string path)
    {
      if (!string.IsNullOrEmpty(path))
      {
        using (Stream stream = File.OpenRead(path))
        {
          this.LoadImage(stream);
        }
        // Only the name without folder or extension is kept, so pics/logo.png becomes logo.
        imageData.fileName = Path.GetFileNameWithoutExtension(path);
      }
      else
      {
        imagePath = null;
        this.LoadImage(null);
      }
    }

    private TextBoxOptions textBox;
    public LineFormat2 Hyperlink;

    public TextBoxOptions TextBox
    {
      get
      {
        if (textBox == null)
        {
          textBox = new TextBoxOptions();
        }
        return textBox;
      }
      set { textBox = value; }
    }

    public CssLength Size
    {
      get
      {
        if (size == null)
        {
          size = new CssLength();
        }
        return size;
      }
      set { size = value; }
    }

    /// <summary>
    /// CSS Style信息
    /// </summary>
    public ShapeStyle Style
    {
      get
      {
        if (style == null)
        {
          style = new ShapeStyle();
        }
        return style;
      }
      set { style = value; }
    }

    public ShapeOptions Protection
    {
      get
      {
        if (protection == null)
        {
          protection = new ShapeOptions();
        }
        return protection;
      }
      set { protection = value; }
    }

    public DisplayOptions Anchor
    {
      get
      {
        if (anchor == null)
        {
          anchor = new DisplayOptions();
        }
        return anchor;
      }
      set { anchor = value; }
    }

    public TextFormat2 TextSettings
    {
      get
      {
        if (textSettings == null)
        {
          textSettings = new TextFormat2();
        }
        return textSettings;
      }
      set { textSettings = value; }
    }

    /// <summary>
    /// Created eagerly rather than on first read, because the constructor writes to it directly.
    /// </summary>
    private LinkInfo textStyle = new LinkInfo();
    public LinkInfo TextStyle
    {
      get { return textStyle; }
      set { textStyle = value; }
    }

    public NoteFormat ClientInfo
    {
      get
      {
        if (clientInfo == null)
        {
          clientInfo = new NoteFormat();
        }
        return clientInfo;
      }
      set { clientInfo = value; }
    }

    /// <summary>
    /// Returns the field without creating it, so unlike ClientInfo it can be null.
    /// </summary>
    public NoteFormat GetClientInfo()
    {
      return clientInfo;
    }

    public bool HasClientInfo
    {
      get { return clientInfo != null; }
    }

    /// <summary>
    /// 包含在VML形状中的二进制流
    /// </summary>
    public ShapeImageData ImageData
    {
      get { return imageData; }
      set { imageData = value; }
    }

    private string reference;
    public string Reference {get => reference; internal set => reference = value;}
    private ShapeIdentity2 identity;
    public ShapeIdentity2 Identity {get => identity; internal set => identity = value;}
    #endregion
    /// <summary>
    /// Reads through ClientInfo, so calling this on a shape without client info creates one, and
    /// HasClientInfo becomes true.
    /// </summary>
    internal bool IsNote()
    {
      return ClientInfo.Text == "Note";
    }

    /// <summary>
    /// Copies the stream in 16384-byte chunks until Read returns 0, starting at the stream's
    /// current position.
    /// </summary>
    private byte[] ReadAllBytes(Stream stream)
    {
      byte[] buffer = new byte[0x4000];
      using (var output = new MemoryStream())
      {
        int read;
        while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
        {
          output.Write(buffer, 0, read);
        }

        return output.ToArray();
      }
    }

    public VmlShape Clone()
    {
      // The member copy shares every reference, and each non-null sub-object below is replaced
      // with its own Clone. textStyle, Hyperlink and identity are not replaced, so the copy shares
      // those objects with the original.
      var copy = (VmlShape)MemberwiseClone();
      if (clientInfo != null)
      {
        copy.clientInfo = clientInfo.Clone();
      }
      if (style != null)
      {
        copy.style = style.Clone();
      }
      if (protection != null)
      {
        copy.protection = protection.Clone();
      }
      if (textSettings != null)
      {
        copy.textSettings = textSettings.Clone();
      }
      if (size != null)
      {
        copy.size = size.Clone();
      }
      if (imageData != null)
      {
        copy.imageData = imageData.Clone();
      }
      if (anchor != null)
      {
        copy.anchor = anchor.Clone();
      }
      if (textBox != null)
      {
        copy.textBox = textBox.Clone();
      }
      if (imageStream != null)
      {
        // The whole stream is copied from position 0, then both streams are set back to the saved
        // position; a stream at 100 leaves both the original and the copy at 100. The stream must
        // support seeking.
        long position = imageStream.Position;
        imageStream.Position = 0;
        copy.imageStream = new MemoryStream();
        imageStream.CopyTo(copy.imageStream);
        copy.imageStream.Position = position;
        imageStream.Position = position;
      }
      return copy;
    }
  }
}
