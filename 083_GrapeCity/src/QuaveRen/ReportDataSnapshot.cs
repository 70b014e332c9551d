using System;
using System.Collections.Generic;
using System.IO;
using GrapeCity.Enterprise.Data.DataEngine;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using GrapeCity.Enterprise.Data.DataEngine.Def;
using Newtonsoft.Json;

namespace GrapeCity.QuaveRen
{
    /// <summary>
    /// Immutable holder of a report definition with its aggregate and result trees; Save may
    /// produce a copy rather than mutate this instance.
    /// </summary>
    public sealed class ReportDataSnapshot
    {
        private readonly IList<Action> _finalizers;

        public int Version { get; private set; }

        public Report ReportDataDefinition { get; private set; }

        public DataTree<Aggregate>.Snapshot AggregateTree { get; private set; }

        public DataTree<object>.Snapshot ResultTree { get; private set; }

        [JsonConstructor]
        public ReportDataSnapshot(
            Report reportDataDefinition,
            DataTree<Aggregate>.Snapshot aggregateTree,
            DataTree<object>.Snapshot resultTree,
            IList<Action> finalizers = null,
            int version = 1)
        {
            // Stored before the version check, but an invalid version still throws, so no instance
            // keeps these finalizers.
            _finalizers = finalizers;

            // Zero and negative versions are rejected; the default of 1 is the smallest accepted
            // value.
            if (version <= 0)
                throw new ArgumentOutOfRangeException("version");

            ReportDataDefinition = reportDataDefinition;
            AggregateTree = aggregateTree;
            ResultTree = resultTree;
            Version = version;
        }

        /// <summary>
        /// Loads the <see cref="ReportDataSnapshot"/> object from the input stream.
        /// </summary>
        /// <param name="input">The stream to read data from.</param>
        /// <param name="options">Determines how to read data from the <paramref name="input"/>.
        /// It should be the same as for save operation.</param>
        /// <returns>Loaded report data snapshot.</returns>
        public static ReportDataSnapshot Load(Stream input, PersistOptions options = PersistOptions.None) => 
            Persistence.SnapshotSerializer.Load<ReportDataSnapshot>(input, (Persistence.SnapshotSerializer.Format)(((int)options & (int)PersistOptions.Binary) == 0 ? 0 : 1));

        /// <summary>
        /// Saves SnapshotData object to the stream.
        /// </summary>
        /// <param name="output">An output stream to save data to.</param>
        /// <param name="options">Determines data format in the output. It may be binary format
        /// which improve serialization performance. Or it may interactive format that can be used
        /// to save report data required for further processing.</param>
        public void Save(Stream output, PersistOptions options = PersistOptions.None)
        {
            var data = this;
            // Without the Interactive flag the aggregate tree is dropped from the saved copy, so a
            // snapshot loaded back carries only definition and results.
            if (((int)options & (int)PersistOptions.Interactive) == 0)
                data = data.ResetAggregateTree();

            // Any options value with the Binary bit set selects format 1, otherwise format 0; Load
            // uses the same mapping, so both sides must be given matching options.
            Persistence.SnapshotSerializer.Save(output, data, (Persistence.SnapshotSerializer.Format)(((int)options & (int)PersistOptions.Binary) == 0 ? 0 : 1), false);
        }

        internal ReportDataSnapshot ResetAggregateTree()
        {
            // Returns this same instance when there is nothing to drop; otherwise a copy that
            // shares the finalizers list, so releasing either copy runs the same actions.
            return AggregateTree == null ? this : new ReportDataSnapshot(ReportDataDefinition, null, ResultTree, _finalizers, Version);
        }

        /// <summary>
        /// Releases persistent resources allocated by runtime.
        /// </summary>
        public void ReleaseDataSource()
        {
            // Snapshots built without finalizers, including loaded ones unless the deserializer
            // supplies them, have nothing to release.
            if (_finalizers == null)
                return;

            foreach (Action finalizer in _finalizers)
            {
                // Each finalizer's exceptions are swallowed so one failing release cannot stop the
                // remaining ones from running; failures are not reported.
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
