/*
 * Converts chart path commands (move, line, cubic and quadratic curve, two arc forms, close) into
 * an SVG path-data string, and tracks the pen's current point across a command list. The end point
 * of the last command gives the current point; when that command has no end point, the most recent
 * move-to is used instead. Canvas-style arcs (centre, radii, start and sweep angles) and SVG-style
 * arcs (end point, flags) are converted into each other. Converting an SVG arc into canvas form
 * needs the current point supplied by the caller, because the SVG form stores only where the arc
 * ends.
 */
namespace GrapeCity.DataVisualization.Chart
{
  using GrapeCity.DataVisualization.TypeScript;

  public class _PathCommandUtility
  {
    /// <summary>
    /// Returns the X where the command leaves the pen, or defaultValue for null or for types
    /// without an end point, such as close-path. For a canvas arc the end is on the ellipse at
    /// startAngle + sweepAngle, e.g. cx 0, rx 10, start 0, sweep π gives -10.
    /// </summary>
    public static double? _getCommandEndPointXCoordinate(IPathCommand pathCommand, double? defaultValue = default)
    {
      if (false == (null != pathCommand))
      {
        return defaultValue;
      }
      
      if (pathCommand is IMoveToPathCommand)
      {
        return ((pathCommand as IMoveToPathCommand).x);
      }
      
      if (pathCommand is ILineToPathCommand)
      {
        return ((pathCommand as ILineToPathCommand).x);
      }
      
      if (pathCommand is ICurveToPathCommand)
      {
        return ((pathCommand as ICurveToPathCommand).x);
      }
      
      if (pathCommand is IQuadraticCurveToPathCommand)
      {
        return ((pathCommand as IQuadraticCurveToPathCommand).x);
      }
      
      if (pathCommand is ISvgArcPathCommand)
      {
        return ((pathCommand as ISvgArcPathCommand).x);
      }
      
      if (pathCommand is ICanvasArcPathCommand)
      {
        var command = pathCommand as ICanvasArcPathCommand;
        
        return (command.cx + command.rx * Math.cos(command.startAngle + command.sweepAngle));
      }
      
      return defaultValue;
    }
    
    /// <summary>
    /// Mirrors the X version using the y fields, and sin for canvas arcs, e.g. cy 0, ry 10, start
    /// 0, sweep π/2 gives 10.
    /// </summary>
    public static double? _getCommandEndPointYCoordinate(IPathCommand pathCommand, double? defaultValue = default)
    {
      if (false == (null != pathCommand))
      {
        return defaultValue;
      }
      
      if (pathCommand is IMoveToPathCommand)
      {
        return ((pathCommand as IMoveToPathCommand).y);
      }
      
      if (pathCommand is ILineToPathCommand)
      {
        return ((pathCommand as ILineToPathCommand).y);
      }
      
      if (pathCommand is ICurveToPathCommand)
      {
        return ((pathCommand as ICurveToPathCommand).y);
      }
      
      if (pathCommand is IQuadraticCurveToPathCommand)
      {
        return ((pathCommand as IQuadraticCurveToPathCommand).y);
      }
      
      if (pathCommand is ISvgArcPathCommand)
      {
        return ((pathCommand as ISvgArcPathCommand).y);
      }
      
      if (pathCommand is ICanvasArcPathCommand)
      {
        var command = pathCommand as ICanvasArcPathCommand;
        
        return (command.cy + command.ry * Math.sin(command.startAngle + command.sweepAngle));
      }
      
      return defaultValue;
    }
    
    /// <summary>
    /// Scans backwards so the latest move-to wins, since it opens the sub-path the pen is in. With
    /// no move-to, or an empty list, it returns the origin.
    /// </summary>
    public static IPoint _getSubPathStartPoint(System.Collections.Generic.List<IPathCommand> pathCommands)
    {
      // loop from last to start
      for (var i = pathCommands.Count - 1; i >= 0; i -= 1)
      {
        if (pathCommands[i] is IMoveToPathCommand)
        {
          var command = pathCommands[i] as IMoveToPathCommand;
          
          return new _Point(command.x, command.y);
        }
      }
      
      return new _Point(0, 0);
    }
    
    /// <summary>
    /// Example: for [M 5,5; L 10,10; Z], the close command yields null, so the fallback returns 5,
    /// the sub-path start that Z returns the pen to. A list with no commands gives the origin's 0.
    /// </summary>
    public static double _getPathCommandsCurrentX(System.Collections.Generic.List<IPathCommand> pathCommands)
    {
      double? result = default;
      
      if ((null != pathCommands) && pathCommands.Count > 0)
      {
        result = _getCommandEndPointXCoordinate(pathCommands[pathCommands.Count - 1]);
      }
      
      if (null == result)
      {
        result = _getSubPathStartPoint(pathCommands).x;
      }
      
      return result.Value;
    }
    
    public static double _getPathCommandsCurrentY(System.Collections.Generic.List<IPathCommand> pathCommands)
    {
      double? result = default;
      
      if ((null != pathCommands) && pathCommands.Count > 0)
      {
        result = _getCommandEndPointYCoordinate(pathCommands[pathCommands.Count - 1]);
      }
      
      if (null == result)
      {
        result = _getSubPathStartPoint(pathCommands).y;
      }
      
      return result.Value;
    }
    
    /// <summary>
    /// SVG paths already carry their expression and are returned as stored. Any other path is
    /// serialised from its commands, and autoFix selects fixed-digit formatting instead of the
    /// default number text.
    /// </summary>
    public static string _getPathExpression(IPath path, bool autoFix = default)
    {
      if (path is ISvgPath)
      {
        return ((path as ISvgPath)._expression);
      }
      
      var result = _getPathExpressionForCommands(path.commands, autoFix);
      
      return result;
    }
    
    /// <summary>
    /// Each segment is its command letter followed by comma-separated numbers. Move-to and
    /// quadratic segments add a trailing comma and the rest do not, so the next letter is what
    /// separates segments. Command types not listed here are skipped, and an empty list yields an
    /// empty string.
    /// </summary>
    private static string _getPathExpressionForCommands(System.Collections.Generic.List<IPathCommand> pathCommands, bool autoFix)
    {
      var digits = 27;
      
      var result = "";
      
      for (var i = 0; i < pathCommands.Count; i += 1)
      {
        var command = pathCommands[i];
        
        if (command is IMoveToPathCommand)
        {
          var realCommand = command as IMoveToPathCommand;
          
          var expX = autoFix ? realCommand.x.toFixed(digits) : realCommand.x.toString();
          var expY = autoFix ? realCommand.y.toFixed(digits) : realCommand.y.toString();
          
          result = result + "M" + expX + "," + expY + ",";
        }
        else if (command is ILineToPathCommand)
        {
          var realCommand = command as ILineToPathCommand;
  
          var expX = autoFix ? realCommand.x.toFixed(digits) : realCommand.x.toString();
          var expY = autoFix ? realCommand.y.toFixed(digits) : realCommand.y.toString();
  
          result = result + "L" + expX + "," + expY + "";
        }
        else if (command is ICurveToPathCommand)
        {
          var realCommand = command as ICurveToPathCommand;
          
          var expCpX1 = autoFix ? realCommand.cpx1.toFixed(digits) : realCommand.cpx1.toString();
          var expCpY1 = autoFix ? realCommand.cpy1.toFixed(digits) : realCommand.cpy1.toString();
          var expCpX2 = autoFix ? realCommand.cpx2.toFixed(digits) : realCommand.cpx2.toString();
          var expCpY2 = autoFix ? realCommand.cpy2.toFixed(digits) : realCommand.cpy2.toString();
          
          var expX = autoFix ? realCommand.x.toFixed(digits) : realCommand.x.toString();
          var expY = autoFix ? realCommand.y.toFixed(digits) : realCommand.y.toString();
          
          result = result + "C" + expCpX1 + "," + expCpY1 + "," + expCpX2 + "," + expCpY2 + "," + expX + "," + expY;
        }
        else if (command is IQuadraticCurveToPathCommand)
        {
          var realCommand = command as IQuadraticCurveToPathCommand;
  
          var expCpX = autoFix ? realCommand.cpx.toFixed(digits) : realCommand.cpx.toString();
          var expCpY = autoFix ? realCommand.cpy.toFixed(digits) : realCommand.cpy.toString();
  
          var expX = autoFix ? realCommand.x.toFixed(digits) : realCommand.x.toString();
          var expY = autoFix ? realCommand.y.toFixed(digits) : realCommand.y.toString();
  
          result = result + "Q" + expCpX + "," + expCpY + "," + expX + "," + expY + ",";
        }
        else if (command is ISvgArcPathCommand)
        {
          var realCommand = command as ISvgArcPathCommand;
  
          var expRx = autoFix ? realCommand.rx.toFixed(digits) : realCommand.rx.toString();
          var expRy = autoFix ? realCommand.ry.toFixed(digits) : realCommand.ry.toString();
          var expRotation = autoFix ? realCommand.rotation.toFixed(digits) : realCommand.rotation.toString();
  
          var expX = autoFix ? realCommand.x.toFixed(digits) : realCommand.x.toString();
          var expY = autoFix ? realCommand.y.toFixed(digits) : realCommand.y.toString();
  
          // Flags are written as their integer text, in the order radii, rotation, large-arc,
          // sweep, end point.
          result = result + "A" + expRx + "," + expRy + "," + expRotation + "," + realCommand.largeArcFlag.ToString() + "," + realCommand.sweepFlag.ToString() + "," + expX + "," + expY + "";
        }
        else if (command is ICanvasArcPathCommand)
        {
          var realCommand = command as ICanvasArcPathCommand;
  
          // A canvas arc has no SVG letter of its own, so it is first converted to the SVG arc
          // form and written exactly like an SVG arc.
          var arcCommand = _toSvgArcPathCommand(realCommand);
          
          var expRx = autoFix ? arcCommand.rx.toFixed(digits) : arcCommand.rx.toString();
          var expRy = autoFix ? arcCommand.ry.toFixed(digits) : arcCommand.ry.toString();
          var expRotation = autoFix ? arcCommand.rotation.toFixed(digits) : arcCommand.rotation.toString();
          
          var expX = autoFix ? arcCommand.x.toFixed(digits) : arcCommand.x.toString();
          var expY = autoFix ? arcCommand.y.toFixed(digits) : arcCommand.y.toString();
          
          result = result + "A" + expRx + "," + expRy + "," + expRotation + "," + arcCommand.largeArcFlag.ToString() + "," + arcCommand.sweepFlag.ToString() + "," + expX + "," + expY + "";
        }
        else if (command is IClosePathCommand)
        {
          result = result + "Z";
        }
      }
      
      return result;
    }
    
    /// <summary>
    /// Finds the ellipse centre and angles from the two end points. Example: from (10,0) to (0,10),
    /// rx = ry = 10, φ 0, large-arc 0, sweep 1 gives X1P 5, Y1P -5, λ 0.5, B 1, centre (0,0),
    /// startAngle 0, sweepAngle π/2, anticlockwise 0. A command that is already in canvas form is
    /// returned unchanged.
    /// </summary>
    public static ICanvasArcPathCommand _toCanvasArcPathCommand(IArcPathCommand command, double currentX1, double currentY1)
    {
      if (command is ICanvasArcPathCommand)
      {
        return command as ICanvasArcPathCommand;
      }
      var arcCommand = command as ISvgArcPathCommand;
      
      var X1 = currentX1;
      var Y1 = currentY1;
      var rx = arcCommand.rx;
      var ry = arcCommand.ry;
      var φ = arcCommand.rotation;
      var largeArcFlag = arcCommand.largeArcFlag;
      var sweepFlag = arcCommand.sweepFlag;
      var X2 = arcCommand.x;
      var Y2 = arcCommand.y;
      
      var sinφ = Math.sin(φ);
      var cosφ = Math.cos(φ);
      
      // Takes half the chord from end to start and rotates it by -φ into the ellipse's own axes,
      // giving the start point relative to the chord midpoint.
      var X1P = (cosφ * (X1 - X2) / 2.0 + sinφ * (Y1 - Y2) / 2.0);
      var Y1P = (-sinφ * (X1 - X2) / 2.0 + cosφ * (Y1 - Y2) / 2.0);
      
      // λ above 1 means the given radii are too small to span the two end points, so both radii
      // are scaled by √λ, the smallest factor that lets the ellipse reach.
      var lamda = (Math.pow(X1P, 2) / Math.pow(rx, 2) + Math.pow(Y1P, 2) / Math.pow(ry, 2));
      
      if (lamda > 1)
      {
        rx *= Math.sqrt(lamda);
        ry *= Math.sqrt(lamda);
      }
      
      // Picks the centre side: equal large-arc and sweep flags put the centre on the negative side
      // of the chord. The root is NaN when rounding after scaling makes the radicand negative, or
      // 0/0 when the end points coincide. Zero then places the centre at the chord midpoint.
      var B = (largeArcFlag == sweepFlag ? -1 : 1) * Math.sqrt((Math.pow(rx, 2) * Math.pow(ry, 2) - Math.pow(rx, 2) * Math.pow(Y1P, 2) - Math.pow(ry, 2) * Math.pow(X1P, 2)) / (Math.pow(rx, 2) * Math.pow(Y1P, 2) + Math.pow(ry, 2) * Math.pow(X1P, 2)));
      
      if (Functions.isNaN(B))
      {
        B = 0;
      }
      
      var CXP = B * rx * Y1P / ry;
      
      var CYP = B * -ry * X1P / rx;
      
      // Rotates the centre offset back by φ and adds the chord midpoint to get the centre in path
      // coordinates.
      var CX = (X1 + X2) / 2.0 + cosφ * CXP - sinφ * CYP;
      var CY = (Y1 + Y2) / 2.0 + sinφ * CXP + cosφ * CYP;
      
      // The start angle is measured from the positive x-axis to the start point's unit-circle
      // vector, after scaling by the radii.
      var startAngle = _getAngle(new System.Collections.Generic.List<double>{1, 0}, new System.Collections.Generic.List<double>{(X1P - CXP) / rx, (Y1P - CYP) / ry});
      
      var angle = _getAngle(new System.Collections.Generic.List<double>{(X1P - CXP) / rx, (Y1P - CYP) / ry}, new System.Collections.Generic.List<double>{(-X1P - CXP) / rx, (-Y1P - CYP) / ry});
      
      // Cosines at or below -1e-14 are forced to π. Cosines of 1 or more are forced to 0, because
      // acos of a value rounded above 1 would be NaN.
      if (_getAngleCosValue(new System.Collections.Generic.List<double>{(X1P - CXP) / rx, (Y1P - CYP) / ry}, new System.Collections.Generic.List<double>{(-X1P - CXP) / rx, (-Y1P - CYP) / ry}) <= -1E-14)
      {
        angle = Math.PI;
      }      
      
      if (_getAngleCosValue(new System.Collections.Generic.List<double>{(X1P - CXP) / rx, (Y1P - CYP) / ry}, new System.Collections.Generic.List<double>{(-X1P - CXP) / rx, (-Y1P - CYP) / ry}) >= 1)
      {
        angle = 0;
      }
      
      // The sweep is taken directly from the signed angle, which lies within [-π, π]. A sweep flag
      // of 1 maps to a clockwise flag of 0, and 0 maps to 1.
      var sweepAngle = angle;
      var anticlockwise = 1 - sweepFlag;
      
      var canvasCommand = new _CanvasArcPathCommand(rx, ry, φ, CX, CY, startAngle, sweepAngle, anticlockwise);
      
      return canvasCommand;
    }
    
    /// <summary>
    /// Example: centre (0,0), radius 10, start 0, sweep π/2 gives end point (≈0, 10), sweep flag 1
    /// and large-arc flag 0. A command that is already in SVG form is returned unchanged.
    /// </summary>
    public static ISvgArcPathCommand _toSvgArcPathCommand(IArcPathCommand command)
    {
      if (command is ISvgArcPathCommand)
      {
        return command as ISvgArcPathCommand;
      }
      var canvasCommand = command as ICanvasArcPathCommand;
      
      var cx = canvasCommand.cx;
      var cy = canvasCommand.cy;
      var rx = canvasCommand.rx;
      var ry = canvasCommand.ry;
      var rotation = canvasCommand.rotation;
      var startAngle = canvasCommand.startAngle;
      var sweepAngle = canvasCommand.sweepAngle;
      
      // A negative sweep sets the sweep flag to 0. Sweeps larger than π in magnitude set the
      // large-arc flag, so a sweep of exactly π counts as small.
      var sweepFlag = (sweepAngle < 0 ? 0 : 1);
      var largeArcFlag = (Math.abs(sweepAngle) > Math.PI) ? 1 : 0;
      
      var x = cx + rx * Math.cos(startAngle + sweepAngle);
      var y = cy + ry * Math.sin(startAngle + sweepAngle);
      
      var svgCommand = new _SvgArcPathCommand(rx, ry, rotation, largeArcFlag, sweepFlag, x, y);
      
      return svgCommand;
    }
    
    /// <summary>
    /// Returns the signed angle from u to v within [-π, π]. The sign is negative when the 2D cross
    /// product u0·v1 − u1·v0 is below zero.
    /// </summary>
    private static double _getAngle(System.Collections.Generic.List<double> u, System.Collections.Generic.List<double> v)
    {
      return ((u[0] * v[1] < u[1] * v[0]) ? -1 : 1) * Math.acos(_getAngleCosValue(u, v));
    }
    
    /// <summary>
    /// Cosine of the angle between u and v, from the dot product over the product of lengths. A
    /// zero-length vector makes this 0/0, which is NaN.
    /// </summary>
    private static double _getAngleCosValue(System.Collections.Generic.List<double> u, System.Collections.Generic.List<double> v)
    {
      return (u[0] * v[0] + u[1] * v[1]) / (_getVectorLength(u) * _getVectorLength(v));
    }
    
    private static double _getVectorLength(System.Collections.Generic.List<double> u)
    {
      return Math.sqrt(Math.pow(u[0], 2) + Math.pow(u[1], 2));
    }
  }
}
