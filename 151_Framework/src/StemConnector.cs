/*
 * Adds a triangular stem running from inside a shape's bounds out to EndSpot. AddStem works out
 * two base points inside the shape and builds the triangle they form with EndSpot. It merges that
 * triangle into a copy of the given path or region. The path version then outlines the result so
 * the shape and stem form one figure.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

class StemConnector : ConnectorBase
{
    #region Constructors
    public StemConnector()
    {
        // Defaults: the base starts 16 in from the side edge, and the stem is 12 wide where it
        // crosses the shape's edge.
        this.ConnectedIndent = 16;
        this.ConnectedExtent = 12;
    }
    #endregion

    #region Public Methods
    public override GraphicsPath AddStem(GraphicsPath graphicsPath)
    {
        GraphicsPath us = (GraphicsPath)graphicsPath.Clone();
        Point hotSpot, endSpot;
        CalcConnectPoint(out hotSpot, out endSpot);
        using (GraphicsPath gp = this.CreateTrianglePath(hotSpot, endSpot))
        {
            // Passing true joins the triangle to the last figure of the copy; the caller's path is
            // left untouched.
            us.AddPath(gp, true);
        }
        us.CloseAllFigures();
        GraphicsPathNative.OutlineGraphicsPath(us);
        return us;
    }
    public override Region AddStem(Region region)
    {
        // The caller's region is cloned, so the union changes only the copy.
        Region us = region.Clone();
        Point hotSpot, endSpot;
        CalcConnectPoint(out hotSpot, out endSpot);
        using (GraphicsPath gp = this.CreateTrianglePath(hotSpot, endSpot))
        {
            us.Union(gp);
        }
        return us;
    }
    #endregion

    #region Private Methods
    protected virtual void CalcConnectPoint(out Point start, out Point end)
    {

        // Example: MainShapeBounds (0,0,100,40) and EndSpot (20,-20) take the top-left branch,
        // giving start (16,20), an end offset of 12*40/20=24 and end (40,20). The base sits at
        // mid-height and is scaled so the triangle is exactly ConnectedExtent wide at the top
        // edge.
        Rectangle rectangle = this.MainShapeBounds;
        Point hotSpot = this.EndSpot;
        int middleHeight = rectangle.Height / 2;
        // Points with Y at most Top take this branch and points below Bottom the next; any Y in
        // between, Bottom itself included, throws ArgumentException.
        if (hotSpot.Y <= rectangle.Top)
        {
            if (hotSpot.X <= (rectangle.Left + (rectangle.Width / 2)))
            {
                start = rectangle.Location;
                start.Offset(this.ConnectedIndent, middleHeight);
                end = start;
                end.Offset(((this.ConnectedExtent * (start.Y - hotSpot.Y)) / (rectangle.Top - hotSpot.Y)), 0);
            }
            else
            {
                start = new Point(rectangle.Right, rectangle.Top);
                start.Offset(-this.ConnectedIndent,middleHeight);
                end = start;
                end.Offset(-((this.ConnectedExtent * (start.Y - hotSpot.Y)) / (rectangle.Top - hotSpot.Y)), 0);
            }
            return;
        }
        else if (hotSpot.Y > rectangle.Bottom)
        {
            // Here left is chosen only when EndSpot is strictly left of centre, whereas the top
            // branch also takes a point exactly at centre.
            if (hotSpot.X < (rectangle.Left + (rectangle.Width / 2)))
            {
                start = new Point(rectangle.Left, rectangle.Bottom);
                start.Offset(this.ConnectedIndent, -middleHeight);
                end = start;
                end.Offset(((this.ConnectedExtent * (hotSpot.Y - start.Y)) / (hotSpot.Y - rectangle.Bottom)), 0);
            }
            else
            {
                start = new Point(rectangle.Right, rectangle.Bottom);
                start.Offset(-this.ConnectedIndent, -middleHeight);
                end = start;
                end.Offset(-((this.ConnectedExtent * (hotSpot.Y - start.Y)) / (hotSpot.Y - rectangle.Bottom)), 0);
            }
            return;
        }
        else
            throw new ArgumentException("hotSpot can not be in this area", "hotSpot");
    }
    private GraphicsPath CreateTrianglePath(Point start, Point end)
    {
        GraphicsPath path = new GraphicsPath();
        path.AddLines(new Point[] { end, start, this.EndSpot });
        path.CloseAllFigures();
        return path;
    }
    #endregion
}
