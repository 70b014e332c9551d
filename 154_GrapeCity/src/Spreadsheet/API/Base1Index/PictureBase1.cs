using System;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.API.Base1Index;

/// <summary>
/// One-based view of a picture: its cells come back wrapped and ZOrderPosition is shifted by one;
/// everything else passes straight through.
/// </summary>
internal sealed class PictureBase1 : IPicture
{
    private IPicture _picture;

    public PictureBase1(IPicture picture)
    {
        _picture = picture;
    }

    public IRange BottomRightCell
    {
        get
        {
            IRange cell = _picture.BottomRightCell;
            return cell != null ? new RangeBase1(cell) : null;
        }
    }

    public IRange TopLeftCell
    {
        get
        {
            IRange cell = _picture.TopLeftCell;
            return cell != null ? new RangeBase1(cell) : null;
        }
    }

    public double Top { get => _picture.Top; set => _picture.Top = value; }
    public double Left { get => _picture.Left; set => _picture.Left = value; }
    public double Width { get => _picture.Width; set => _picture.Width = value; }
    public double Height { get => _picture.Height; set => _picture.Height = value; }
    public bool Visible { get => _picture.Visible; set => _picture.Visible = value; }
    public bool Locked { get => _picture.Locked; set => _picture.Locked = value; }
    public bool PrintObject { get => _picture.PrintObject; set => _picture.PrintObject = value; }
    public Placement Placement { get => _picture.Placement; set => _picture.Placement = value; }
    public int ZOrderPosition => _picture.ZOrderPosition + 1;
    public string Name { get => _picture.Name; set => _picture.Name = value; }
    public string Formula { get => _picture.Formula; set => _picture.Formula = value; }
    public IShadowFormat Shadow => _picture.Shadow;

    public event EventHandler<ShapeEventArgs> Action
    {
        add => _picture.Action += value;
        remove => _picture.Action -= value;
    }

    public void ChangeImage(string fileName, AspectRatio aspect = (AspectRatio)255) => _picture.ChangeImage(fileName, aspect);
    public void ChangeImage(System.IO.Stream stream, AspectRatio aspect = (AspectRatio)255) => _picture.ChangeImage(stream, aspect);
    public void ChangeImage(byte[] data, AspectRatio aspect = (AspectRatio)255) => _picture.ChangeImage(data, aspect);
    public void Paste(AspectRatio aspect = AspectRatio.ActualSize) => _picture.Paste(aspect);
}
