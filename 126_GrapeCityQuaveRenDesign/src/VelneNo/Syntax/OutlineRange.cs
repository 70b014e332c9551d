/*
 * Holds a text span with an outline nesting level, a visibility flag and a caption, for use in
 * outline regions. The Visible and Level setters call their overridable change hooks only when the
 * stored value actually differs. Clone copies every field into a new range.
 */
using System;
using System.Drawing;
using VelneNo.Common;

namespace VelneNo.Syntax
{
	internal interface IOutlineRange : IRange
	{
		bool Visible{get;set;}
		int Level{get;set;}
	}

	/// <summary>
	/// OutlineRange is used for OutlineRegions collections for Outline mode.
	/// </summary>
	internal class OutlineRange : Common.Range, IOutlineRange
	{
		private string text = string.Empty;
		private bool visible;
		private int level;

		protected virtual void OnVisibleChanged()
		{
		}

		protected virtual void OnLevelChanged()
		{
		}

		public OutlineRange()
		{
		}

		/// <summary>
		/// Ranges made with this constructor always start visible.
		/// </summary>
		public OutlineRange(Point start, Point end, int level, string text) : base(start, end)
		{
			this.text = text;
			this.level = level;
			this.visible = true;
		}
		
		public OutlineRange(Point start, Point end, int level, string text, bool visible) : base(start, end)
		{
			this.text = text;
			this.level = level;
			this.visible = visible;
		}

		public virtual string Text{get{return text;}}
		
		/// <summary>
		/// Returns the same caption as Text; being virtual, a subclass can show different text
		/// here.
		/// </summary>
		public virtual string DisplayText
		{
			get{return this.text;}
		}

		public virtual bool Visible
		{
			get{return visible;}
			
			set
			{
				if (visible != value)
				{
					visible = value;
					OnVisibleChanged();
				}
			}
		}

		public virtual int Level
		{
			get{return level;}

			set
			{
				if (level != value)
				{
					level = value;
					OnLevelChanged();
				}
			}
		}
		
		/// <summary>
		/// Creates copy of the current range
		/// </summary>
		public override object Clone()
		{
			OutlineRange range = new OutlineRange(this.StartPoint, this.EndPoint,
				this.level, this.text);

			// Visibility is assigned after construction, so cloning a hidden range makes the copy
			// flip from true to false and run its OnVisibleChanged hook once.
			range.Visible = this.visible;

			return range;
		}
	}
}
