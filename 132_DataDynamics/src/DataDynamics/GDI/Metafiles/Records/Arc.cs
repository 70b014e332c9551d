/*
 * Turns an EMF Arc record into cubic Bézier segments. The constructor reads the bounding box and
 * the start and end points. Render maps both points onto a unit circle inscribed in the box to get
 * their angles, then cuts the sweep between them at each multiple of π/2. AddArcPart turns every
 * piece into one Bézier of three new points, using NormalizePoint and ScaleNormalizedPoint to
 * convert between box coordinates and the unit circle. The first piece also moves the device to
 * the arc's start, and all collected points go to DrawBeziersTo in a single call.
 */
using System;
using System.IO;
using System.Collections;
using System.Drawing;
using System.Globalization;

using DataDynamics.GDI;

namespace DataDynamics.GDI.Metafiles.Records
{
    /*
typedef struct tagEMRARC {
    EMR emr;
    RECTL rclBox;
    POINTL ptlStart;
    POINTL ptlEnd;
} EMRARC, *PEMRARC;
*/

    internal sealed class Arc : MetaRecordBase
    {
        /// <summary>
        /// Decides whether Render sweeps toward increasing (Clockwise) or decreasing
        /// (CounterClockwise) angles, and which way quarter boundaries are stepped.
        /// </summary>
        enum ArcDirection
        {
            Clockwise,
            CounterClockwise,
        }

        readonly RectL box = new RectL();
        readonly PointF ptStart = new PointF();
        readonly PointF ptEnd = new PointF();

        /// <summary>
        /// After the record header this reads the box, then start x,y and end x,y as int32 values;
        /// Point converts implicitly to the PointF fields.
        /// </summary>
        public Arc(BinaryReader reader, EmfRecordType recordType, int recordSize)
            : base(recordType, recordSize, reader.BaseStream.Position)
        {

            if (recordType != EmfRecordType.Arc)
            {
                throw new ArgumentException("recordType");
            }

            this.box = RectL.Read(reader);
            this.ptStart = new Point(reader.ReadInt32(), reader.ReadInt32());
            this.ptEnd = new Point(reader.ReadInt32(), reader.ReadInt32());
        }

        public override string ToString()
        {
            return String.Format(CultureInfo.InvariantCulture, "{0} box: {1} Start {2} End {3}",
                base.ToString(),
                box.ToString(),
                ptStart.ToString(),
                ptEnd.ToString()
                );
        }

        // Parameters -
        // 
        // renderDevice - render device
        // arrayOfPoints - collection that contains control points
        // corners - bounding rectangle
        // angleStart - start angle
        // angleEnd - end angle
        // addMoveTo - add MoveTo information if true
        static void AddArcPart(
            IRenderDevice renderDevice,
            IList arrayOfPoints,
            PointF[] corners,
            double angleStart,
            double angleEnd,
            bool addMoveTo
            )
        {
            // Compute the elliptical arc;
            double[] arrayOfX = new double[4];
            double[] arrayOfY = new double[4];

            // Half of the sweep. For a piece from 0 to −π/2 it is −π/4; its sign carries through
            // Sin, which points the handles the right way for decreasing angles.
            double angleAvg = (angleEnd - angleStart) / 2;
            if (Math.Abs(angleAvg) > 0.00000001)
            {
                // Handle length for a cubic approximating a unit-circle arc: for a half-sweep of
                // π/4 it is 4/3·(1−0.7071)/0.7071 ≈ 0.5523, laid along the tangent (−sin, cos) at
                // each end.
                double handleLength = 1.3333333333333333 *
                    (1 - Math.Cos(angleAvg)) / Math.Sin(angleAvg);
                arrayOfX[0] = Math.Cos(angleStart);
                arrayOfY[0] = Math.Sin(angleStart);
                arrayOfX[1] = arrayOfX[0] - handleLength * arrayOfY[0];
                arrayOfY[1] = arrayOfY[0] + handleLength * arrayOfX[0];
                arrayOfX[3] = Math.Cos(angleEnd);
                arrayOfY[3] = Math.Sin(angleEnd);
                arrayOfX[2] = arrayOfX[3] + handleLength * arrayOfY[3];
                arrayOfY[2] = arrayOfY[3] - handleLength * arrayOfX[3];
            }
            else
            {
                // A sweep this close to zero puts all four points on the start, so there is no
                // division by a near-zero sine.
                for (int index = 0; index < 4; index++)
                {
                    arrayOfX[index] = Math.Cos(angleStart);
                    arrayOfY[index] = Math.Sin(angleStart);
                }
            }

            PointF point = PointF.Empty;
            // Only the first piece emits a MoveTo, rounded to an integer Point; later pieces
            // continue from the previous piece's end.
            if (addMoveTo)
            {
                ScaleNormalizedPoint(corners, arrayOfX[0], arrayOfY[0], ref point);
                renderDevice.MoveTo(Point.Round(point));
            }

            // Points 1 to 3 (two control points and the end) are appended, because point 0 is the
            // previous end. Each piece therefore adds exactly three points, as DrawBeziersTo
            // expects.
            for (int index = 1; index < 4; index++)
            {
                ScaleNormalizedPoint(corners, arrayOfX[index], arrayOfY[index], ref point);
                arrayOfPoints.Add(new PointF(point.X, point.Y));
            }
        }

        /// <summary>
        /// Maps a box coordinate to [−1, 1]: with box x from 0 to 200, x=150 gives 150/200·2−1 =
        /// 0.5. A box of zero width or height gives infinity or NaN, since the division is in
        /// floating point.
        /// </summary>
        static void NormalizePoint(PointF[] corners, ref PointF point, ref double x, ref double y)
        {
            x = (point.X - corners[0].X) / (corners[1].X - corners[0].X) * 2 - 1;
            y = (point.Y - corners[0].Y) / (corners[1].Y - corners[0].Y) * 2 - 1;
        }

        /// <summary>
        /// Inverse of NormalizePoint: with box x from 0 to 200, normalized 0 maps to 100 and 1 maps
        /// to 200.
        /// </summary>
        static void ScaleNormalizedPoint(PointF[] corners, double x, double y, ref PointF point)
        {
            point.X = (float)(corners[0].X + (corners[1].X - corners[0].X) * 0.5 * (x + 1));
            point.Y = (float)(corners[0].Y + (corners[1].Y - corners[0].Y) * 0.5 * (y + 1));
        }

        public override void Render(IRenderDevice renderDevice)
        {
            PointF[] corners =
                new PointF[] {new PointF(box.Left, box.Top), new PointF(box.Right, box.Bottom)
                             };

            PointF start = this.ptStart;
            PointF end = this.ptEnd;

            // After the swaps corners[0] holds the minimum and corners[1] the maximum, so both
            // points are normalized in the same upright frame.
            float temp;
            // correct bounding rectangle if necessary
            if (corners[0].X > corners[1].X)
            {
                temp = corners[0].X;
                corners[0].X = corners[1].X;
                corners[1].X = temp;
            }

            if (corners[0].Y > corners[1].Y)
            {
                temp = corners[0].Y;
                corners[0].Y = corners[1].Y;
                corners[1].Y = temp;
            }

            double x = 0;
            double y = 0;

            // Compute start angle
            NormalizePoint(corners, ref start, ref x, ref y);
            // Atan2 returns a value in (−π, π]; the cast to float rounds the angle to single
            // precision.
            double angleStart = (float)Math.Atan2(y, x);

            // Compute end angle
            ArcDirection arcDirection = ArcDirection.CounterClockwise;

            // x and y are reused for the end point, since the start angle has already been taken
            // from them.
            NormalizePoint(corners, ref end, ref x, ref y);
            double angleEnd = (float)Math.Atan2(y, x);

            if (arcDirection == ArcDirection.Clockwise)
            {
                if (angleEnd <= angleStart)
                {
                    angleEnd += 2 * Math.PI;
                }
            }
            else
            {
                // In the counterclockwise case the end must lie below the start, so an end at or
                // above it moves down by 2π; equal start and end angles therefore give a full
                // circle.
                if (angleEnd >= angleStart)
                {
                    angleEnd -= 2 * Math.PI;
                }
            }


            ArrayList arrayOfPoints = new ArrayList();

            double angle2 = 0;
            bool addMoveTo = true;
            bool exitLoop = false;

            do
            {
                double angle1;
                if (addMoveTo)
                {
                    angle1 = angleStart;
                    if (arcDirection == ArcDirection.Clockwise)
                    {
                        // First quarter boundary past angleStart in the sweep direction.
                        // Counterclockwise, a start of 0.3 gives (ceil(0.19)−1)·π/2 = 0, and a
                        // start of 0 gives −π/2, so a start on a boundary never makes an empty
                        // first piece.
                        angle2 = (Math.Floor(angleStart / (Math.PI / 2)) + 1) * (Math.PI / 2);
                    }
                    else
                    {
                        angle2 = (Math.Ceiling(angleStart / (Math.PI / 2)) - 1) * (Math.PI / 2);
                    }
                }
                else
                {
                    angle1 = angle2;
                    if (arcDirection == ArcDirection.Clockwise)
                    {
                        angle2 += Math.PI / 2;
                    }
                    else
                    {
                        angle2 -= Math.PI / 2;
                    }
                }

                // When the next boundary passes angleEnd, the piece is clamped to angleEnd and the
                // loop ends. From 0.3 to −2.0 the pieces are 0.3→0, 0→−π/2 and −π/2→−2.0, giving
                // nine points.
                if ((arcDirection == ArcDirection.Clockwise && angleEnd < angle2)
                    || (arcDirection == ArcDirection.CounterClockwise && angleEnd > angle2))
                {
                    angle2 = angleEnd;
                    exitLoop = true;
                }

                AddArcPart(renderDevice, arrayOfPoints, corners, angle1, angle2, addMoveTo);

                addMoveTo = false;
            } while (exitLoop == false);

            // Copies the ArrayList into the typed array that DrawBeziersTo takes.
            int length = arrayOfPoints.Count;
            PointF[] points = new PointF[length];
            for (int index = 0; index < length; index++)
            {
                points[index] = (PointF)arrayOfPoints[index];
            }

            renderDevice.DrawBeziersTo(points);
        }
    }
}
