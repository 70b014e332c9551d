/*
 * Lays out and draws a rectangle annotation box made of content size plus padding, stroke and
 * margin. A rectangle attachment agent supplies four corner points, from which an anchor point and
 * two edge vectors are derived. From these, _layoutWithPointAttachInfo fills the anchored
 * transform info with connection point, rotation, mirroring and size. _layoutWithTransfromInfo
 * then rebuilds _matrix so the box's junction point lands on the connection point. Bounds, vertex
 * queries and rendering all re-run that layout against the current transform info first, so each
 * reads a matrix built from its latest values.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

using GrapeCity.DataVisualization.Options;
namespace GrapeCity.DataVisualization.Chart
{
	public partial class _RectangleBoxRectangleAnnotation : _RectangleAnnotation, IBoxBounded, IQueryInterface
	{
		/// <summary>
		/// Space outside the padded box; it is counted in the bounding size and shifts the drawn
		/// rectangle through left and top.
		/// </summary>
		protected IPaddingOption _margin;

		protected IPaddingOption _padding;

		/// <summary>
		/// Position and placement together choose the junction on the box and the anchor on the
		/// attached rectangle; Outside means centre in both.
		/// </summary>
		protected AnnotationPosition _position;

		protected Placement _placement;

		private AnnotationAlign _vAlign;

		private AnnotationAlign _hAlign;

		/// <summary>
		/// Rotation taken from the attached rectangle's bottom edge, kept apart from the user
		/// rotation so only the difference turns the box about its own centre.
		/// </summary>
		private double _baseRotation;

		public _RectangleBoxRectangleAnnotation(IPaddingOption margin, IPaddingOption padding, AnnotationPosition position = AnnotationPosition.Outside, Placement placement = Placement.Auto, AnnotationAlign vAlign = AnnotationAlign.Middle, AnnotationAlign hAlign = AnnotationAlign.Center) : base((double?)(null), (double?)(null), (double?)(null))
		{
			// Margin and padding are replaced by padding built from all-null sides when not given,
			// so later reads do not see a null option here.
			_margin = (margin != null) ? margin : _PaddingUtility._buildPadding((double?)(null), (double?)(null), (double?)(null), (double?)(null));
			_padding = (padding != null) ? padding : _PaddingUtility._buildPadding((double?)(null), (double?)(null), (double?)(null), (double?)(null));
			_position = position;
			_placement = placement;
			this.vAlign = vAlign;
			this.hAlign = hAlign;
		}

		public AnnotationAlign vAlign
		{
			get
			{
				return _vAlign;
			}

			set
			{
				_vAlign = value;
			}
		}

		public AnnotationAlign hAlign
		{
			get
			{
				return _hAlign;
			}

			set
			{
				_hAlign = value;
			}
		}

		protected double _marginTop()
		{
			return (_margin != null) ? _margin.top.value : (double)(0);
		}

		protected double _marginLeft()
		{
			return (_margin != null) ? _margin.left.value : (double)(0);
		}

		protected double _marginRight()
		{
			return (_margin != null) ? _margin.right.value : (double)(0);
		}

		protected double _marginBottom()
		{
			return (_margin != null) ? _margin.bottom.value : (double)(0);
		}

		protected double _paddingTop()
		{
			return (_padding != null) ? _padding.top.value : (double)(0);
		}

		protected double _paddingRight()
		{
			return (_padding != null) ? _padding.right.value : (double)(0);
		}

		protected double _paddingBottom()
		{
			return (_padding != null) ? _padding.bottom.value : (double)(0);
		}

		/// <summary>
		/// Virtual, so a subclass override changes _width and everything sized from it.
		/// </summary>
		protected virtual double _paddingLeft()
		{
			return (_padding != null) ? _padding.left.value : (double)(0);
		}

		/// <summary>
		/// Content width plus horizontal padding, e.g. width 100 with padding 5 and 5 gives 110;
		/// margin and stroke are added by the callers.
		/// </summary>
		protected double _width(IAnchoredTransformInfo transformInfo)
		{
			return transformInfo._getWidth() + _paddingLeft() + _paddingRight();
		}

		protected double _height(IAnchoredTransformInfo transformInfo)
		{
			return transformInfo._getHeight() + _paddingTop() + _paddingBottom();
		}

		/// <summary>
		/// The RectangleBoxRectangleAnnotation name yields the transformed corners, which is null
		/// until a matrix exists; unknown names go to the base.
		/// </summary>
		public override IQueryInterface queryInterface(string name)
		{
			return (name == QueryInterfaceName.BoxBounded) ? (BoxBounded._pack(this)) : ((name == QueryInterfaceName.RectangleBoxRectangleAnnotation) ? (IQueryInterface)(_getVertexes()) : ((IQueryInterface)(base.queryInterface(name))));
		}

		/// <summary>
		/// Transforms the full box corners through _matrix after a fresh layout; corners come in
		/// the order origin, right-top, left-bottom, right-bottom, not around the perimeter.
		/// </summary>
		private IVertexes _getVertexes()
		{
			if (_matrix == null)
			{
				return (IVertexes)(null);
			}
			var di = this._strokeWidth();
			double dk = default(double), dl = default(double);
			IPolyline dm = default(IPolyline);
			{
				IAnchoredTransformInfo dj = this.__transformInfo();
				_layoutWithTransfromInfo(dj);
				dk = this._width(dj) + di + this._marginLeft() + this._marginRight();
				dl = this._height(dj) + di + this._marginTop() + this._marginBottom();
				dm = _MatrixUtility._transformCurve(_matrix, new List<double>()
				{
					(double)(0),
					dk,
					(double)(0),
					dk
				}, new List<double>()
				{
					(double)(0),
					(double)(0),
					dl,
					dl
				});
			}

			return (IVertexes)(Vertexes._pack(dm._xs, dm._ys));
		}

		/// <summary>
		/// Returns null until a layout has created _matrix; otherwise relayouts and gives the
		/// axis-aligned bounds of the transformed box.
		/// </summary>
		public IRectangle _getBoundingRectangle()
		{
			if (_matrix == null)
			{
				return (IRectangle)(null);
			}
			_layoutWithTransfromInfo(this.__transformInfo());
			return _boundingRectangle(_matrix);
		}

		/// <summary>
		/// Axis-aligned bounds of the full box under matrix a, taken from min and max of its
		/// transformed corners; with a pure translation by (5,3), a 10 by 20 box gives the
		/// rectangle (5,3,10,20).
		/// </summary>
		private IRectangle _boundingRectangle(IMatrix a)
		{
			double dj = default(double), dk = default(double);
			var di = this._strokeWidth();
			{
				dj = this._width(this.__transformInfo()) + di + this._marginLeft() + this._marginRight();
				dk = this._height(this.__transformInfo()) + di + this._marginTop() + this._marginBottom();
				// A box with zero width or height collapses to a point, so a thin line never
				// yields a strip-shaped bound.
				if (dj == (double)(0) || dk == (double)(0))
				{
					dj = dk = (double)(0);
				}
			}

			IPolyline dw = _MatrixUtility._transformCurve(a, new List<double>()
			{
				(double)(0),
				dj,
				(double)(0),
				dj
			}, new List<double>()
			{
				(double)(0),
				(double)(0),
				dk,
				dk
			});
			double dl = Math.min(dw._xs.toArray());
			double dm = Math.min(dw._ys.toArray());
			double dn = Math.max(dw._xs.toArray()) - dl;
			double @do = Math.max(dw._ys.toArray()) - dm;
			return (IRectangle)(new _Rectangle(dl, dm, dn, @do));
		}

		protected double _strokeWidth()
		{
			var di = _annotationStyle().strokeWidth;
			// A missing or NaN stroke width counts as zero.
			return (di != null && !Functions.isNaN(di)) ? (double)(di.Value) : (double)(0);
		}

		/// <summary>
		/// Picks the point on the box's bounds that is pinned to the connection point; with
		/// Outside, or a placement none of the cases match such as Auto, it stays the centre.
		/// </summary>
		protected IPoint _junction(IMatrix matrix)
		{
			IRectangle di = this._boundingRectangle(matrix);
			double dj = di.width;
			double dk = di.height;
			double dl = dj / (double)(2);
			double dm = dk / (double)(2);
			if (_position == AnnotationPosition.Outside)
			{
				return (IPoint)(new _Point(dl + di.left, dm + di.top));
			}

			switch (_placement)
			{
				case Placement.Top:
				case Placement.Bottom:
					// Inside keeps the junction on the named edge, any other position takes the
					// opposite edge; e.g. Top and Inside on a 40 by 20 box with hAlign Right gives
					// (40,0) from the bounds' corner.
					if (_placement == Placement.Bottom)
					{
						if (_position == AnnotationPosition.Inside)
						{
							dm = dk;
						}
						else
						{
							dm = (double)(0);
						}
					}
					else if (_position == AnnotationPosition.Inside)
					{
						dm = (double)(0);
					}
					else
					{
						dm = dk;
					}

					if (hAlign == AnnotationAlign.Left)
					{
						dl = (double)(0);
					}
					else if (hAlign == AnnotationAlign.Right)
					{
						dl = dj;
					}
					else
					{
						dl = dj / (double)(2);
					}

					break;
				case Placement.Left:
				case Placement.Right:
					if (vAlign == AnnotationAlign.Top)
					{
						dm = (double)(0);
					}
					else if (vAlign == AnnotationAlign.Bottom)
					{
						dm = dk;
					}
					else
					{
						dm = dk / (double)(2);
					}

					// Same rule on the horizontal axis: Left and Inside pin the left edge, Left
					// otherwise pins the right edge.
					if (_placement == Placement.Left)
					{
						if (_position == AnnotationPosition.Inside)
						{
							dl = (double)(0);
						}
						else
						{
							dl = dj;
						}
					}
					else if (_position == AnnotationPosition.Inside)
					{
						dl = dj;
					}
					else
					{
						dl = (double)(0);
					}

					break;
			}

			return (IPoint)(new _Point(dl + di.left, dm + di.top));
		}

		/// <summary>
		/// Drawing origin inside the box: margin plus half the stroke, so a stroke centred on the
		/// rectangle's edge ends exactly at the margin; e.g. stroke 2 and margin 3 give 4.
		/// </summary>
		protected double top
		{
			get
			{
				return this._strokeWidth() / (double)(2) + _marginTop();
			}
		}

		protected double left
		{
			get
			{
				return this._strokeWidth() / (double)(2) + _marginLeft();
			}
		}

		/// <summary>
		/// A null manager gives null; otherwise an agent from the AttachmentAgentProvider query is
		/// preferred and bound here, and the base binding is the fallback.
		/// </summary>
		public override IAttachmentAgent _bind(IAttachmentAgentManager attachmentAgentManager)
		{
			if (attachmentAgentManager != null)
			{
				IAttachmentAgent di = attachmentAgentManager._queryAttachmentAgent(QueryInterfaceName.AttachmentAgentProvider, this);
				if (di != null)
				{
					_bindAttachmentAgent(di);
					return di;
				}
				else
				{
					return base._bind(attachmentAgentManager);
				}
			}

			return (IAttachmentAgent)(null);
		}

		protected override void _layoutAnnotation(IRender render, IAttachmentAgent agent, IRenderContext context)
		{
			// Only rectangle attachment agents drive layout here; with any other agent, or no
			// attach info, the transform info is left as it was.
			if (agent is _RectAttachmentAgent)
			{
				var di = ((_RectAttachmentAgent)(agent)).rectAttachmentInfo(this);
				if (di != null)
				{
					_layoutWithRectAttachInfo(di);
				}
			}
		}

		protected void _layoutWithRectAttachInfo(_RectangleAttachInfo info)
		{
			Vector dj = default(Vector);
			IPoint dk = default(IPoint);
			// Bottom edge and left edge of the attached rectangle, both measured from its
			// left-bottom corner; they later give the box's rotation and mirroring.
			Vector di = new Vector(info.rightBottom.x - info.leftBottom.x, info.rightBottom.y - info.leftBottom.y);
			dj = new Vector(info.leftTop.x - info.leftBottom.x, info.leftTop.y - info.leftBottom.y);
			dk = new _Point((double)(0), (double)(0));
			if (_position == AnnotationPosition.Outside)
			{
				dk.x = (info.leftTop.x + info.rightBottom.x) / (double)(2);
				dk.y = (info.leftTop.y + info.rightBottom.y) / (double)(2);
			}
			else
			{
				// Auto is resolved once and written back together with the position, so later
				// layouts take the resolved placement and skip this step.
				if (_placement == Placement.Auto)
				{
					if (_position == AnnotationPosition.Inside)
					{
						_placement = Placement.Bottom;
					}
					else
					{
						_placement = Placement.Top;
					}

					_position = AnnotationPosition.Top;
				}

				// The anchor is a corner or edge midpoint picked by placement and alignment; an
				// alignment not listed for the placement leaves it at (0,0).
				switch (_placement)
				{
					case Placement.Bottom:
						switch (hAlign)
						{
							case AnnotationAlign.Left:
								dk = info.leftBottom.clone();
								break;
							case AnnotationAlign.Right:
								dk = info.rightBottom.clone();
								break;
							case AnnotationAlign.Center:
								dk.x = (info.leftBottom.x + info.rightBottom.x) / (double)(2);
								dk.y = (info.leftBottom.y + info.rightBottom.y) / (double)(2);
								break;
						}

						break;
					case Placement.Top:
						switch (hAlign)
						{
							case AnnotationAlign.Left:
								dk = info.leftTop.clone();
								break;
							case AnnotationAlign.Right:
								dk = info.rightTop.clone();
								break;
							case AnnotationAlign.Center:
								dk.x = (info.leftTop.x + info.rightTop.x) / (double)(2);
								dk.y = (info.leftTop.y + info.rightTop.y) / (double)(2);
								break;
						}

						break;
					case Placement.Left:
						switch (vAlign)
						{
							case AnnotationAlign.Top:
								dk = info.leftTop.clone();
								break;
							case AnnotationAlign.Bottom:
								dk = info.leftBottom.clone();
								break;
							case AnnotationAlign.Middle:
								dk.x = (info.leftTop.x + info.leftBottom.x) / (double)(2);
								dk.y = (info.leftTop.y + info.leftBottom.y) / (double)(2);
								break;
						}

						break;
					case Placement.Right:
						switch (vAlign)
						{
							case AnnotationAlign.Top:
								dk = info.rightTop.clone();
								break;
							case AnnotationAlign.Bottom:
								dk = info.rightBottom.clone();
								break;
							case AnnotationAlign.Middle:
								dk.x = (info.rightTop.x + info.rightBottom.x) / (double)(2);
								dk.y = (info.rightTop.y + info.rightBottom.y) / (double)(2);
								break;
						}

						break;
				}
			}

			// The edge vectors are passed twice, once as offset directions and once as axes.
			_layoutWithPointAttachInfo(new PointAttachInfo(dk, di, dj, di, dj));
		}

		protected override IMatrixTransformInfo _createTransformInfo()
		{
			return (IMatrixTransformInfo)(new _AnchoredTransformInfo());
		}

		public IAnchoredTransformInfo __transformInfo()
		{
			return (IAnchoredTransformInfo)(_getMatrixTransformInfo() as IAnchoredTransformInfo);
		}

		protected void _layoutWithPointAttachInfo(PointAttachInfo info)
		{
			if (info == null)
			{
				return;
			}

			IAnchoredTransformInfo di = this.__transformInfo();
			bool dk = default(bool);
			double dl = default(double);
			IPoint dj = default(IPoint);
			dj = _calcPos(info.point, info.xOffsetDir, info.yOffsetDir);
			di._setConnectionPoint(dj.x, dj.y);
			dl = Vector.angle(info.xDir, Vector.horizon());
			// A negative cross product means the attached rectangle's axes are mirrored, so the
			// box is flipped along x and turned by half a turn to compensate.
			if (info.yDir.cross(info.xDir) < (double)(0))
			{
				dk = true;
				dl -= Math.PI;
			}

			if (dk)
			{
				// Negates the scale already held by the info rather than setting it to -1, so each
				// mirrored layout toggles it.
				di._setScaleX(di._getScaleX() * (double)(-1));
			}

			this._baseRotation = dl;
			if (relativeRotate != null)
			{
				dl = dl + (double)(relativeRotate.Value);
			}

			// An absolute rotate wins over the base angle plus relativeRotate.
			di._setRotation((rotate != null) ? (double)(rotate.Value) : dl);
			di._setWidth(width);
			di._setHeight(height);
			_matrix = new Matrix();
			_layoutWithTransfromInfo(di);
		}

		/// <summary>
		/// Does nothing until a connection point exists; when one does, _matrix must already be
		/// non-null because it is reset in place.
		/// </summary>
		protected void _layoutWithTransfromInfo(IAnchoredTransformInfo info)
		{
			Matrix dl = default(Matrix);
			IPoint di = info._getConnectionPoint();
			IPoint dj = info._getJunctionPoint();
			if (di != null)
			{
				// Only the rotation beyond _baseRotation is applied about the content centre,
				// since _baseRotation is applied afterwards around the origin.
				double dk = info._getRotation() - this._baseRotation;
				{
					dl = new Matrix();
					dl.rotate(dk, new _Point(info._getWidth() / (double)(2), info._getHeight() / (double)(2)));
					dl.scale(info._getScaleX(), info._getScaleY());
					// The junction is computed once in the locally rotated frame, turned by the
					// base rotation and stored in the info, so later layouts reuse it until it is
					// cleared.
					if (dj == null)
					{
						IPoint dm = this._junction(dl);
						Matrix dn = new Matrix();
						((IMatrix)(dn)).rotate(this._baseRotation, (IPoint)(null));
						dj = _MatrixUtility._transformPoint(dn, dm, (IPoint)(null));
						info._setJunctionPoint(dj.x, dj.y);
					}
				}

				_matrix.reset();
				// Translating by connection minus junction pins the junction on the connection
				// point; connection (100,50) and junction (20,10) give a shift of (80,40).
				_matrix.translate(di.x - dj.x, di.y - dj.y);
				_matrix.rotate(this._baseRotation, (IPoint)(null));
				_matrix.transform(dl);
			}
		}

		protected override void _beforeRender(IRender render, IRenderContext context)
		{
			base._beforeRender(render, context);
			// Rebuilds the matrix after the base step so drawing uses the transform info's current
			// values.
			_layoutWithTransfromInfo(this.__transformInfo());
		}

		protected override void _renderAnnotation(IRender render, IRenderContext context)
		{
			// Nothing is drawn before an attachment layout has set a connection point.
			if (this.__transformInfo()._getConnectionPoint() != null)
			{
				// Draws the padded content rectangle offset by margin and half stroke, so stroke
				// and margins fill out the bounds that _boundingRectangle reports.
				render.drawRect(left, top, _width(this.__transformInfo()), _height(this.__transformInfo()), null, _matrix);
			}
		}
	}
}
