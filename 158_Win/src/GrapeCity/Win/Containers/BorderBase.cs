using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;

namespace GrapeCity.Win.Containers;

/// <summary>
/// 線と余白情報を保持します。
/// </summary>
/// <remarks>
/// ユーザは <see cref="BorderBase"/> を継承しカスタムの描画処理を作成できます。
/// </remarks>
[Editor("GrapeCity.Win.PlusPak.Design.Client.BorderEditor, GrapeCity.Win.PlusPak.Design.Net.Server.v120, Version=12.0.4801.2017, Culture=neutral, PublicKeyToken=63a9ba12b6923243", typeof(UITypeEditor))]
public abstract class BorderBase : ICloneable, IChangeNotifier
{
    /// <summary>
    /// プロパティが変更された時に呼び出される <see cref="EventHandler"/> を表します。
    /// </summary>
    private EventHandler changed;
    /// <summary>
    /// <i>すべての境界線の太さ</i> が同じではないかを表すフラグを設定または取得します。
    /// </summary>
    private bool isIndeterminate;

    /// <summary>
    /// 枠線を含んだ領域を返します。
    /// </summary>
    internal abstract Rectangle GetOuterBounds(Rectangle bounds);

    /// <summary>
    /// 枠線を含まない (内側の) 領域を返します。
    /// </summary>
    internal abstract Rectangle GetInnerBounds(Rectangle bounds);

    /// <summary>
    /// 枠線を含んだ領域を カーブ情報 <paramref name="isClockWise"/> に従って取得します。
    /// </summary>
    internal abstract Region CreateOuterRegion(Rectangle bounds, bool isClockWise);

    /// <summary>
    /// 枠線を含まない (内側の) 領域を カーブ情報 <paramref name="isClockWise"/> に従って取得します。
    /// </summary>
    internal abstract Region CreateInnerRegion(Rectangle bounds, bool isClockWise);

    /// <summary>
    /// 線座標情報 <see cref="Line"/> を使用して <see cref="Border"/> を作成します。
    /// 作成した <see cref="Border"/> は選択されている線の情報を保持します。
    /// <paramref name="bounds"/> は作成後の表示位置の調整に使用します。
    /// </summary>
    internal abstract BorderBase CreateSelectionBorder(Line line, ref Rectangle bounds);

    /// <summary>
    /// ディープ コピーを作成します。
    /// </summary>
    internal abstract BorderBase CloneImpl();

    internal abstract Size GetPreferredSize(Size proposedSize);

    /// <summary>
    /// 空の枠線を表すオブジェクトを取得します。
    /// </summary>
    public static BorderBase Empty
    {
        // Each access returns a new instance, so callers may modify the result without affecting
        // other users of Empty.
        get { return new Border(); }
    }

    /// <summary>
    /// <i>すべての境界線の太さ</i> が同じではないかを表すフラグを設定または取得します。
    /// </summary>
    internal bool IsIndeterminate
    {
        get { return isIndeterminate; }
        set { isIndeterminate = value; }
    }

    /// <summary>
    /// 境界線を描画する領域が矩形であるかを表します。
    /// </summary>
    internal virtual bool IsRegularRectangle
    {
        get { return true; }
    }

    /// <summary>
    /// 空の枠線を表すかを示す値を設定または取得します。
    /// </summary>
    [Browsable(false)]
    public bool IsEmpty
    {
        get
        {
            // Only the concrete Border type can be empty; any subclass, even of Border, reports
            // false because the type must match exactly.
            if (GetType() != typeof(Border)) return false;
            var border = this as Border;
            if (border.IsOutline)
            {
                // Empty needs both the shared line to be empty and no cross border lines, and
                // holds only in outline mode; a border with per-side lines never counts as empty.
                return border.All.IsEmpty && border.IsCrossBorderEmpty;
            }
            return false;
        }
    }

    /// <summary>
    /// <see cref="IChangeNotifier.Changed"/> イベントを発生させるメソッドを呼び出します。<para/>
    /// </summary>
    internal void OnChanged(EventArgs e)
    {
        // Copying the delegate first keeps the null check and the call on the same handler list
        // even if a listener is removed in between.
        EventHandler eventHandler = this.changed;
        if (eventHandler != null)
        {
            eventHandler(this, e);
        }
    }

    /// <summary>
    /// 指定したオブジェクトと等しい新しいオブジェクトを生成します。
    /// </summary>
    public BorderBase Clone()
    {
        return CloneImpl();
    }

    internal bool IsHighCoordinateSpaceDevice(Graphics g)
    {
        PointF[] points = new[] { new PointF(0, 0), new PointF(1, 1) };
        g.TransformPoints(System.Drawing.Drawing2D.CoordinateSpace.Device, System.Drawing.Drawing2D.CoordinateSpace.World, points);
        // With the world-to-device transform, a unit step in world space spans this many device
        // pixels; a scale of 2 or more (for example 1 unit mapping to 2 pixels at 192 DPI under a
        // page-unit scale) counts as high resolution. Only the X axis is measured, so a transform
        // scaling X alone decides the result.
        return points[1].X - points[0].X >= 2;
    }

    /// <summary>
    /// Both Clone entry points route to CloneImpl so subclasses control copying in one place.
    /// </summary>
    object ICloneable.Clone()
    {
        return CloneImpl();
    }

    event EventHandler IChangeNotifier.Changed
    {
        add { this.changed += value; }
        remove { this.changed -= value; }
    }
}
