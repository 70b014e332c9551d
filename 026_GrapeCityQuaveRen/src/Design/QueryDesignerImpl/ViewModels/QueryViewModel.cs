/*
 * Wraps a parsed Query together with a DataSchema and SqlDialect, and exposes its relations,
 * columns, filters and parameters as child collections for a visual query designer. Update builds
 * those collections from a Query and wires their events so that every edit ends in
 * RaiseModelChanged, which recomputes the raw parameters, refreshes parameter order and fires
 * ModelChanged. The constructor and the Sql setter both go through Update. Adding a relation adds
 * columns for it, and adding a column for an unknown table adds an inner-join relation. IsValid is
 * recomputed at the end of each Update.
 */
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SharpExpress;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser;
using GrapeCity.QuaveRen.Extensibility.Data.SchemaModel;
using GrapeCity.QuaveRen.Tools;
using GrapeCity.Viewer.Common.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.ViewModels
{
    internal sealed class QueryViewModel : ActiveModel, INotifyModelChanged
    {
        private Query _query ;

        private readonly DataSchema _schema;
        private readonly SqlDialect _dialect;
        private IDisposable _subscriptions;
        private QueryParameterInfo[] _rawParameters;
        /// <summary>
        /// Query and schema must be non-null. If building the child collections throws, the query
        /// is replaced by Query.UnsupportedSqlQuery built from the current formatted text, and
        /// Update runs again on that.
        /// </summary>
        public QueryViewModel(Query query, DataSchema schema, QueryParameterInfo[] parameters, SqlDialect dialect)
        {
            if (query == null)
                throw new ArgumentNullException("query");
			if (schema == null)
				throw new ArgumentNullException("schema");
			
			_dialect = dialect;
            _query = query;
            _schema = schema;
            _rawParameters = parameters;

            try
            {
                Update(query);
            }
            catch (Exception)
            {
                _query = Query.UnsupportedSqlQuery(Sql);
                Update(_query);
            }

        }

        [JsonIgnore]
        public Query Model
        {
            get
            {
                return _query;
            }
        }

        [JsonIgnore]
        public QueryParameterInfo[] RawParameters
        {
            get
            {
                return _rawParameters;
            }
        }

        /// <summary>
        /// An invalid query is always reported as unsupported, whatever the query itself says.
        /// </summary>
        public bool IsSqlUnsupported
        {
            get
            {
                if (!IsValid)
                    return true;

                return _query.IsSqlUnsupported;
            }
        }

        public bool IsDistinct
        {
            get { return _query.IsDistinct; }
            set
            {
                // Returning early keeps unchanged values from raising PropertyChanged; this setter
                // does not raise ModelChanged.
                if (value == IsDistinct )
                    return;

                _query.IsDistinct = value;
                RaisePropertyChanged(() => IsDistinct);
            }
        }

        public bool IsValid { get; set; }
        public RelationCollection Relations { get; private set; }

        public ColumnCollection Columns { get; private set; }

        public FilterRowCollection Filters { get; private set; }

        public ParameterCollection Parameters { get; private set; }
        public string Sql
        {
            get
            {
                return _query.Format(_dialect);
            }
            // Text equal to the current SQL, ignoring case, is ignored, but null or empty text is
            // always parsed. The text is parsed in the configured dialect, formatted as MsSql and
            // parsed again, so the model always comes from MsSql-formatted text. Update runs
            // before the events so that handlers see the new collections.
            set
            {
                if (string.Equals(value, Sql, StringComparison.InvariantCultureIgnoreCase)
                    && !string.IsNullOrEmpty(value))
                    return;

                var newQuery = Query.Parse(value, _dialect);
                newQuery = Query.Parse(newQuery.Format(SqlDialect.MsSql), SqlDialect.MsSql);

                Update(newQuery);
                RaisePropertyChanged(() => Sql);
                RaiseModelChanged();
            }
        }

        public event Action ModelChanged;

        /// <summary>
        /// Raw parameters are recomputed from the current query on every change, before Parameters
        /// and ModelChanged listeners run.
        /// </summary>
        void RaiseModelChanged()
        {
            _rawParameters = QueryAnalizer.GetParameters(_query, _schema, false);

            if (Parameters != null)
            {
                //Need fro parameters order refresh on Query Tool changes
                Parameters.Update();
            }

            if (ModelChanged != null)
                ModelChanged();
        }


        /// <summary>
        /// True when any column's Total differs from the Expression kind; newly added columns then
        /// get GroupBy.
        /// </summary>
        bool HasTotal
        {
            get
            {
                return Columns.Any(column => column.Total != TotalKind.Expression.ToString());
            }
        }

        /// <summary>
        /// The previous subscriptions, filters and relations are disposed first, so the old
        /// collections stop raising changes into this model.
        /// </summary>
        private void Update(Query query)
        {
            if (_subscriptions != null)
                _subscriptions.Dispose();

            if (Filters != null)
                Filters.Dispose();

            if (Relations != null)
                Relations.Dispose();

            _query = query;
            // For dialects with unnamed parameters, names from the raw parameter list are assigned
            // to the query's parameters.
            if (_dialect.UnnamedParameters)
            {
                var rawParameterNames = _rawParameters.Select(x => x.Name);
                QueryAnalizer.AssignParameterNames(query, rawParameterNames);
			}

			Relations = new RelationCollection(query, _schema);
            Columns = new ColumnCollection(query, _schema, this);
            // Filters are built over Columns, so Columns must already exist.
            Filters = new FilterRowCollection(query, Columns);
            Parameters = new ParameterCollection(query, _schema);

            // Items that already exist are wired here; the Added handlers below wire items added
            // later.
            Relations.ForEach(rel =>
            {
                rel.ModelChanged += RaiseModelChanged;
                rel.PropertyModified += OnRelationChanged;
            });

            Columns.ForEach(col =>
            {
                col.ModelChanged += RaiseModelChanged;
            });


            // A new relation gets a single wildcard column when none of its table's column names,
            // compared case-sensitively, is already a column name. Otherwise each column is listed
            // explicitly, for example when "Id" is already selected from another table.
            Relations.Added += (rel =>
            {
                rel.ModelChanged += RaiseModelChanged;
                rel.PropertyModified += OnRelationChanged;
                if (CanAddWildCard(rel))
                    AddWildcardColumn(rel);
                else
                    AddAllColumns(rel);
                RaiseModelChanged();
            });

            // Columns whose Table matches the alias, or the table name when there is no alias, are
            // removed ignoring case. ToList copies them first so Columns is not changed while it
            // is being enumerated.
            Relations.Removed += (rel =>
            {
                rel.ModelChanged -= RaiseModelChanged;
                rel.PropertyModified -= OnRelationChanged;

                string tableName = rel.Alias ?? rel.Table;

                Columns.Where(c => string.Equals(c.Table, tableName, StringComparison.InvariantCultureIgnoreCase))
                       .ToList()
                       .ForEach(c => Columns.Remove(c));


                RaiseModelChanged();
            });

            // On a refresh, handlers move from the old relation items to the new ones.
            Relations.Refreshed += ((oldItems, newItems) =>
            {
                oldItems.ForEach(x =>
                {
                    x.ModelChanged -= this.RaiseModelChanged;
                    x.PropertyModified -= this.OnRelationChanged;
                });
                newItems.ForEach(x =>
                {
                    x.ModelChanged += this.RaiseModelChanged;
                    x.PropertyModified += this.OnRelationChanged;
                });
            });

            // A column whose table has no relation adds one: the last name part is the table and
            // the part before it is the schema. For example, ["dbo","Orders"] gives schema dbo and
            // table Orders, and ["Orders"] gives an empty schema.
            Action<ColumnViewModel> onColumnAdded = (col =>
            {
                if (Relations.FirstOrDefault(r => string.Equals(r.Alias ?? r.Table, col.Table, StringComparison.InvariantCultureIgnoreCase)) == null)
                {
                    var names = col.Projection.Expression.ResolveTableName();
                    var schemaName = names.Length > 1 ? names[names.Length - 2] : "";
                    Relations.Add(schemaName, names[names.Length - 1], JoinType.Inner.ToString());
                }
                if (HasTotal)
                {
                    col.Total = TotalKind.GroupBy.ToString();
                }
            });
            // Inserted and Added both run onColumnAdded and then raise a model change.
            Columns.Inserted += (col =>
            {
                onColumnAdded(col);
                RaiseModelChanged();
            });
            Columns.Added += (col =>
            {
                onColumnAdded(col);

                col.ModelChanged += RaiseModelChanged;
                RaiseModelChanged();
            });

            Columns.Removed += (col =>
            {
                col.ModelChanged -= RaiseModelChanged;
                RaiseModelChanged();
            });

            // Adding a filter row or removing one raises a model change, as does any change to the
            // Rows property of Filters. The disposable returned for each row is handed back to
            // ObserveList.
            _subscriptions = DisposablesCollection.From(
                Filters.Rows.ObserveList((row, i) =>
                {
                    var disp = row.Listen(_ => { });
                    RaiseModelChanged();
                    return disp;
                }, row =>
                {
                    RaiseModelChanged();
                }),
                                 Filters.Listen(t => t.Rows, () => RaiseModelChanged()));

            // A query is valid only if its joins validate, every table exists in the schema and
            // the SQL is not unsupported.
            IsValid = Relations.ValidateJoin();

            if (IsValid)
                IsValid = ValidateQuery(_schema, _query);

            if(IsValid && query.IsSqlUnsupported)
                IsValid = false;
        }

        /// <summary>
        /// Returns false as soon as any column name of the relation's table equals an existing
        /// column name.
        /// </summary>
        private bool CanAddWildCard(RelationViewModel rel)
        {
            return !(from x in _schema.GetTable(rel.TableRelation).Columns.Select(x => x.Name).ToList()
                     from y in Columns.GetColumnNames()
                     where string.Equals(x, y)
                     select x).Any();
        }

        /// <summary>
        /// Does nothing if a column already refers to this table. Without an alias, the schema and
        /// table come from the qualified name. OrderBy on !IsPrimaryKey puts primary-key columns
        /// first, because false sorts before true.
        /// </summary>
        private void AddAllColumns(RelationViewModel rel)
        {
            if (Columns.Any(c => string.Equals(c.Table, rel.Alias ?? rel.Table, StringComparison.InvariantCultureIgnoreCase)))
                return;

            string schemaName = string.Empty;
            string alias = rel.Alias;
            if (string.IsNullOrEmpty(rel.Alias))
            {
                var names = rel.TableRelation.QualifiedName;
                schemaName = names.Length > 1 ? names[names.Length - 2] : "";
                alias = names[names.Length - 1];
            }
            foreach (var column in _schema.GetTable(rel.TableRelation).Columns
                .OrderBy(x => !x.IsPrimaryKey))
            {
                Columns.Add(schemaName, alias, column.Name);
            }
        }

        /// <summary>
        /// Adds "table.*" only when no column refers to the table yet. An alias takes precedence
        /// and is used with an empty schema.
        /// </summary>
        private void AddWildcardColumn(RelationViewModel rel)
        {
            string tableName = rel.Alias ?? rel.Table;
            if (!Columns.Any(c => string.Equals(c.Table, tableName, StringComparison.InvariantCultureIgnoreCase)))
            {
                if (!string.IsNullOrEmpty(rel.Alias))
                {
                    Columns.Add("", rel.Alias, "*");
                    return;
                }
                var names = rel.TableRelation.QualifiedName;
                var schemaName = names.Length > 1 ? names[names.Length - 2] : "";
                Columns.Add(schemaName, names[names.Length - 1], "*");
            }
        }

        /// <summary>
        /// When a relation's alias is renamed, every projected column's expression is rewritten
        /// from the old alias to the new one.
        /// </summary>
        void OnRelationChanged(object sender, PropertyNotificationEventArgs e)
        {
            if (e.PropertyName == "Alias")
            {
                foreach (var col in Columns.Where(c => c.Projection != null))
                {
                    col.Expr = col.Expr.ReplaceTableAlias((string)e.OldValue, (string)e.NewValue);
                }
                RaiseModelChanged();
            }
        }

        /// <summary>
        /// Returns false at the first table that is not found in the schema by name and schema
        /// name.
        /// </summary>
        private bool ValidateQuery(DataSchema _schema, Query query)
        {
            foreach (TableRelation t in query.Tables())
            {
                if (_schema.FindTable(new DbName(t.TableName, t.SchemaName)) == null)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Names are grouped by upper case, so "Id" and "ID" count as duplicates and are reported
        /// as "ID".
        /// </summary>
        private IEnumerable<string> GetDublicateNames()
        {
            return Columns.GetColumnNames()
                .GroupBy(x => x.ToUpper())
                .Where(g => g.Count() > 1)
                .Select(y => y.Key);
        }

        /// <summary>
        /// Throws with every duplicate name joined by commas in the resource message; returns
        /// normally when there are none.
        /// </summary>
        public void CheckDublicateNames()
        {
            var dublicates = GetDublicateNames().ToArray();
            if (dublicates.Length > 0)
                throw new Exception(string.Format(Resources.VQDResources.QueryDublicateNames, string.Join(", ", dublicates)));
        }
    }
}
