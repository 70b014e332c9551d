/*
 * Abstract base that holds a native handle; the finalizer and the public Dispose both route
 * cleanup through Dispose(bool), where false means the runtime's finalizer made the call.
 */
using System;

internal abstract partial class FontBase : MarshalByRefObject, IDisposable, ICloneable
{
    /*
     * ICloneable インターフェイスの Clone メソッドの宣言。
     */
    public abstract object Clone();

    /// <summary>
    /// Starts as IntPtr.Zero, which Handle returns as is.
    /// </summary>
    private IntPtr _handle = IntPtr.Zero;

    public FontBase()
    {
    }

    public virtual IntPtr Handle
    {
        get
        {
            return this._handle;
        }
    }

    /*
     * このオブジェクトをファイナライズする。ファイナライザ関数はランタイムによって呼び出される。
     */
    ~FontBase()
    {
        Dispose(false);
    }

    /*
     * インスタンスを破棄して、メモリを解放する。
     */
    public void Dispose()
    {
        // Suppressing finalization means the finalizer will not later run Dispose(false) a second
        // time on an already disposed object.
        System.GC.SuppressFinalize(this);
        Dispose(true);
    }
}
