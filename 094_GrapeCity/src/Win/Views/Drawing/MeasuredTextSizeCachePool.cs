/*
 * Caches measured text sizes keyed by text and font together, counting references so an entry is
 * dropped after its last matching delete. A miss measures the text through TextRenderHelper with a
 * font handle and a tab width from the other pools. This happens while this pool's lock is held,
 * so on this path those pools' locks are taken after this one.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace GrapeCity.Win.Views.Drawing
{
    internal class MeasuredTextSizeCachePool
    {
        private Dictionary<MeasuredTextSizeCacheKey, MeasuredTextSizeCacheItem> _measuredTextSizeCachePool = new Dictionary<MeasuredTextSizeCacheKey, MeasuredTextSizeCacheItem>();
        public Size CreateMeasuredTextSize(string text, Font font)
        {
            lock (this)
            {
                MeasuredTextSizeCacheKey key = new MeasuredTextSizeCacheKey(text, font);
                MeasuredTextSizeCacheItem cacheItem;
                if (this._measuredTextSizeCachePool.TryGetValue(key, out cacheItem))
                {
                    cacheItem.RefCount++;
                    return cacheItem.Size;
                }
                cacheItem = new MeasuredTextSizeCacheItem();
                // The SafeFontHandle and TabSizeInPixelCache made here are not disposed in this
                // method; the references they take in their own pools are given back when their
                // finalizers run.
                cacheItem.Size = TextRenderHelper.MeasureText(new SafeFontHandle(font), text, new TabSizeInPixelCache(font).TabSizeInPixel);
                cacheItem.RefCount++;
                this._measuredTextSizeCachePool.Add(key, cacheItem);
                return cacheItem.Size;
            }
        }

        public void DeleteMeasuredTextSize(string text, Font font)
        {
            lock (this)
            {
                MeasuredTextSizeCacheKey key = new MeasuredTextSizeCacheKey(text, font);
                MeasuredTextSizeCacheItem cacheItem;
                if (this._measuredTextSizeCachePool.TryGetValue(key, out cacheItem))
                {
                    cacheItem.RefCount--;
                    if (cacheItem.RefCount <= 0)
                    {
                        this._measuredTextSizeCachePool.Remove(key);
                    }

                }
            }
        }

        private class MeasuredTextSizeCacheKey
        {
            public readonly string Text;
            public readonly Font Font;

            public MeasuredTextSizeCacheKey(string text, Font font)
            {
                if (text == null)
                {
                    throw new ArgumentNullException("text");
                }

                if (font == null)
                {
                    throw new ArgumentNullException("font");
                }

                this.Text = text;
                this.Font = font;
            }

            /// <summary>
            /// Only the text feeds the hash, so the same text in different fonts lands in one
            /// bucket and Equals tells the entries apart by font.
            /// </summary>
            public override int GetHashCode()
            {
                return this.Text.GetHashCode();
            }

            public override bool Equals(object obj)
            {
                MeasuredTextSizeCacheKey cacheKey = obj as MeasuredTextSizeCacheKey;
                // Texts match by string value, while fonts are compared with the == operator,
                // unlike the other pools, which key on Font through the dictionary's default
                // equality.
                if ((cacheKey != null) && (cacheKey.Text == this.Text) && (cacheKey.Font == this.Font))
                {
                    return true;
                }
                return false;
            }
        }

        private class MeasuredTextSizeCacheItem
        {
            public Size Size;
            public int RefCount;
        }
    }
}
