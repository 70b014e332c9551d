/*
 * Holds a report's data definition, its aggregate tree and its result tree, plus optional cleanup
 * actions, and reads and writes them through SnapshotSerializer. Save writes the instance as is
 * when interactive; otherwise it writes the copy that ResetAggregateTree returns, which lacks the
 * aggregate tree. That copy receives the same finalizer list, so calling ReleaseDataSource on
 * either object runs the same actions.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Rendering.DataProcessing.Persistence;
using GrapeCity.Enterprise.Data.DataEngine;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;

namespace GrapeCity.QuaveRen
{
    /// <summary>
    /// イメージ生成できるデータのスナップショット
    /// </summary>
    public sealed class ReportDataSnapshot
    {
        /// <summary>
        /// Cleanup actions for ReleaseDataSource; null means there is nothing to release.
        /// </summary>
        private readonly IList<Action> _finalizers;

        /// <summary>
        /// スナップショットフォーマットのバージョン
        /// </summary>
        public int Version
        {
            get;
            private set;
        }

        /// <summary>
        /// データ定義ツリー
        /// </summary>
        public Report ReportDataDefinition
        {
            get;
            private set;
        }

        /// <summary>
        /// 集計ツリー
        /// </summary>
        public DataTree<Aggregate>.Snapshot AggregateTree
        {
            get;
            private set;
        }

        /// <summary>
        /// データセットツリー
        /// </summary>
        public DataTree<object>.Snapshot ResultTree
        {
            get;
            private set;
        }

        /// <summary>
        /// イメージ生成できるデータのスナップショットを初期化します。
        /// </summary>
        public ReportDataSnapshot(Report reportDataDefinition, DataTree<Aggregate>.Snapshot aggregateTree, DataTree<object>.Snapshot resultTree, IList<Action> finalizers = null, int version = 1)
        {
            this._finalizers = finalizers;

            // Zero or negative versions are rejected, so the default of 1 is the lowest accepted
            // value.
            if (version <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(version));
            }

            this.ReportDataDefinition = reportDataDefinition;
            this.AggregateTree = aggregateTree;
            this.ResultTree = resultTree;

            this.Version = version;
        }

        /// <summary>
        /// データを読み込みます。
        /// </summary>
        /// <param name="input">読み込み元ストリーム</param>
        /// <returns>イメージ生成できるデータのスナップショット</returns>
        public static ReportDataSnapshot Load(System.IO.Stream input)
        {
            return SnapshotSerializer.Load<ReportDataSnapshot>(input);
        }

        /// <summary>
        /// データを保存します。
        /// </summary>
        /// <param name="output">保存先ストリーム</param>
        /// <param name="isInteractive">T:参照あり、F:参照なし</param>
        public void Save(System.IO.Stream output, bool isInteractive = false)
        {
            // A non-interactive save writes a copy without the aggregate tree and leaves this
            // instance unchanged.
            var current = isInteractive ? this : this.ResetAggregateTree();
            SnapshotSerializer.Save(output, current);
        }

        /// <summary>
        /// 一時データを破棄したものを取得します。
        /// </summary>
        public ReportDataSnapshot ResetAggregateTree()
        {
            // Already without an aggregate tree, so no copy is needed and the same instance is
            // returned.
            if (this.AggregateTree == null)
            {
                return this;
            }

            // Keeps the definition, result tree, finalizer list and version; only the aggregate
            // tree becomes null.
            return new ReportDataSnapshot(this.ReportDataDefinition, null, this.ResultTree, this._finalizers, this.Version);
        }

        /// <summary>
        /// データのリソースを解放する
        /// </summary>
        public void ReleaseDataSource()
        {
            if (this._finalizers == null)
            {
                return;
            }

            // Runs each finalizer in list order and swallows every exception, including
            // cancellation, so one failure does not stop the rest; the list is not cleared, so a
            // second call runs them all again.
            foreach (var finalizer in this._finalizers)
            {
                try
                {
                    finalizer();
                }
                catch (OperationCanceledException)
                {
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
