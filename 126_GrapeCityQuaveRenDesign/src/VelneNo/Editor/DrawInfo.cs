/*
 * Carries the attributes for one drawn piece of text through IDrawInfo: the text, whether it is
 * selected, a style number, a TextStyle, and character, line, page and gutter image positions.
 * Reset returns every field to the value its initializer gives, so a reused instance matches a
 * fresh one.
 */
using System;
using VelneNo.Syntax;


namespace VelneNo.Editor
{
	internal class DrawInfo : IDrawInfo
	{
		/// <summary>
		/// -1 marks each number as unset and the text goes back to empty; a field added later needs
		/// a matching line here too, or it keeps its previous value after Reset.
		/// </summary>
		public void Reset ()
		{
			text = String.Empty;
			selection = false;
			style = -1;
			textStyle = TextStyle.None;
			ch = -1;
			line = -1;
			page = -1;
			gutterImage = -1;
		}

		#region Properties 

		public string Text
		{
			get { return text; }
			set { text = value; }
		}

		public bool Selection
		{
			get { return selection; }
			set { selection = value; }
		}

		public short Style
		{
			get { return style; }
			set { style = value; }
		}

		public TextStyle TextStyle
		{
			get { return textStyle; }
			set { textStyle = value; }
		}

		public int Char
		{
			get { return ch; }
			set { ch = value; }
		} 

		public int Line
		{
			get { return line; }
			set { line = value; }
		}

		public int GutterImage
		{
			get { return gutterImage; }
			set { gutterImage = value; }
		}

		public int Page
		{
			get { return page; }
			set { page = value; }
		}

		#endregion

		private bool						selection = false;
		private TextStyle					textStyle = TextStyle.None;
		private string						text = String.Empty;
		private short						style = -1;
		private int							ch = -1;
		private int							line = -1;
		private int							page = -1;
		private int							gutterImage = -1;
	}
}
