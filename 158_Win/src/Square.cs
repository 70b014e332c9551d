#nullable disable

#region Square

/// <summary>画面上のサイズを持つ正方形を表す構造体。</summary>
internal struct Square
{
    /// <summary>
    /// 大きさが空の Square を表します。
    /// </summary>
    public static readonly Square Empty;

    /// <summary>
    /// Size may be negative. Right and Bottom then lie left of and above X and Y, and Contains and
    /// Inflate treat the square as spanning from Right/Bottom to Left/Top. Both ends count as
    /// inside. Empty is never assigned, so it has all three fields zero.
    /// </summary>
    private int x;
    private int y;
    private int size;

    /// <summary>
    /// 指定した位置と一辺の長さを使用して、Square の新しいインスタンスを初期化します。
    /// </summary>
    /// <param name="location">正方形の左上隅。</param>
    /// <param name="size">正方形の一辺の長さ。</param>
    public Square(System.Drawing.Point location, int size)
    {
        this.x = location.X;
        this.y = location.Y;
        this.size = size;
    }

    /// <summary>Square のインスタンスを初期化します。</summary>
    /// <param name="x">正方形の左上隅のX。</param>
    /// <param name="y">正方形の左上隅のY。</param>
    /// <param name="size">正方形の一辺の長さ。</param>
    public Square(int x, int y, int size)
    {
        this.x = x;
        this.y = y;
        this.size = size;
    }

    /// <summary>
    /// 正方形の左上隅を照会または設定します。
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    public System.Drawing.Point Location
    {
        get => new System.Drawing.Point(this.x, this.y);
        set
        {
            this.x = value.X;
            this.y = value.Y;
        }
    }

    /// <summary>
    /// 正方形の左上隅のXを照会または設定します。
    /// </summary>
    public int X
    {
        get => this.x;
        set => this.x = value;
    }

    /// <summary>
    /// 正方形の左上隅のYを照会または設定します。
    /// </summary>
    public int Y
    {
        get => this.y;
        set => this.y = value;
    }

    /// <summary>
    /// 正方形の一辺の長さを照会または設定します。
    /// </summary>
    public int Size
    {
        get => this.size;
        set => this.size = value;
    }

    /// <summary>
    /// 左端のX位置を照会します。
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    public int Left => this.x;

    /// <summary>
    /// 上端のY位置を照会します。
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    public int Top => this.y;

    /// <summary>
    /// 右端のX位置を照会します。
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    public int Right => this.x + this.size;

    /// <summary>
    /// 下端のY位置を照会します。
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    public int Bottom => this.y + this.size;

    /// <summary>
    /// 2 つの Square は等しいかどうかを判断します。
    /// </summary>
    /// <param name="left">比較する左側の <see cref="Square"/> 構造体。</param>
    /// <param name="right">比較する右側の <see cref="Square"/> 構造体。</param>
    /// <returns>2 つの <see cref="Square"/> 構造体が等しい場合は True。それ以外の場合は False。</returns>
    public static bool operator ==(Square left, Square right) => left.x == right.x && left.y == right.y && left.size == right.size;

    /// <summary>
    /// 指定した 2 つの Square は等しくないかどうかを判断します。
    /// </summary>
    /// <param name="left">比較する左側の <see cref="Square"/> 構造体。</param>
    /// <param name="right">比較する右側の <see cref="Square"/> 構造体。</param>
    /// <returns>2 つの <see cref="Square"/> 構造体が等しくない場合は True。それ以外の場合は False。</returns>
    public static bool operator !=(Square left, Square right) => !(left == right);

    /// <summary>
    /// この Square が指定したオブジェクトと等しいかどうかを判断します。
    /// </summary>
    /// <param name="obj">テストする Object。</param>
    /// <returns>obj が Square で、位置および一辺の長さがこの Square と等しい場合は True。それ以外の場合は False。</returns>
    public override bool Equals(object obj) => obj is Square && this == (Square)obj;

    /// <summary>
    /// 特定のオブジェクトの ハッシュ コードを返します。
    /// </summary>
    /// <returns>32 ビット符号付き整数ハッシュ コード。</returns>
    public override int GetHashCode() => base.GetHashCode();

    /// <summary>
    /// 指定した Point が正方形の範囲内にあることを判断します。
    /// </summary>
    /// <param name="point">テストする Point。</param>
    /// <returns>Point が正方形内にある場合は True。それ以外の場合は False。</returns>
    public bool Contains(System.Drawing.Point point) => this.size < 0 ? point.X >= Right && point.X <= Left && point.Y >= Bottom && point.Y <= Top : point.X >= this.Left && point.X <= this.Right && point.Y >= Top && point.Y <= Bottom;

    /// <summary>
    /// 指定した Square が正方形の範囲内にあることを判断します。
    /// </summary>
    /// <param name="square">テストする Square。</param>
    /// <returns>Square が正方形内にある場合は True。それ以外の場合は False。</returns>
    public bool Contains(Square square) => Contains(square.Location) && Contains(new System.Drawing.Point(square.Right, square.Bottom));

    /// <summary>
    /// 指定した座標が正方形の範囲内にあることを判断します。
    /// </summary>
    /// <param name="x">テストする座標のX。</param>
    /// <param name="y">テストする座標のY。</param>
    /// <returns>指定した座標が正方形内にある場合は True。それ以外の場合は False。</returns>
    public bool Contains(int x, int y) => this.size < 0 ? x >= Right && x <= Left && y >= Bottom && y <= Top : x >= this.Left && x <= this.Right && y >= Top && y <= Bottom;

    /// <summary>
    /// 指定した量だけ、この正方形のサイズを拡張します。
    /// </summary>
    /// <param name="amount">この Square の大きさを拡大する量。</param>
    public void Inflate(int amount)
    {
        // With a negative size, the corner moves inward and size becomes more negative, so the
        // magnitude still grows by amount on each side. For x=10, size=-4, amount=2, the result is
        // x=12, size=-8, spanning 4..12 instead of 6..10.
        if (this.size < 0)
        {
            this.x += amount;
            this.y += amount;
            this.size -= (amount + amount);
        }
        else
        {
            // For x=10, size=4, amount=2, the result is x=8, size=8, spanning 8..16.
            this.x -= amount;
            this.y -= amount;
            this.size += (amount + amount);
        }
    }

    /// <summary>
    /// 指定した量だけ、正方形のサイズを拡張します。
    /// </summary>
    /// <param name="square">拡大する Square。</param>
    /// <param name="amount">square を拡大する量。</param>
    /// <returns>拡大後の正方形。</returns>
    public static Square Inflate(Square square, int amount)
    {
        // The square is passed by value, so inflating it here leaves the caller's copy unchanged.
        square.Inflate(amount);
        return square;
    }

    /// <summary>
    /// 2 つの Square の交点を表す、この Square の値を変更します。
    /// </summary>
    /// <param name="other">交点を計算するための Square。</param>
    public void Intersect(Square other)
    {
        // This goes through Rectangle.Intersect and the explicit Rectangle-to-Square conversion,
        // so an overlap that is not square is cut to its shorter side. (0,0,10) with (5,0,10)
        // overlaps as 5 by 10 and gives (5,0,5).
        Square result = Intersect(this, other);
        this.x = result.x;
        this.y = result.y;
        this.size = result.size;
    }

    /// <summary>
    /// 2 つの Square の交点を表す正方形を返します。
    /// </summary>
    /// <param name="first">交差点を形成するための正方形。</param>
    /// <param name="second">交点を形成するための別の正方形。</param>
    /// <returns>交点を表す正方形。交点が存在しない場合は空の正方形を返します。</returns>
    public static Square Intersect(Square first, Square second) => (Square)System.Drawing.Rectangle.Intersect(first, second);

    /// <summary>
    /// 指定した Square がこの Square と交差するかどうかを判断します。
    /// </summary>
    /// <param name="other">テストする Square。</param>
    /// <returns>指定した Square がこの Square と交差する場合は True。それ以外の場合は False。</returns>
    public bool IntersectsWith(Square other) => ((System.Drawing.Rectangle)this).IntersectsWith(other);

    /// <summary>
    /// Square の位置を、指定した Point によって指定された量だけ調整します。
    /// </summary>
    /// <param name="offset">Square の左上隅を offset する量。</param>
    public void Offset(System.Drawing.Point offset)
    {
        // Only the corner moves; size is kept.
        this.x += offset.X;
        this.y += offset.Y;
    }

    /// <summary>
    /// Square の位置を、指定した量だけ調整します。
    /// </summary>
    /// <param name="dx">Square の left プロパティを offset する量。</param>
    /// <param name="dy">Square の top プロパティを offset する量。</param>
    public void Offset(int dx, int dy)
    {
        this.x += dx;
        this.y += dy;
    }

    /// <summary>
    /// Rectangle に変換します。
    /// </summary>
    /// <param name="value">変換する Square。</param>
    /// <returns>新しい Rectangle。</returns>
    public static implicit operator System.Drawing.Rectangle(Square value) => new System.Drawing.Rectangle(value.x, value.Y, value.size, value.size);

    /// <summary>
    /// Square に変換します。
    /// </summary>
    /// <param name="value">変換する Rectangle。</param>
    /// <returns>新しい Square。</returns>
    public static explicit operator Square(System.Drawing.Rectangle value)
    {
        // When width and height have the same sign, the side with the smaller magnitude is kept,
        // including its sign. The location stays as given. 10 by 6 gives 6, and -10 by -6 gives
        // -6.
        if (System.Math.Sign(value.Size.Width) == System.Math.Sign(value.Size.Height))
        {
            return new Square(value.Location, System.Math.Abs(value.Size.Width) < System.Math.Abs(value.Size.Height) ? value.Size.Width : value.Size.Height);
        }
        // When the signs differ, the size is the smaller magnitude and is never negative.
        int size = System.Math.Min(System.Math.Abs(value.Size.Width), System.Math.Abs(value.Size.Height));
        // The corner is shifted back by that size along the axis whose extent is the smaller of
        // the two. Rectangle(20,30,-4,10) gives Square(16,30,4).
        return value.Size.Width < value.Size.Height ? new Square(value.X - size, value.Y, size) : new Square(value.X, value.Y - size, size);
    }
}

#endregion
