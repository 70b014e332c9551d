/*
 * Supplies small drawing helpers: a rounded-rectangle outline built as a GraphicsPath, a
 * colour-range record, logical lengths held in inches that convert to and from pixels through a
 * screen DPI, a unit converter, and paint event data. GraphicsUnitHelper converts every pair of
 * different units in two steps: ConvertToInch turns the value into inches, then ConvertFromInch
 * turns inches into the target unit. Pixel steps borrow LogicW.DpiX or LogicH.DpiY, picked by the
 * direction argument, so a pixel conversion needs HorizontalDirection or VerticalDirection. Both
 * DPI values are read once on first use and kept in static fields shared by all instances.
 * FontUnitConvert always takes the vertical DPI.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace GrapeCity.Win.Drawing
{
	/// <summary>
	/// 提供一个四角为圆角的矩形。
	/// </summary>
	internal class RoundedRectangle
	{
		/// <summary>
		/// Bounding rectangle of the outline; the straight edges of the path lie on its four sides.
		/// </summary>
		private Rectangle _rectangle;
		/// <summary>
		/// Corner radius in the rectangle's units; each corner arc is drawn inside a square of side
		/// 2 * radius.
		/// </summary>
		private int _radius;

		/// <summary>
		/// 使用指定的矩形和圆角半径初始化 RoundedRectangle 类的新实例。
		/// </summary>
		/// <param name="rectangle">指定矩形。</param>
		/// <param name="radius">指定圆角半径。</param>
		public RoundedRectangle(Rectangle rectangle, int radius)
		{
			_rectangle = rectangle;
			_radius = radius;
		}

		/// <summary>
		/// 检索用于绘制矩形的范围。
		/// </summary>
		/// <value>范围结构，包含绘制矩形的宽和高。</value>
		public Rectangle Rectangle
		{
			get
			{
				return _rectangle;
			}
		}

		/// <summary>
		/// 检索用于绘制矩形圆角的半径。
		/// </summary>
		/// <value>圆角半径的宽度和高度。</value>
		public int Radius
		{
			get
			{
				return _radius;
			}
		}

		/// <summary>
		/// 转换成 GraphicsPath 对象。
		/// </summary>
		/// <returns>转换得到的 GraphicsPath 对象</returns>
		public GraphicsPath ToGraphicsPath()
		{
			// The caller owns the returned path, and it is IDisposable, so the caller should
			// dispose it after drawing or filling.
			GraphicsPath path = new GraphicsPath();

			// Segments are added clockwise on screen: top edge, top-right arc, right edge,
			// bottom-right arc, bottom edge, bottom-left arc, left edge, top-left arc.
			// GraphicsPath joins the start of each added segment to the end of the previous one
			// with a straight line, so the figure stays connected. Example: rectangle
			// (0,0,100,50), radius 10: the top line runs from (10,0) to (80,0).
			path.AddLine(_rectangle.X + _radius, _rectangle.Y, _rectangle.X + _rectangle.Width - _radius * 2, _rectangle.Y);
			// For that example the arc box is (80,0,20,20); GDI+ measures angles clockwise from
			// the x-axis, so it starts at 270 (the top of the box) and sweeps 90 degrees to its
			// right side.
			path.AddArc(_rectangle.X + _rectangle.Width - _radius * 2, _rectangle.Y, _radius * 2, _radius * 2, 270, 90);
			path.AddLine(_rectangle.X + _rectangle.Width, _rectangle.Y + _radius, _rectangle.X + _rectangle.Width, _rectangle.Y + _rectangle.Height - _radius * 2);
			path.AddArc(_rectangle.X + _rectangle.Width - _radius * 2, _rectangle.Y + _rectangle.Height - _radius * 2, _radius * 2, _radius * 2, 0, 90);
			path.AddLine(_rectangle.X + _rectangle.Width - _radius * 2, _rectangle.Y + _rectangle.Height, _rectangle.X + _radius, _rectangle.Y + _rectangle.Height);
			path.AddArc(_rectangle.X, _rectangle.Y + _rectangle.Height - _radius * 2, _radius * 2, _radius * 2, 90, 90);
			path.AddLine(_rectangle.X, _rectangle.Y + _rectangle.Height - _radius * 2, _rectangle.X, _rectangle.Y + _radius);
			path.AddArc(_rectangle.X, _rectangle.Y, _radius * 2, _radius * 2, 180, 90);
			// Closes the figure by joining the end of the top-left arc back to the start of the
			// top line.
			path.CloseFigure();

			return path;
		}
	}

	/// <summary>
	/// Text编辑器，显示文本的颜色处理专用结构。
	/// </summary>
	internal struct TextColorInfo
	{
		/// <summary>
		/// 颜色变化的起始位置。
		/// </summary>
		public int Start;
		/// <summary>
		/// 颜色变化数。
		/// </summary>
		public int Length;
		/// <summary>
		/// 变化颜色。
		/// </summary>
		public Color Color;

		/// <summary>
		/// 构造函数。
		/// </summary>
		/// <param name="start">变化起始位置</param>
		/// <param name="length">变化数</param>
		/// <param name="color">变化颜色</param>
		public TextColorInfo( int start, int length, Color color )
		{
			this.Start = start ;
			this.Length = length ;
			this.Color = color ;
		}
	}

	/// <summary>
	/// 表示单位长度
	/// </summary>
	[Serializable]
	internal abstract class LogicLength
	{
		#region 字段

		/// <summary>
		/// Length in logical units; LogicW and LogicH treat it as inches, because they get it by
		/// dividing pixels by dots per inch.
		/// </summary>
		protected float _logicLength;

		#endregion
		#region 构造函数

		public LogicLength( float length )
		{
			_logicLength = length;
		}

		#endregion
		#region 方法
		/// <summary>
		/// 获取或设置逻辑单位长度
		/// </summary>
		public float Value
		{
			get
			{
				return _logicLength;
			}
			set
			{
				_logicLength = value;
			}
		}

		#endregion
	}

	/// <summary>
	/// 表示逻辑宽度
	/// </summary>
	[Serializable]
	internal sealed class LogicW : LogicLength
	{
		#region 构造函数

		/// <summary>
		/// 使用指定的长度初始化LogicW实例
		/// </summary>
		/// <param name="logicW">用于初始化的逻辑宽度</param>
		public LogicW( float logicW )
			: base( logicW )
		{ }

		#endregion
		#region 方法

		/// <summary>
		/// 获取DPI-X(每英寸的横向像素数)
		/// </summary>
		public static float DpiX
		{
			get
			{
				// A negative cache value means the DPI has not been read yet; the first call takes
				// DpiX from a Graphics made on a new 1x1 bitmap and stores it. Later calls return
				// the stored number unchanged for the life of the process.
				if ( _dpiX < 0 )
				{
					Image img = new Bitmap( 1, 1 );
					_dpiX = Graphics.FromImage( img ).DpiX;
				}

				return _dpiX;
			}
		}

		/// <summary>
		/// 根据物理长度(像素)获取LogicW实例
		/// </summary>
		/// <param name="physicalW">物理宽度(像素)</param>
		/// <returns>对应的LogicW实例</returns>
		public static LogicW FromPhysicalW( int physicalW )
		{
			// The int is divided by a float, so the division is in floating point with no
			// truncation: 144 pixels at 96 DPI gives 1.5.
			return new LogicW( physicalW / DpiX );
		}

		/// <summary>
		/// 转换为物理长度
		/// </summary>
		/// <returns>物理长度(像素)</returns>
		public int ToPhysicalW()
		{
			// Math.Round rounds halves to even by default: 1.5 * 96 gives 144 exactly, while a
			// product of 2.5 gives 2 and 3.5 gives 4.
			return (int)( Math.Round( _logicLength * DpiX ) );
		}

		#endregion
		#region 隐式转换操作

		/// <summary>
		/// Lets a LogicW stand wherever an int pixel count is expected; passing a null LogicW
		/// throws NullReferenceException here.
		/// </summary>
		public static implicit operator int( LogicW logicW ) { return logicW.ToPhysicalW(); }

		#endregion
		#region 自定义字段

		/// <summary>
		/// Shared by every LogicW; -1 is the not-yet-read marker that DpiX tests.
		/// </summary>
		private static float _dpiX = -1;

		#endregion
	}

	/// <summary>
	/// 表示逻辑高度
	/// </summary>
	[Serializable]
	internal sealed class LogicH : LogicLength
	{
		#region 构造函数

		/// <summary>
		/// 使用指定的长度初始化LogicH实例
		/// </summary>
		/// <param name="logicH">用于初始化的逻辑高度</param>
		public LogicH( float logicH )
			: base( logicH )
		{ }

		#endregion
		#region 方法

		/// <summary>
		/// 获取DPI-Y(每英寸的纵向像素数)
		/// </summary>
		public static float DpiY
		{
			get
			{
				// Same lazy scheme as LogicW.DpiX but with its own cache, so the vertical DPI is
				// read separately from the horizontal one.
				if ( _dpiY < 0 )
				{
					Image img = new Bitmap( 1, 1 );
					_dpiY = Graphics.FromImage( img ).DpiY;
				}

				return _dpiY;
			}
		}

		/// <summary>
		/// 根据物理长度(像素)获取LogicH实例
		/// </summary>
		/// <param name="physicalH">物理高度(像素)</param>
		/// <returns>对应的LogicH实例</returns>
		public static LogicH FromPhysicalH( int physicalH )
		{
			// Floating-point division: 48 pixels at 96 DPI gives 0.5.
			return new LogicH( physicalH / DpiY );
		}

		/// <summary>
		/// 转换为物理长度
		/// </summary>
		/// <returns>物理长度(像素)</returns>
		public int ToPhysicalH()
		{
			// Rounds halves to even, the same way as ToPhysicalW: 0.25 * 96 gives 24.
			return (int)( Math.Round( _logicLength * DpiY ) );
		}

		#endregion
		#region 隐式转换操作

		/// <summary>
		/// Allows a LogicH to be used directly as an int pixel height; a null reference throws
		/// NullReferenceException.
		/// </summary>
		public static implicit operator int( LogicH logicH ) { return logicH.ToPhysicalH(); }

		#endregion
		#region 自定义字段

		/// <summary>
		/// Shared by every LogicH; -1 marks the vertical DPI as not yet read.
		/// </summary>
		private static float _dpiY = -1;

		#endregion
	}

	/// <summary>
	/// GraphicsUnit单位转换帮助类。
	/// </summary>
	/// <remarks>负责对Pixel、Point、Document、Millimeter和Inch进行转换。</remarks>
	internal class GraphicsUnitHelper
	{
		/// <summary>
		/// 忽略方向值，用于方向判断。
		/// </summary>
		public const int IgnoredDirection = 0;
		/// <summary>
		/// 垂直方向值，用于方向判断。
		/// </summary>
		public const int VerticalDirection = 1;
		/// <summary>
		/// 水平方向值，用于方向判断。
		/// </summary>
		public const int HorizontalDirection = 2;

		/// <summary>
		/// 将给定的数值从原单位转为指定的单位。
		/// </summary>
		/// <param name="initialValue">要转换的数值</param>
		/// <param name="initialUnit">原单位</param>
		/// <param name="targetUnit">将要转换成的单位</param>
		public static float Convert( float initialValue, GraphicsUnit initialUnit, GraphicsUnit targetUnit )
		{
			// Passes IgnoredDirection, so equal units come back unchanged, while any conversion
			// between Pixel and a different unit throws ArithmeticException; the double result is
			// narrowed to float.
			return (float)Convert( (double)initialValue, initialUnit, targetUnit, IgnoredDirection );
		}


		/// <summary>
		/// 将给定的数值从原单位转为指定的单位。
		/// </summary>
		/// <param name="initialValue">要转换的数值</param>
		/// <param name="initialUnit">原单位</param>
		/// <param name="targetUnit">将要转换成的单位</param>
		/// <returns>已转换的数值</returns>
		/// <remarks>
		/// 转换实质上通过原单位先转换为Inch而后再转换为目的单位，因此允许调用
		/// ConvertFromInch，从Inch转为其他的单位；调用ConvertToInch，将其他单位转为Inch。
		/// 另外，两个单位使用共同的转换常数，具体请参考MSDN帮助。
		/// 由于Pixel按照屏幕分辨率的不同而发生变化，因此不允许直接地从Inch和Pixel之间相互转换。
		/// </remarks>
		public static double Convert( double initialValue, GraphicsUnit initialUnit, GraphicsUnit targetUnit )
		{
			// Same rules as the float overload: with no direction, a Pixel step throws
			// ArithmeticException.
			return Convert( initialValue, initialUnit, targetUnit, IgnoredDirection );
		}

		/// <summary>
		/// 将给定的数值从原单位转为指定的单位。
		/// </summary>
		/// <param name="initialValue">要转换的数值</param>
		/// <param name="initialUnit">原单位</param>
		/// <param name="targetUnit">将要转换成的单位</param>
		/// <param name="direction">要计算的方向。参见GraphicsUnitHelper的XXXDirection常量</param>
		/// <returns>已转换的数值</returns>
		/// <remarks>
		/// 转换实质上通过原单位先转换为Inch而后再转换为目的单位，因此允许调用
		/// ConvertFromInch，从Inch转为其他的单位；调用ConvertToInch，将其他单位转为Inch。
		/// 另外，两个单位使用共同的转换常数，具体请参考MSDN帮助。
		/// 在对Pixel进行处理时要指定方向，比如相对于宽度（direction = HorizontalDirection）
		/// 或是相对于高度（direction = VerticalDirection）。
		/// </remarks>
		public static double Convert( double initialValue, GraphicsUnit initialUnit, GraphicsUnit targetUnit, int direction )
		{
			//如果是相同类型的单位，则不需要转换
			if( initialUnit == targetUnit )
				return initialValue ;
			else
			{
				//首先转为Inch
				double inch = ConvertToInch( initialValue, initialUnit, direction );
				//再从Inch转为用户所需要的单位。
				return ConvertFromInch( inch, targetUnit, direction );
			}
		}

		/// <summary>
		/// 将给定的数值转成Inch单位。
		/// </summary>
		/// <param name="initialValue">要转换的数值</param>
		/// <param name="initialUnit">要转换的数值的单位</param>
		/// <param name="direction">要计算的方向。参见GraphicsUnitHelper的XXXDirection常量</param>
		/// <returns>已转换的数值</returns>
		private static double ConvertToInch( double initialValue, GraphicsUnit initialUnit, int direction )
		{
			// Returns the value expressed in inches, for ConvertFromInch to finish. An unknown
			// GraphicsUnit throws ArgumentException.
			switch( initialUnit )
			{
				#region Display
				case GraphicsUnit.Display:
					return initialValue * 100d;
				#endregion

				#region World
				case GraphicsUnit.World:
					return initialValue * 0.7499999999999999 * 72d;
				#endregion

				#region Pixel
				case GraphicsUnit.Pixel:
					// Example: 192 pixels horizontally at 96 DPI gives 2 inches. Any direction
					// other than 1 or 2, IgnoredDirection included, throws.
					if ( direction == HorizontalDirection )
					{
						return initialValue / LogicW.DpiX;
					}
					else if ( direction == VerticalDirection )
					{
						return initialValue / LogicH.DpiY;
					}
					else
					{
						throw new ArithmeticException( "User must give a value direction(HorizontalDirection or VerticalDirection) for converting value between Pixel and other unit" );
					}
				#endregion

				#region Point
				case GraphicsUnit.Point:
					//1 point = 1/72 inch
					return ( initialValue / 72d );
				#endregion

				#region Inch
				// Inch is the pivot unit, so it passes through unchanged.
				case GraphicsUnit.Inch:
					return initialValue;
				#endregion

				#region Document
				case GraphicsUnit.Document:
					return ( initialValue * 300d );
				#endregion

				#region Millimeter
				// 5/127 equals 1/25.4: 50.8 mm * 5 / 127 gives 2 inches.
				case GraphicsUnit.Millimeter:
					//1 inche = 25.4mm
					return ( initialValue * 5d / 127d );
				#endregion

				#region 无效的单位
				default:
					throw new ArgumentException( "Invalid unit." );
				#endregion
			}
		}

		/// <summary>
		/// 将给定单位的数值转成指定单位的值。
		/// </summary>
		/// <param name="initialValue">要进行单位转换的数值</param>
		/// <param name="targetUnit">应该是Inch的数值要被转换成的目的单位。</param>
		/// <param name="direction">要计算的方向。参见GraphicsUnitHelper的XXXDirection常量</param>
		/// <returns>转换后的单位值</returns>
		private static double ConvertFromInch( double initialValue, GraphicsUnit targetUnit, int direction )
		{
			// Takes a value already in inches and expresses it in the target unit; Pixel follows
			// the same direction rule as ConvertToInch.
			switch( targetUnit )
			{
				#region Display
				case GraphicsUnit.Display:
					return ( initialValue / 100d );
				#endregion

				#region World
				case GraphicsUnit.World:
					return initialValue * 1.3333333333333335 / 72d;
				#endregion

				#region Pixel
				case GraphicsUnit.Pixel:
					// 2 inches horizontally at 96 DPI gives 192 pixels, undoing the ConvertToInch
					// example.
					if ( direction == HorizontalDirection )
					{
						return ( initialValue * LogicW.DpiX );
					}
					else if ( direction == VerticalDirection )
					{
						return ( initialValue * LogicH.DpiY );
					}
					else
					{
						throw new ArithmeticException( "User must give a value direction(HorizontalDirection or VerticalDirection) for converting value between Pixel and other unit" );
					}
				#endregion

				#region Point
				case GraphicsUnit.Point:
					return ( initialValue / 72d );
				#endregion

				#region Inch
				case GraphicsUnit.Inch:
					return initialValue;
				#endregion

				#region Document
				case GraphicsUnit.Document:
					return ( initialValue / 300d );
				#endregion

				#region Millimeter
				// 127/5 equals 25.4: 2 inches * 127 / 5 gives 50.8 mm, reversing the ConvertToInch
				// example.
				case GraphicsUnit.Millimeter:
					//1 inche = 25.4mm
					return ( initialValue * 127d / 5d );
				#endregion

				#region 无效的单位
				default:
					throw new ArgumentException( "Invalid unit." );
				#endregion
			}
		}

		/// <summary>
		/// 将给定的数值从原单位转为指定的单位。（可能相当于字号等级转为英寸单位）
		/// </summary>
		/// <param name="initialValue">要转换的数值</param>
		/// <param name="initialUnit">原单位</param>
		/// <param name="targetUnit">将要转换成的单位</param>
		/// <returns>已转换的数值</returns>
		/// <remarks>
		/// 转换实质上通过原单位先转换为Inch而后再转换为目的单位，因此允许调用
		/// ConvertFromInch，从Inch转为其他的单位；调用ConvertToInch，将其他单位转为Inch。
		/// 两个单位使用不同的转换常数，具体请参考MSDN帮助。
		/// 在对Pixel进行处理时按纵向（direction = VerticalDirection）计算。
		/// </remarks>
		public static float FontUnitConvert( float initialValue, GraphicsUnit initialUnit, GraphicsUnit targetUnit )
		{
			// Vertical DPI drives any Pixel step. Example: 16 pixels at 96 DPI become 1/6 inch
			// before ConvertFromInch maps it to the target unit.
			return (float)Convert( (double)initialValue, initialUnit, targetUnit, VerticalDirection );
		}
	}

	/// <summary>
	/// 逻辑绘制事件类
	/// </summary>
	internal class Paint32EventArgs : EventArgs
	{
		/// <summary>
		/// Area given by the caller at construction; it is readonly and is returned unchanged.
		/// </summary>
		private readonly Rectangle _clipRect;
		/// <summary>
		/// Set only in the constructor and exposed with a getter only, so it stays the instance
		/// supplied there.
		/// </summary>
		private Graphics32 _graphics32 = null ;

		/// <summary>
		/// Stores both arguments as given, with no null check on g.
		/// </summary>
		public Paint32EventArgs( Graphics32 g, Rectangle clipRect )
		{
			_graphics32 = g ;
			_clipRect = clipRect ;
		}

		/// <summary>
		/// 获取剪裁矩形
		/// </summary>
		public Rectangle ClipRectangle
		{
			get
			{
				return _clipRect;
			}
		}

		/// <summary>
		/// 获取绘制器
		/// </summary>
		public Graphics32 Graphics32
		{
			get
			{
				return _graphics32;
			}
		}
	}
}
