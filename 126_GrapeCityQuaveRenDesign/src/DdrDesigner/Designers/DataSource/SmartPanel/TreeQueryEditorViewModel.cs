/*
 * Builds a browsable tree of schema items for a query editor. The source is either a Schema, whose
 * field names are split into path segments and whose arrays show as "[*]" nodes, or a DataSchema,
 * whose root tables list string columns and nested tables reached through foreign keys. Each async
 * load runs the schema factory on a worker thread, rebuilds Fields and moves State from Loading to
 * Ready, or to Error on any exception. Selection has two modes: single mode keeps one
 * SelectedPath, while multiple mode keeps checked paths in SelectedPaths. Switching modes clears
 * both.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Extensibility.Data.SchemaModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData;
using GrapeCity.QuaveRen.Rdl.Surrogates;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
    using Table = GrapeCity.QuaveRen.Extensibility.Data.SchemaModel.Table;
    internal class TreeQueryEditorViewModel : QueryEditorViewModelBase
    {
        private string _currentPath;

        public bool MultipleQueriesEnabled
        {
            get { return _multipleQueriesEnabled; }
            set
            {
                // Returning early on an unchanged value keeps a repeated assignment from wiping
                // the current selection.
                if (value == _multipleQueriesEnabled) return;
                _multipleQueriesEnabled = value;

                // Each mode uses only its own selection store, so a switch discards whatever the
                // previous mode had selected.
                SelectedPath = "";
                SelectedPaths.Clear();
            }
        }

        private bool _multipleQueriesEnabled;
        public ObservableCollection<string> SelectedPaths { get; } = new ObservableCollection<string>();

        public ModelState State
        {
            get { return _state; }
            set
            {
                // States are compared by identity. Repeating a shared instance such as Ready
                // raises no notification, but each ModelState.Error call makes a new object, so
                // every failure is reported.
                if (ReferenceEquals(value, _state))
                    return;

                _state = value;
                OnPropertyChanged(nameof(State));
            }
        }

        private ModelState _state = ModelState.Preparing;

        public async Task LoadSchemaAsync(Func<Schema> getSchema)
        {
            // Loading is set on the calling thread before the worker starts, so the UI sees it at
            // once.
            State = ModelState.Loading;
            var schemaLoader = MakeAction(getSchema);
            try
            {
#pragma warning disable CS0618
                // The factory runs on the thread pool. An exception it throws comes back at the
                // await and is caught below, and LoadSchema runs after the await.
                Schema sch = await Task.Run(schemaLoader);
#pragma warning restore CS0618
                LoadSchema(sch);
            }
            catch (Exception e)
            {
                // This catches failures from both the factory and tree building, and stores the
                // exception in the new Error state.
                State = ModelState.Error(e);
            }
        }

        private static Func<T> MakeAction<T>(Func<T> act)
        {
            return act;
        }


        /// <summary>
        /// Every field hangs under a single "$" root, so top-level paths look like "$.name".
        /// </summary>
        internal void LoadSchema(Schema schema)
        {
            Fields.Clear();
            var root = new SchemaItemViewModel { Name = "$", Path = "$", Type = JsonSchemaItemType.Root };
            Fields.Add(root);
            CreateTree(root, schema.Fields);
            State = ModelState.Ready;
        }

        public ObservableCollection<SchemaItemViewModel> Fields { get; } = new ObservableCollection<SchemaItemViewModel>();

        public string SelectedPath
        {
            get => _currentPath;
            private set
            {
                if (value == _currentPath) return;
                _currentPath = value;
                OnPropertyChanged(nameof(SelectedPath));
            }
        }

        /// <summary>
        /// Plain names become direct children, for example "id" under "$" gives "$.id", plus a
        /// "$.id[*]" child when its DataType is an array. Array fields get their segments created
        /// through CreateSubtree. Then a "[*]" node is appended unless the last segment already is
        /// one, and element fields are built recursively beneath it.
        /// </summary>
        private void CreateTree(SchemaItemViewModel rootNode, IEnumerable<ISchemaField> fields)
        {
            if (fields == null)
                return;

            foreach (var field in fields)
            {
                var fieldName = field.Name;

                var path = OldDesigner.SmartSplit(fieldName);

                if (field is ApiSchemaFieldArray array)
                {
                    var arrayNode = CreateSubtree(rootNode, path, 0);
                    if (arrayNode.Name != "[*]")
                    {
                        var subnode = new SchemaItemViewModel { Name = "[*]", Path = arrayNode.Path + "[*]", Type = JsonSchemaItemType.Array };
                        arrayNode.AddChild(subnode);
                        arrayNode = subnode;
                    }

                    CreateTree(arrayNode, array.Fields);
                }
                else
                {
                    // Names with dots or brackets go through CreateSubtree, which reuses nodes
                    // that already exist for a prefix. Plain names are added directly without that
                    // lookup.
                    if (!fieldName.Contains(".") && (!fieldName.Contains("[")))
                    {
                        var node = new SchemaItemViewModel { Name = fieldName, Path = rootNode.Path + "." + fieldName };
                        rootNode.AddChild(node);
                        if (field.DataType.IsArray)
                        {
                            node.AddChild(new SchemaItemViewModel { Name = "[*]", Path = node.Path + "[*]", Type = JsonSchemaItemType.Array });
                        }
                    }
                    else
                    {
                        CreateSubtree(rootNode, path, 0);
                    }
                }

            }
        }

        /// <summary>
        /// Walks the segments one level per call, building parent.Path + "." + segment. It reuses
        /// an existing node with that full path or creates one, marking it Array when the path ends
        /// in "[*]". For segments ["a","b"] under "$", it yields "$.a" and then returns "$.b"'s
        /// node at "$.a.b". The path array must have at least one element.
        /// </summary>
        private SchemaItemViewModel CreateSubtree(SchemaItemViewModel rootNode, TreeNodeInfo[] path, int index)
        {
            var sb = new StringBuilder(rootNode.Path);
            sb.Append(".");
            sb.Append(path[index].Name);
            // The search covers the whole Fields tree rather than only rootNode's children, so a
            // match is by full path.
            var node = Find(Fields, sb.ToString()).FirstOrDefault();
            if (node == null)
            {
                node = new SchemaItemViewModel { Path = sb.ToString(), Name = path[index].Name };
                if (node.Path.EndsWith("[*]"))
                    node.Type = JsonSchemaItemType.Array;
                rootNode.AddChild(node);
            }

            if (index >= path.Length - 1)
                return node;

            return CreateSubtree(node, path, index + 1);
        }

        /// <summary>
        /// Searches depth-first and lazily, yielding a node before its descendants. A null
        /// collection yields nothing.
        /// </summary>
        private IEnumerable<SchemaItemViewModel> Find(IReadOnlyCollection<SchemaItemViewModel> jsonSchemaItemViewModels, string path)
        {
            if (jsonSchemaItemViewModels is null)
                yield break;

            foreach (var jsonSchemaItemViewModel in jsonSchemaItemViewModels)
            {
                if (jsonSchemaItemViewModel.Path == path)
                    yield return jsonSchemaItemViewModel;
                if (jsonSchemaItemViewModel.Children != null)
                    foreach (var item in Find(jsonSchemaItemViewModel.Children, path))
                        yield return item;
            }
        }

        /// <summary>
        /// Returns the first node with exactly this path, or null.
        /// </summary>
        public SchemaItemViewModel Find(string path)
        {
            return Find(Fields, path).FirstOrDefault();
        }
        public void SetNodeCheckedState(SchemaItemViewModel node, bool nodeChecked)
        {
            // Checks are ignored in single-selection mode.
            if (!MultipleQueriesEnabled)
                return;
            if (nodeChecked)
            {
                // The membership test keeps SelectedPaths free of duplicates. Removing an absent
                // path below does nothing.
                if (SelectedPaths.All(x => x != node.Path))
                    SelectedPaths.Add(node.Path);
            }
            else
            {
                SelectedPaths.Remove(node.Path);
            }
        }
        public void SetSelectedNode(SchemaItemViewModel node)
        {
            // Single selection is ignored while multiple selection is on.
            if (MultipleQueriesEnabled)
                return;
            SelectedPath = node.Path;
        }

        /// <summary>
        /// Only paths present in the current tree are accepted. An unknown path leaves SelectedPath
        /// as it was.
        /// </summary>
        public void SetPath(string path)
        {
            if (Find(path) != null)
                SelectedPath = path;
        }

        public async Task LoadSchemaAsync(Func<DataSchema> getSchema)
        {
            State = ModelState.Loading;
            var schemaLoader = MakeAction(getSchema);
            try
            {
#pragma warning disable CS0618 // Type or member is obsolete
                var sch = await Task.Run(schemaLoader);
#pragma warning restore CS0618 // Type or member is obsolete
                LoadSchema(sch);
            }
            catch (Exception e)
            {
                State = ModelState.Error(e);
            }
        }

        /// <summary>
        /// The DataSchema form has one root node per top-level table instead of a shared "$" root.
        /// </summary>
        internal void LoadSchema(DataSchema schema)
        {
            Fields.Clear();
            foreach (var tableItem in CreateTree(schema))
            {
                Fields.Add(tableItem);
            }

            State = ModelState.Ready;
        }


        private static IEnumerable<SchemaItemViewModel> CreateTree(DataSchema schema)
        {
            //Only take root tables, subtables will be at children of root tables
            var tables = schema.Tables.Where(t => !t.Name.Name.Contains('/'));
            // The dictionary maps (source table name, first source column name) to its foreign
            // key. ToDictionary throws on a repeated pair, which ends the load in the Error state.
            var keyDict = schema.ForeignKeys.ToDictionary(fk => new KeyValuePair<string, string>(fk.Source.Name.Name, fk.SourceColumns.First().Name));
            foreach (var table in tables)
            {
                var rootItem = new SchemaItemViewModel(table.Name.Name, table.Name.Name) { Type = JsonSchemaItemType.Root };
                CreateTree(rootItem, table, keyDict);
                yield return rootItem;
            }
        }

        /// <summary>
        /// Builds "/"-separated paths, so column "Id" of table "Orders" becomes "Orders/Id". String
        /// columns become leaves unless their name contains ":". Table-typed columns become Array
        /// nodes filled from the destination table of the foreign key keyed by (this table,
        /// column). A missing key throws KeyNotFoundException. Columns of other types are skipped.
        /// </summary>
        private static void CreateTree(SchemaItemViewModel parent, Table table, Dictionary<KeyValuePair<string, string>, ForeignKey> keyDict)
        {
            foreach (var col in table.Columns)
            {
                if (col.DataType == typeof(string))
                {
                    if (col.Name.Contains(":"))
                    {
                        continue;
                    }

                    var child = new SchemaItemViewModel(col.Name, parent.Path + "/" + col.Name);
                    parent.AddChild(child);
                    continue;
                }
                if (col.DataType == typeof(Table))
                {
                    var childItem = new SchemaItemViewModel(col.Name, parent.Path + "/" + col.Name) { Type = JsonSchemaItemType.Array };
                    parent.AddChild(childItem);

                    var childTable = keyDict[new KeyValuePair<string, string>(table.Name.Name, col.Name)].Destination;
                    CreateTree(childItem, childTable, keyDict);
                }
            }
        }

        /// <summary>
        /// A closed set of load states. Preparing, Ready and Loading are shared instances, while
        /// Error is created per failure and carries its exception.
        /// </summary>
        public abstract class ModelState
        {
            public static TreeQueryEditorViewModel.Error Error(Exception e)
            {
                return new TreeQueryEditorViewModel.Error(e);
            }

            protected ModelState()
            {
            }

            public static TreeQueryEditorViewModel.Preparing Preparing = new TreeQueryEditorViewModel.Preparing();
            public static TreeQueryEditorViewModel.Ready Ready = new TreeQueryEditorViewModel.Ready();
            public static TreeQueryEditorViewModel.Loading Loading = new TreeQueryEditorViewModel.Loading();
        }

        public sealed class Preparing : ModelState
        {
        }

        public sealed class Ready : ModelState
        {
        }

        public sealed class Loading : ModelState
        {
        }

        public sealed class Error : ModelState
        {
            /// <summary>
            /// Holds the exception caught during LoadSchemaAsync, since the catch blocks there are
            /// the only place an Error is built.
            /// </summary>
            public readonly Exception Exception;

            public Error(Exception e)
            {
                Exception = e;
            }
        }
    }
}
