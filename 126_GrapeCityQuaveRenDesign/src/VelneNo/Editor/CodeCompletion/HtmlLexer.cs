/*
 * Turns an HTML string into plain text plus a parallel array holding one style number per
 * character. ParseHtmlText runs the importer over the string, and each formatted run it reports
 * reaches ReadFormattedText. That handler gets a style number from GetStyle and appends the run to
 * a collecting HtmlItem, whose text and array then replace the caller's.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using VelneNo.Syntax;
using VelneNo.Editor.TextSource;
using System.IO;

namespace VelneNo.Editor.CodeCompletion {
  internal class HtmlLexer : VelneNo.Syntax.Lexer.Lexer {
    private IFmtImport importer;

    /// <summary>
    /// Reuses the first scheme style that matches all three values, or adds a new one. Either way
    /// it returns the style's index plus one, so a style at index 0 yields 1.
    /// </summary>
    protected int GetStyle(Color foreColor, Color backColor, System.Drawing.FontStyle fontStyle) {
      foreach(VelneNo.Syntax.Lexer.ILexStyle lstyle in Scheme.Styles)
        if(lstyle.ForeColor == foreColor && lstyle.BackColor == backColor && lstyle.FontStyle == fontStyle) return lstyle.Index + 1;
      VelneNo.Syntax.Lexer.ILexStyle style = Scheme.Styles.AddLexStyle();
      style.ForeColor = foreColor;
      style.BackColor = backColor;
      style.FontStyle = fontStyle;
      return style.Index + 1;
    }

    protected void ReadFormattedText(object sender, ReadFormattedTextEventArgs e) {
      // Only runs whose user data is an HtmlItem are collected; other runs are dropped.
      if(e.UserData is HtmlItem) ((HtmlItem) e.UserData).Add(e.Text, (short) GetStyle(e.ForeColor, e.BackColor,e.FontStyle));
    }

    public HtmlLexer() {
      importer = new HtmlImporter();
      importer.ReadFormattedText += ReadFormattedText;
    }

    public int ParseHtmlText(int state, System.Drawing.FontStyle style, ref string s, ref short[] colorData) {
      StringReader sr = new StringReader(s);
      HtmlItem item = new HtmlItem(string.Empty);
      importer.DefaultStyle = style;
      importer.BeginRead(sr, item);
      try {
        importer.Read();
      }
      finally {
      // EndRead runs even when Read throws.
      importer.EndRead();
      }      
      s = item.String;
      colorData = item.TextData;
      return state;
    }    

    private class HtmlItem : StringItem {
      public HtmlItem(string s) : base(s) {                
      }

      /// <summary>
      /// Grows the array by the run's length and fills the new slots with the style. For example, 3
      /// existing entries plus "ab" give 5 entries, with slots 3 and 4 set to the style.
      /// </summary>
      public void Add(string text, short style) {        
        int length = TextData.Length;
        short[] newTextData = new short[length + text.Length];
        if(length > 0) TextData.CopyTo(newTextData, 0);
        String += text;
        for(int i=0; i<text.Length; i++) newTextData[length + i] = style;
        TextData = newTextData;        
      }
    }
  }
}
