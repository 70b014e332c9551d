/*
 * Wraps a GDI font handle borrowed from a static FontHandleCachePool that all instances share, so
 * equal fonts use one native handle.
 */
using System.Runtime.ConstrainedExecution;
using System.Drawing;
using System;
using GrapeCity.Framework.Spread.InputMan.CellType.Platform;

namespace GrapeCity.Win.Views.Drawing
{
    /// <summary>
    /// 封装 HFONT 资源句柄的类.
    /// </summary>
    /// <remarks>
    /// HFONT 是 GDI资源, 属于受限资源, 必须全局使用.
    /// </remarks>
    internal sealed class SafeFontHandle : CriticalFinalizerObject, IDisposable
    {
        public static readonly IntPtr InvalidFontHandle = IntPtr.Zero;

        public readonly Font Font;

        private IntPtr _handle;

        private static FontHandleCachePool _cachePool = new FontHandleCachePool();
        /// <summary>
        /// 构造函数.
        /// </summary>
        /// <param name="font">Font对象.</param>
        internal SafeFontHandle(Font font)
        {
            if (font == null)
            {
                throw new ArgumentNullException("font");
            }

            this.Font = font;
            this._handle = _cachePool.CreateFontHandle(font);
        }

        /// <summary>
        /// 释放资源句柄.
        /// </summary>
        public void Dispose()
        {
            // Only clears this wrapper's copy of the handle. The pool reference is given back by
            // the finalizer, which Dispose does not suppress, so the native font stays alive until
            // then.
            this._handle = IntPtr.Zero;
        }

        /// <summary>
        /// 当 .NET 运行时正在清理垃圾收集器未引用的对象时调用. 
        /// </summary>
        ~SafeFontHandle()
        {
            // Decrements the pool count for an equal font; the native handle is deleted when that
            // count reaches zero.
            _cachePool.DeleteFontHandle(this.Font);
        }

        public IntPtr Handle { get { return this._handle; } }
    }
}
