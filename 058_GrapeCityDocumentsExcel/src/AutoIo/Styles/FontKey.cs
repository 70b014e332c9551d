/*
 * Acts as a value-compared font key built from bold and italic flags, a size and an ordered list
 * of font names. Equals and GetHashCode agree on these fields, so keys work in hashed collections
 * as long as they are not changed while stored there, and ToFontSpec turns a key into a
 * FontStyle2.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel.AutoIo.Styles
{
  internal class FontKey : IEquatable<FontKey>, ICopyable<FontKey>
  {
    private bool bold;
    private bool italic;
    private double size;
    private string[] fontNames;

    public bool Bold
    {
      get
      {
        return this.bold;
      }
      set
      {
        this.bold = value;
      }
    }

    public bool Italic
    {
      get
      {
        return this.italic;
      }
      set
      {
        this.italic = value;
      }
    }

    public double Size
    {
      get
      {
        return this.size;
      }
      set
      {
        this.size = value;
      }
    }

    public string[] FontNames
    {
      get
      {
        return this.fontNames;
      }
      set
      {
        this.fontNames = value;
      }
    }

    public FontKey Clone()
    {
      // MemberwiseClone makes a shallow copy, so the clone shares the same FontNames array as its
      // source.
      return (FontKey)this.MemberwiseClone();
    }

    public override bool Equals(object obj)
    {
      FontKey other = obj as FontKey;
      if (other != null)
        return this.Equals(other);
      else
        return false;
    }

    public bool Equals(FontKey other)
    {
      // Names are compared in order, so Arial then Calibri does not equal Calibri then Arial.
      if (other == null || this.Bold != other.Bold || (this.Italic != other.Italic || this.Size != other.Size))
        return false;
      else if (this.FontNames == null)
        return other.FontNames == null;
      else
        return ((IEnumerable<string>)this.FontNames).SequenceEqual<string>((IEnumerable<string>)other.FontNames);
    }

    public override int GetHashCode()
    {
      int seed = 1392743274;
      int withBold = seed * -1521134295 + this.Bold.GetHashCode();
      int withItalic = withBold * -1521134295 + this.Italic.GetHashCode();
      int hash = withItalic * -1521134295 + this.Size.GetHashCode();
      // Only the first name is hashed, so ["Arial","Tahoma"] and ["Arial"] share a hash yet differ
      // by Equals, which keeps the hash consistent with Equals.
      if (this.FontNames != null && this.FontNames.Length != 0)
        hash = hash * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.FontNames[0]);
      return hash;
    }

    internal FontStyle2 ToFontSpec()
    {
      // Name reads FontNames[0], so FontNames must be non-null and non-empty here or an exception
      // is thrown.
      return new FontStyle2()
      {
        Bold = this.Bold,
        Italic = this.Italic,
        Size = this.Size,
        Name = this.FontNames[0],
        Flags = FontParts.Size | FontParts.Name | FontParts.Bold | FontParts.Italic
      };
    }
  }
}
