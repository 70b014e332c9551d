using System;
using System.Diagnostics;
using GrapeCity.Framework.Drawing;

namespace GrapeCity.Framework.Views.Controls.Documents
{
    /// <summary>
    /// 描述文档中的文本范围，不同于.Net的Range， 该类是可变类型。用<see cref="Start"/>和<see cref="Length"/>描述。
    /// </summary>
    /// <remarks>
    /// 文本范围由<see cref="Start"/>和<see cref="Length"/>字段描述，这两个字段都不能为负。
    /// 在使用前可以调用<see cref="Normalize(TextRange)"/>方法，使Range的值变为正值。
    /// <see cref="Length"/>可以Range包含的字数，相反，
    /// <see cref="Start"/>和<see cref="End"/>属性用来描述范围大小，它们是负数的Range无意义。
    /// <para>若<see cref="Length"/>为0， 则表示为插入点，插入点在文本中的位置由<see cref="Start"/>描述。</para>
    /// <para>该类的两个方法比较实用，一是<see cref="IntersectsWith(TextRange)"/>, 
    /// 用于判断两个Range是否相交，二是<see cref="Intersect(TextRange, TextRange)"/>，用于计算两个Range的交集。</para>
    /// </remarks>
    [Serializable]
    [DebuggerDisplay("Start={Start}, Lenght={Length}")]
    internal struct TextRange
    {
        #region 字段
        /// <summary>
        /// 初始位置，为创建的范围类的初始位置。
        /// </summary>
        public int Start;

        /// <summary>
        /// 长度，为类创建的范围的长度。
        /// </summary>
        public int Length;

        #endregion

        #region 属性
        /// <summary>
        /// 创建区域的结束位置， 也是结束位置。
        /// </summary>
        public int End
        {
            get
            {
                // End is exclusive: Start 3, Length 2 gives End 5; a negative Length gives End
                // before Start.
                return Start + Length;
            }
            set
            {
                // Setting End keeps Start and changes Length, which goes negative if End is set
                // before Start.
                Length = value - Start;
            }
        }
        #endregion

        #region 构造函数

        /// <summary>
        /// 构造函数，使用首位置和长度初始化
        /// </summary>
        /// <param name="start">首位置</param>
        /// <param name="length">长度</param>
        public TextRange(int start, int length)
        {
            Start = start;
            Length = length;
        }

        #endregion

        #region Methods

        /// <summary>
        /// 标准化成正数， 当<see cref="Length"/>为负数时， 将反算为正数。
        /// </summary>
        /// <param name="originalRange">原始的范围</param>
        /// <returns>标准化的正数后的结果</returns>
        public static TextRange Normalize(TextRange originalRange)
        {
            // A negative length means the range was counted backwards from Start; Start 5, Length
            // -3 becomes Start 2, Length 3.
            if (originalRange.Length < 0)
            {
                originalRange.Length = -originalRange.Length;
                originalRange.Start -= originalRange.Length;
            }
            return originalRange;
        }

        /// <summary>
        /// 使用开始位置和结束位置创建范围
        /// </summary>
        /// <param name="start">开始位置</param>
        /// <param name="end">结束位置</param>
        public static TextRange FromStartEnd(int start, int end)
        {
            return new TextRange(start, end - start);
        }

        /// <summary>
        /// 判断此实例是否与<paramref name="range"/>相交，<paramref name="range"/>会自动解析
        /// </summary>
        /// <param name="range">用于判断相交的范围</param>
        /// <returns>是否相交，true或false</returns>
        public bool IntersectsWith(TextRange range)
        {
            TextRange normalRange = Normalize(this);
            range = Normalize(range);
            // Uses strict comparisons, so ranges that only touch do not intersect, and a
            // zero-length range intersects nothing.
            return (normalRange.Start < range.End) && (normalRange.End > range.Start);
        }

        /// <summary>
        /// 求文本范围的交集。
        /// </summary>
        /// <param name="a">文本范围</param>
        /// <param name="b">文本范围</param>
        /// <remarks>两个范围都会解析为正数， 然后再求交集。
        /// <para>若无交集， 返回默认的<c>TextRange</c>， 即<c>Start</c>为0， <c>Length</c>为0.</para></remarks>
        /// <returns>交集范围</returns>
        /// <seealso cref="IntersectsWith"/>
        public static TextRange Intersect(TextRange a, TextRange b)
        {
            a = Normalize(a);
            b = Normalize(b);
            // With no overlap the result is the default range (0, 0), which is the same as an
            // insertion point at 0.
            if (a.Start >= b.End || a.End <= b.Start)
            {
                return new TextRange();
            }
            else
            {
                return FromStartEnd((a.Start > b.Start) ? a.Start : b.Start,
                    (a.End < b.End) ? a.End : b.End);
            }
        }

        /// <summary>
        /// 求文本范围的并集。
        /// </summary>
        /// <param name="a">文本范围</param>
        /// <param name="b">文本范围</param>
        /// <remarks>两个范围都会解析为正数， 然后再求并集。
        /// <para>不管是否有交集， 都返回并集范围。</para></remarks>
        /// <returns>并集范围</returns>
        /// <seealso cref="IntersectsWith"/>
        public static TextRange Union(TextRange a, TextRange b)
        {
            a = Normalize(a);
            b = Normalize(b);
            // The union also covers any gap between the ranges: (0,2) and (5,1) give (0,6).
            return FromStartEnd((a.Start < b.Start) ? a.Start : b.Start,
                (a.End > b.End) ? a.End : b.End);
        }
        #endregion
    }
}
