/*
 * Caches items by key through weak references, so an entry never keeps its item from being
 * collected and a lookup returns null once the item is gone. Every dictionary access is serialized
 * by locking the dictionary itself. When cleanup is enabled, a Cleaner object is created and
 * dropped. Each time the garbage collector finalizes it, it purges dead entries and re-registers
 * itself, so the purge repeats after later collections until the pool's own finalizer turns
 * cleanup off.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ConstrainedExecution;

namespace GrapeCity.Win.JPAddress.Internal
{
	/// <summary>
	/// <see cref="WeakReference"/>のプール
	/// </summary>
	/// <typeparam name="TKey">Keyの型</typeparam>
	/// <typeparam name="TItem">Itemの型</typeparam>
	internal class WeakReferenceCachePool<TKey, TItem>
		where TItem : class
	{
		private const int CleanupCycle = 500;

		// キー/WeakReference
		private Dictionary<TKey, WeakReference> dic = new Dictionary<TKey, WeakReference>();
		// クリーンアップを行うかどうか
		private bool doCleanup;

		/// <summary>
		/// クリーンアップを行います。
		/// </summary>
		public WeakReferenceCachePool()
			: this(true)
		{
		}

		/// <summary>
		/// クリーンアップを行うかどうかを指定して初期化します。
		/// </summary>
		public WeakReferenceCachePool(bool doCleanup)
		{
			this.doCleanup = doCleanup;

			if (this.doCleanup)
			{
				// No reference to the Cleaner is kept, so it lives on only through finalization.
				new Cleaner(this);
			}
			else
			{
				// Without a Cleaner the pool's finalizer has nothing to stop, so it is skipped.
				GC.SuppressFinalize(this);
			}
		}

		/// <summary>
		/// Clearing the flag stops the Cleaner from purging and re-registering once the pool itself
		/// is being finalized.
		/// </summary>
		~WeakReferenceCachePool() => this.doCleanup = false;

		public bool IsCleanupEnabled
		{
			get { return doCleanup; }
		}

		/// <summary>
		/// 指定したキーに対応するアイテムを返します。
		/// </summary>
		[System.Runtime.CompilerServices.IndexerName("Entry")]
		public TItem? this[TKey key]
		{
			get
			{
				lock (this.dic)
				{
					WeakReference? wr;
					if (this.dic.TryGetValue(key, out wr))
					{
						if (wr!.IsAlive)
						{
							return (TItem)wr.Target!;
						}
					}
				}

				return null;
			}
			set { this.Add(key, value); }
		}

		/// <summary>
		/// 新規エントリを追加します。
		/// </summary>
		public void Add(TKey key, TItem item)
		{
			lock (this.dic)
			{
				this.dic[key] = new WeakReference(item);
			}
		}

		/// <summary>
		/// 指定したキーに対応するエントリを削除します。
		/// </summary>
		public void Remove(TKey key)
		{
			lock (this.dic)
			{
				this.dic.Remove(key);
			}
		}

		/// <summary>
		/// 登録されているエントリを全て削除します。
		/// </summary>
		public void Clear()
		{
			lock (this.dic)
			{
				this.dic.Clear();
			}
		}
        /// <summary>
        /// 参照されなくなったアイテムを削除します。
        /// </summary>
        public void RemoveDeadEntries()
        {
            lock (this.dic)
            {
                // 参照されなくなったアイテムを削除
                var newDic = new Dictionary<TKey, WeakReference>();
                foreach (var pair in this.dic)
                {
                    if (pair.Value.IsAlive)
                    {
                        newDic[pair.Key] = pair.Value;
                    }
                }
                this.dic.Clear();
                foreach (var pair in newDic)
                {
                    this.dic[pair.Key] = pair.Value;
                }
            }
        }

        /// <summary>
        /// クリーンアップをするためのもの
        /// </summary>
        private class Cleaner : CriticalFinalizerObject
        {
			private WeakReferenceCachePool<TKey, TItem> objCached;

            public Cleaner(WeakReferenceCachePool<TKey, TItem> obj)
            {
				objCached = obj;
            }

			~Cleaner()
            {
				// Cleanup & ReRegister for Cleanup
				if (this.objCached.doCleanup)
				{
					this.objCached.RemoveDeadEntries();
					GC.ReRegisterForFinalize(this);
				}
            }
        }
    }
}
