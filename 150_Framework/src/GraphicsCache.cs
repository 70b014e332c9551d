/*
 * Hands out one reusable pen and one reusable brush, recoloring them on each request instead of
 * allocating new ones, and remembers each font's height after its first lookup. Every request
 * returns the same shared object, so a pen or brush a caller already holds changes color when the
 * next request arrives. Both stay owned by the cache, which releases them in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

internal class GraphicsCache : CacheBase, IDisposable
{
   private bool disposed = false;
   private Pen borderPen = null;
   private SolidBrush foreBrush = null;
  
   /// <summary>
   /// Entries are removed only by Dispose, so the cache grows with each distinct font.
   /// </summary>
   private Dictionary<Font, int> stringHeightCache = new Dictionary<Font, int>();

   public GraphicsCache() : base()
   {
   }

   ~GraphicsCache()
   {
      Dispose(false);
   }

   public Pen GetPen(Color color)
   {
      return GetPen(ref borderPen, color);
   }

   public SolidBrush GetBrush(Color color)
   {
   
      return GetBrush(ref foreBrush, color);
   }

   public int GetFontHeight(Font font)
   {
      int height = -1;
      if (stringHeightCache.TryGetValue(font, out height))
         return height;

      height = font.Height;
      stringHeightCache.Add(font, height);

      return height;
   }

   /// <summary>
   /// Creates the pen on first use through the ref field, then only recolors it; GetPen(Red)
   /// followed by GetPen(Blue) returns one pen, now blue.
   /// </summary>
   private Pen GetPen(ref Pen pen, Color color)
   {
      if (pen == null)
      {
         pen = new Pen(color);
         return pen;
      }

      pen.Color = color;
      return pen;
   }

   private SolidBrush GetBrush(ref SolidBrush brush, Color color)
   {

      if (brush == null)
      {
         brush = new SolidBrush(color);
         return brush;
      }

      brush.Color = color;
      return brush;
   }

   protected virtual void Dispose(bool disposing)
   {
      // Stops a second call from disposing the pen and brush again.
      if (disposed == true)
         return;

      // The finalizer passes false and skips the managed objects.
      if (disposing == true)
      {
         if (borderPen != null)
         {
            borderPen.Dispose();
         }

         if (foreBrush != null)
         {
            foreBrush.Dispose();
         }

         stringHeightCache.Clear();
      }

      disposed = true;
   }

   public void Dispose()
   {
      Dispose(true);
      GC.SuppressFinalize(this);
   }
}
