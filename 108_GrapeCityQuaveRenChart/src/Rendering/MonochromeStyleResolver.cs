/*
 * Maps colored styles to black-and-white ones for monochrome output. Black solid fills, white
 * lines and invisible styles pass through unchanged. When useStyles is true, each distinct
 * backdrop and each line style/color pair gets the next entry from a static hatch or dash table,
 * cycling and remembered until Reset. When it is false, fills become one shared white backdrop and
 * lines become black lines of the same weight. Text is blackened only when useStyles is false.
 */
using GrapeCity.QuaveRen.Chart.Graphics;
using System.Drawing;
using System.Collections;
using GrapeCity.QuaveRen.Chart.Drawing.Drawing2D;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	sealed class MonochromeStyleResolver : IStyleCopier
	{
		private const int INITIAL_HASHSIZE=8;  
		/// <summary>
		/// Dash styles handed out in this order, wrapping after the last one.
		/// </summary>
		private static LineStyle[] bwLineStyles;
		static MonochromeStyleResolver()
		{
			bwLineStyles = new LineStyle[]
			{
				LineStyle.Solid,
				LineStyle.Dash,
				LineStyle.DashDot,
				LineStyle.Dot,
				LineStyle.DashDotDot
			};
			whiteBackdrop=new Backdrop(Color.White);
			bwBackdrops=new ArrayList(32);
			foreach(HatchStyle hatch in new HatchStyle[]
			{
				HatchStyle.LightDownwardDiagonal,
				HatchStyle.DiagonalCross,
				HatchStyle.HorizontalBrick,
				HatchStyle.DashedHorizontal,
				HatchStyle.Percent30,
				HatchStyle.DashedVertical,
				HatchStyle.SmallCheckerBoard,
				HatchStyle.ZigZag,
				HatchStyle.DiagonalBrick,
				HatchStyle.SmallGrid,
				HatchStyle.Percent60,
				HatchStyle.BackwardDiagonal,
				HatchStyle.Cross,
				HatchStyle.LargeCheckerBoard,
				HatchStyle.Horizontal,
				HatchStyle.ForwardDiagonal,
				HatchStyle.Cross,
				HatchStyle.Percent05,
				HatchStyle.DarkHorizontal,
				HatchStyle.LightUpwardDiagonal,
				HatchStyle.Divot,
				HatchStyle.WideDownwardDiagonal,
				HatchStyle.Percent10,
				HatchStyle.WideUpwardDiagonal,
				HatchStyle.LightVertical,
				HatchStyle.SmallConfetti,
				HatchStyle.LightHorizontal,
				HatchStyle.DarkDownwardDiagonal,
				HatchStyle.Plaid,
				HatchStyle.DashedDownwardDiagonal,
				HatchStyle.Percent50,
				HatchStyle.LargeConfetti,
				HatchStyle.Wave,
				HatchStyle.Weave,
				HatchStyle.DashedUpwardDiagonal,
				HatchStyle.Percent20,
				HatchStyle.DarkUpwardDiagonal,
				HatchStyle.DottedGrid,
				HatchStyle.Percent40,
				HatchStyle.NarrowHorizontal,
				HatchStyle.DottedDiamond,
				HatchStyle.Shingle,
				HatchStyle.SolidDiamond
			})
			{
				// Every hatch backdrop is black on white; these static instances are returned to
				// callers and shared by all resolvers.
				bwBackdrops.Add(new Backdrop(hatch,Color.Black,Color.White));
			}
		}

		//=======================================================
		//
		//	Fields
		//
		//=======================================================
		System.Collections.Hashtable monochromeLines;
		/// <summary>
		/// Black lines for the useStyles=false path, keyed by weight, so all lines of one weight
		/// share one object.
		/// </summary>
		IDictionary<int, Line> blackLines;
		/// <summary>
		/// Maps a style/color string to its assigned dash style.
		/// </summary>
		Hashtable lineStyleMap;
		/// <summary>
		/// Next dash style to hand out; with five styles the sixth new key gets Solid again.
		/// </summary>
		int lineStyleIndex =0;
		private static Backdrop whiteBackdrop;
		private static ArrayList bwBackdrops;
		/// <summary>
		/// Next hatch backdrop to hand out, wrapping to 0 at the end of the list.
		/// </summary>
		int backdropIndex =0;
		System.Collections.Hashtable backdropMap;
		//=======================================================
		//
		//	Constructor
		//
		//=======================================================
		public MonochromeStyleResolver()
		{
			Reset();
		}
		//=======================================================
		//
		//	Implementation
		//
		//=======================================================
		public void Reset()
		{
			// Fresh maps and zeroed indexes make the next new line or backdrop start again from
			// the first dash style or hatch.
			this.blackLines=new Dictionary<int, Line>(INITIAL_HASHSIZE);
			this.monochromeLines=new Hashtable(INITIAL_HASHSIZE);
			this.lineStyleIndex=0;
			this.backdropIndex=0;
			this.backdropMap=new Hashtable(INITIAL_HASHSIZE);
			this.lineStyleMap = new Hashtable(INITIAL_HASHSIZE);
		}

		public Backdrop CopyBackdrop(Backdrop backdrop, bool useStyles)
		{
			Backdrop result = null;
			// Transparent, fully clear, solid black and solid transparent backdrops, as well as
			// null, are returned as given.
			if (backdrop == null || backdrop.Style == BackdropStyle.Transparent || backdrop.Alpha==0 
				|| (backdrop.Style==BackdropStyle.Solid
				&& ( backdrop.Color==Color.Black
				|| backdrop.Color==Color.Transparent) ) )
			{
				result = backdrop;	
			}
			else if(useStyles)
			{
				// Keyed by the backdrop object itself, so the same backdrop always maps to the
				// same hatch until Reset.
				if(!this.backdropMap.Contains(backdrop))
				{
					this.backdropMap.Add(backdrop,bwBackdrops[this.backdropIndex]);
					if(++this.backdropIndex>=bwBackdrops.Count)
						this.backdropIndex=0;
				}
				result = this.backdropMap[backdrop] as Backdrop;
			}
			else
				result = whiteBackdrop;
			return result;
		}
		public Line CopyLine(Line line, bool useStyles)
		{
			Line result = null;
			// Null, invisible, zero-weight, transparent and white lines need no conversion and are
			// returned as given.
			if(line==null || line.Style==LineStyle.None || line.Weight==0
				|| line.Color==Color.Transparent
				|| line.Color==Color.White)
			{
				result = line;
			}
			else if(useStyles)
			{
				// Lines that share style and color get the same dash style even when they are
				// different objects.
				object key=this.GetLineKey(line);
				LineStyle style;
				if(!this.lineStyleMap.Contains(key))
				{
					this.lineStyleMap.Add(key,bwLineStyles[this.lineStyleIndex]);
					if(++this.lineStyleIndex>=bwLineStyles.Length)
						this.lineStyleIndex=0;
				}
				style=(LineStyle)this.lineStyleMap[key];

				// Each source line object is cached with a black copy that keeps its weight and
				// uses the mapped dash style.
				if(!this.monochromeLines.Contains(line))
				{
					this.monochromeLines.Add(line,new Line(Color.Black,line.Weight,style));
				}
				result = this.monochromeLines[line] as Line;
			}
			else
			{
				if(!this.blackLines.ContainsKey(line.Weight))
				{
					this.blackLines.Add(line.Weight,new Line(Color.Black,line.Weight));
				}
				result = this.blackLines[line.Weight];
			}
			return result;
		}
		public TextStyle CopyTextStyle(TextStyle textStyle, bool useStyles)
		{
			// With useStyles true, text is returned unchanged; otherwise every call clones the
			// style and sets it to black.
			if(useStyles || textStyle==null || textStyle.Color==Color.Transparent)
				return textStyle;
			TextStyle result = textStyle.Clone() as TextStyle;
			result.Color=Color.Black;
			return result;
		}
		private object GetLineKey(Line line)
		{
			return line.Style.ToString() + "/" + line.Color.ToString();
		}
	}
}
