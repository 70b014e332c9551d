/*
 * Positions a rectangle annotation relative to the chart element it is attached to, using a
 * position mode and a placement side. Binding prefers a donut attachment agent and falls back to a
 * rectangle agent. Layout asks the bound agent for its attach info and converts it, through the
 * donut or rectangle path, into a PointAttachInfo holding an anchor point and axis directions for
 * the shared point layout. _junction then picks which point of the transformed rectangle is joined
 * to that anchor, chosen by the same position mode.
 */
using System;



using Math = GrapeCity.DataVisualization.TypeScript.Math;


namespace GrapeCity.DataVisualization.Chart
{
	public class _PositionRectangleAnnotation : _AnchoredPointRectangleAnnotation, IAnnotationPosition
	{

		/// <summary>
		/// Builds a fresh annotation with the source's settings and agent; size grows by the stroke
		/// width (width 40 with stroke 2 gives 42), and rotations are multiplied by 180/PI, so a
		/// stored PI/2 becomes 90.
		/// </summary>
		public static _PositionRectangleAnnotation _createTemplateFrom(_PositionRectangleAnnotation source)
		{
			var ret = new _PositionRectangleAnnotation
			{
				position = source.position,
				placement = source.placement
			};
			ret._bindAttachmentAgent(source._attachmentAgent());
			ret.width = source.width + source._strokeWidth();
			ret.height = source.height + source._strokeWidth();
			ret.rotate = source.rotate == null ? (double?)null : source.rotate.Value * 180 / Math.PI;
			ret.relativeRotate = source.relativeRotate == null ? (double?)null : source.relativeRotate.Value * 180 / Math.PI;
			ret.xOffset = source.xOffset;
			ret.yOffset = source.yOffset;

			return ret;
		}

		private GrapeCity.DataVisualization.Options.Placement _placement;

		public GrapeCity.DataVisualization.Options.Placement placement
		{
			get
			{
				return _placement;
			}
			set
			{
				if (_placement != value)
				{
					_placement = value;
				}
			}
		}

		private GrapeCity.DataVisualization.Options.AnnotationPosition _position;

		public GrapeCity.DataVisualization.Options.AnnotationPosition position
		{
			get
			{
				return _position;
			}
			set
			{
				if (this._position != value)
				{
					this._position = value;
				}
			}
		}

		public _PositionRectangleAnnotation()
			: base(null, null, null)
		{
			this._position = GrapeCity.DataVisualization.Options.AnnotationPosition.Position;
			this._placement = GrapeCity.DataVisualization.Options.Placement.Auto;
		}

		public override IQueryInterface queryInterface(string name)
		{
			if (name == "PositionRectangleAnnotation")
			{
				return this;
			}

			return base.queryInterface(name);
		}

		/// <summary>
		/// Position mode joins at the centre of the width by height box, e.g. (50, 20) for a 100 by
		/// 40 box, mapped through matrix; Outside takes the transformed junction
		/// Vector.farthestPoint picks along info.yDir, and every other mode uses the reversed yDir.
		/// </summary>
		protected override IPoint _junction(PointAttachInfo info, IMatrix matrix)
		{
			var anchoredInfo = _getMatrixTransformInfo() as IAnchoredTransformInfo;
			var w = anchoredInfo._getWidth();
			var h = anchoredInfo._getHeight();

			switch (position)
			{
				case GrapeCity.DataVisualization.Options.AnnotationPosition.Position:
					{
						return _MatrixUtility._transformPoint(
								matrix,
								new _Point(w / 2, h / 2),
								null
						);
					}
				case GrapeCity.DataVisualization.Options.AnnotationPosition.Outside:
					{
						return Vector.farthestPoint(
								_MatrixUtility._transformPoints(matrix, this._junctions()),
								info.yDir
						).point();
					}
				default:
					{
						return Vector.farthestPoint(
								_MatrixUtility._transformPoints(matrix, this._junctions()),
								info.yDir.reverse()
						).point();
					}
			}
		}

		/// <summary>
		/// The donut agent is queried first and wins when found; the first agent found is bound and
		/// returned, and with no manager or no match the base class binds instead.
		/// </summary>
		public override IAttachmentAgent _bind(IAttachmentAgentManager attachmentAgentManager)
		{
			if (attachmentAgentManager != null)
			{
				IAttachmentAgent agent = attachmentAgentManager._queryAttachmentAgent(
						"DonutAttachmentAgent",
						this
				);
				if (agent != null)
				{
					_bindAttachmentAgent(agent);
					return agent;
				}

				agent = attachmentAgentManager._queryAttachmentAgent(
						"RectangleAttachmentAgent",
						this
				);
				if (agent != null)
				{
					_bindAttachmentAgent(agent);
					return agent;
				}
			}

			return base._bind(attachmentAgentManager);
		}

		protected override void _layoutAnnotation(IRender render, IAttachmentAgent agent, IRenderContext context)
		{
			// The donut and rectangle paths return once they lay out; the base layout runs only
			// for agents of neither type.
			if (agent is _DonutAttachmentAgent)
			{
				DonutAttachInfo info = (agent as _DonutAttachmentAgent).donutAttachmentInfo(this);
				if (info != null)
				{
					_layoutWithDonutAttachInfo(info);
					return;
				}
			}
			else if (agent is _RectAttachmentAgent)
			{
				_RectangleAttachInfo info = (agent as _RectAttachmentAgent).rectAttachmentInfo(this);
				if (info != null)
				{
					_layoutWithRectAttachInfo(info);
					return;
				}
			}
			else
			{
				base._layoutAnnotation(render, agent, context);
			}
		}

		protected void _layoutWithDonutAttachInfo(DonutAttachInfo info)
		{
			// Anchors on the slice's middle angle; in Position mode the radius moves halfway
			// toward the inner radius, e.g. radius 100 and inner 60 give 80, the middle of the
			// ring, while other modes stay on the outer edge.
			var midAngle = info.startAngle + info.sweep / 2;
			var radius = info.radius;
			if (position == GrapeCity.DataVisualization.Options.AnnotationPosition.Position)
			{
				radius -= (radius - info.innerRadius) / 2;
			}
			var point = new _Point(
					info.center.x + radius * Math.cos(midAngle),
					info.center.y + radius * Math.sin(midAngle));
			var radialDir = new Vector(Math.cos(midAngle), Math.sin(midAngle));
			var tangentDir = new Vector(
					Math.cos(midAngle + Math.PI / 2),
					Math.sin(midAngle + Math.PI / 2)
			);

			// Axes start as radial x and tangent y; swapAxes exchanges them before the reverse
			// flags flip each one, and the unmodified tangent and radial directions are passed
			// alongside them.
			Vector xDir = radialDir;
			Vector yDir = tangentDir;
			if (info.swapAxes)
			{
				xDir = tangentDir;
				yDir = radialDir;
			}

			if (info.xReversed)
			{
				xDir = xDir.reverse();
			}

			if (info.yReversed)
			{
				yDir = yDir.reverse();
			}

			_layoutWithPointAttachInfo(new PointAttachInfo(
				point,
				tangentDir,
				radialDir,
				xDir,
				yDir
			));
		}

		protected void _layoutWithRectAttachInfo(_RectangleAttachInfo info)
		{
			var annotPos = this._position;
			var placement = this._placement;

			// Edge vectors from the left-bottom corner: along the bottom edge for x, up the left
			// edge for y.
			var rectXDir = new Vector(info.rightBottom.x - info.leftBottom.x, info.rightBottom.y - info.leftBottom.y);
			var rectYDir = new Vector(info.leftTop.x - info.leftBottom.x, info.leftTop.y - info.leftBottom.y);

			Vector xDir = null;
			Vector yDir = null;
			var rectPts = AnnotationLib.getRectangleAttachmentPoints(info);
			IPoint junction = new _Point(0, 0);

			if (annotPos == GrapeCity.DataVisualization.Options.AnnotationPosition.Position)
			{
				// Each fixed placement sets a y direction, which decides the side the junction is
				// taken from, and a matching x direction; Auto prefers the agent's suggested
				// directions and falls back to the rectangle edges.
				switch (placement)
				{
					case GrapeCity.DataVisualization.Options.Placement.Auto:
						xDir = info.AutoXDir != null ? info.AutoXDir : rectXDir;
						yDir = info.AutoYDir != null ? info.AutoYDir : rectYDir;
						break;
					case GrapeCity.DataVisualization.Options.Placement.Top:
						yDir = Vector.vertical();
						xDir = Vector.horizon();
						break;
					case GrapeCity.DataVisualization.Options.Placement.Left:
						yDir = new Vector(-1.0, 0);
						xDir = Vector.vertical();
						break;
					case GrapeCity.DataVisualization.Options.Placement.Right:
						yDir = Vector.horizon();
						xDir = new Vector(0, 1.0);
						break;
					case GrapeCity.DataVisualization.Options.Placement.Bottom:
						yDir = new Vector(0, 1.0);
						xDir = new Vector(-1.0, 0);
						break;
				}

				junction = Vector.farthestPoint(rectPts, yDir).point();
			}
			else
			{
				xDir = info.AutoXDir != null ? info.AutoXDir : rectXDir;
				yDir = info.AutoYDir != null ? info.AutoYDir : rectYDir;
				// For every other mode the junction is the rectangle centre, midway between the
				// left-top and right-bottom corners, e.g. (0, 0) and (40, 20) give (20, 10).
				junction.x = (info.leftTop.x + info.rightBottom.x) / 2.0;
				junction.y = (info.leftTop.y + info.rightBottom.y) / 2.0;
			}

			_layoutWithPointAttachInfo(new PointAttachInfo(
				junction,
				xDir,
				yDir,
				rectXDir,
				rectYDir
			));
		}
	}
}
