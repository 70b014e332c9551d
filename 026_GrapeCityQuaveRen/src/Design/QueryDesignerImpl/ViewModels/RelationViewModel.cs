/*
 * Exposes one relation of a visual query, either a table or a join whose right side is a table, as
 * a bindable view model. Alias and join-type edits write straight into the shared Query's relation
 * objects and raise property changes carrying old and new values. Every join field's change,
 * addition or removal raises ModelChanged. A listener on field conditions switches the join
 * between Cross and Inner. SchemaExtensions look up schema tables by name, ignoring case when no
 * schema name is given.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Extensibility.Data.SchemaModel;
using GrapeCity.QuaveRen.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using GrapeCity.Viewer.Common.Model;
using SharpExpress = GrapeCity.QuaveRen.Design.QueryDesignerImpl.SharpExpress;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.ViewModels
{
  internal sealed class RelationViewModel : ActiveModelEx, SharpExpress.INotifyModelChanged, IDisposable
  {
    private readonly IDisposable _subscriptions;

    public RelationViewModel(Query query, DataSchema schema, IRelation relation)
    {
      if (query == null) throw new ArgumentNullException(nameof(query));
      if (schema == null) throw new ArgumentNullException(nameof(schema));
      Query = query;
      Schema = schema;
      Relation = relation;
      JoinFields = new JoinFieldCollection(query, relation as Join, schema);
      // Fields added later get the same ModelChanged forwarding as those present at construction,
      // and removed fields are unhooked so they stop raising it.
      JoinFields.Added += item =>
      {
        item.ModelChanged += RaiseModelChanged;
        RaiseModelChanged();
      };
      JoinFields.Removed += item =>
      {
        item.ModelChanged -= RaiseModelChanged;
        RaiseModelChanged();
      };
      foreach (var item in JoinFields)
        item.ModelChanged += RaiseModelChanged;
      // Dispose releases only this handle; the Added and Removed lambdas stay attached to
      // JoinFields.
      _subscriptions = JoinFields.Listen(m => m.Condition, UpdateJoinType);
    }

    public void Dispose()
    {
      _subscriptions.Dispose();
    }

    [JsonIgnore]
    private Query Query { get; set; }
    [JsonIgnore]
    private DataSchema Schema { get; set; }

    [JsonIgnore]
    public IRelation Relation { get; private set; }
    public bool IsEnabled => Relation != null;

    public string RelationType => Relation.IfNotNull<IRelation, string>(x => x.RelationType.ToString()) ?? string.Empty;

    [JsonIgnore]
    public TableRelation TableRelation => Relation as TableRelation ?? (Relation as Join)?.Right as TableRelation;
    public string TableId => Alias ?? Table;

    public string Table => TableRelation.IfNotNull(x => x.Name);

    public string Alias
    {
      get { return TableRelation.IfNotNull(x => x.Alias); }
      set
      {
        // Blank or whitespace-only input becomes null, so clearing the alias removes it instead of
        // storing an empty string; for example, "  " becomes null and the relation is then named
        // by its table name.
        value = (value ?? "").Trim();
        if (value.Length == 0) value = null;
        if (Alias == value) return;
        AliasValidator.Validate(value);
        var relation = TableRelation;
        // Uniqueness is checked case-insensitively against every other table in the query; for
        // example, "Orders" is rejected if another table already has the alias "orders".
        if (!string.IsNullOrEmpty(value) && Query.Tables().Any(t => t != relation && string.Equals(t.Alias, value, StringComparison.InvariantCultureIgnoreCase)))
          throw new ArgumentException(string.Format(VQDResources.AliasIsBusy, value));
        // Handlers receive effective identifiers (alias, or table name when there is none), not
        // raw alias values.
        var oldName = relation.Alias ?? relation.Name;
        relation.Alias = value;
        var newName = value ?? relation.Name;
        RaisePropertyChanged(() => Alias, oldName, newName);
      }
    }

    public string SchemaName => TableRelation.IfNotNull(x => x.SchemaName);
    public string TableName => TableRelation.IfNotNull(x => x.TableName);

    public bool IsJoin => Relation is Join;
    public bool HasErrorInJoin { get; set; }

    public bool HasValidDefaultJoin
    {
      get
      {
        if (!IsJoin) return false;
        var join = (Join) Relation;
        var leftRelation = join.Left as TableRelation;
        var rightRelation = join.Right as TableRelation;
        var left = Schema.FindTable(new DbName(leftRelation.TableName, leftRelation.SchemaName));
        var right = Schema.FindTable(new DbName(rightRelation.TableName, rightRelation.SchemaName));
        if (left == null || right == null)
          HasErrorInJoin = true;
        // True only when JoinHelper returns a pair of exactly two columns for the two tables.
        var columns = JoinHelper.GetValidColumnsPair(Schema, left, right);
        return columns != null && columns.Length == 2;
      }
    }

    public string JoinType
    {
      get { return (Relation as Join).IfNotNull<Join, string>(x => x.Type.ToString()); }
      set
      {
        var oldValue = JoinType;
        if (value == oldValue) return;
        var join = Relation as Join;
        if (join == null) throw new InvalidOperationException();
        // Parsing ignores case, so "inner" and "Inner" give the same value, and an unknown name
        // throws from Enum.Parse.
        var type = (QueryDesignerImpl.JoinType) Enum.Parse(typeof(QueryDesignerImpl.JoinType), value, true);
        join.Type = type;
        // A cross join keeps no fields, so they are cleared; switching to another type from an
        // empty list seeds one field whose parts are all null.
        if (type == QueryDesignerImpl.JoinType.Cross)
        {
          JoinFields.Clear();
        }
        else if (JoinFields.Count == 0)
        {
          JoinFields.Add(null, null, null);
        }
        RaisePropertyChanged(() => JoinType, oldValue, value);
        RaiseModelChanged();
      }
    }

    public JoinFieldCollection JoinFields { get; private set; }

    public void ReplaceTableAlias(string oldAlias, string newAlias)
    {
      var join = Relation as Join;
      if (join == null || join.Condition == null)
        return;
      var newCondition = join.Condition.ReplaceTableAlias(oldAlias, newAlias);
      // An unchanged reference is taken to mean nothing was replaced, which skips the refresh and
      // the event.
      if (ReferenceEquals(newCondition, join.Condition))
        return;
      join.Condition = newCondition;
      JoinFields.Refresh();
      RaiseModelChanged();
    }

    public event Action ModelChanged;

    private void RaiseModelChanged()
    {
      ModelChanged?.Invoke();
    }

    /// <summary>
    /// Runs when a field condition changes: a join that loses its condition becomes Cross, a Cross
    /// join that gains one becomes Inner, and any other combination is left as it is.
    /// </summary>
    private void UpdateJoinType()
    {
      var join = Relation as Join;
      if (join == null) throw new InvalidOperationException();
      if (join.Condition == null && join.Type != QueryDesignerImpl.JoinType.Cross)
      {
        join.Type = QueryDesignerImpl.JoinType.Cross;
        RaiseModelChanged();
      }
      else if (join.Condition != null && join.Type == QueryDesignerImpl.JoinType.Cross)
      {
        join.Type = QueryDesignerImpl.JoinType.Inner;
        RaiseModelChanged();
      }
    }
  }

  internal static class SchemaExtensions
  {
    public static Table FindTable(this DataSchema schema, DbName name)
    {
      if (schema == null) throw new ArgumentNullException(nameof(schema));
      return schema.Tables.FirstOrDefault(x =>
      {
        // With no schema name, tables match by name alone, ignoring case, and the first match
        // wins; otherwise DbName equality decides.
        return string.IsNullOrEmpty(name.Schema)
          ? string.Equals(x.Name.Name, name.Name, StringComparison.InvariantCultureIgnoreCase)
          : Equals(x.Name, name);
      });
    }
  
    public static Table GetTable(this DataSchema schema, DbName name)
    {
      if (schema == null) throw new ArgumentNullException(nameof(schema));
      var table = schema.FindTable(name);
      if (table == null) throw new InvalidOperationException($"Unable to find table '{name}'");
      return table;
    }
  
    public static Table GetTable(this DataSchema schema, string schemaName, string name)
    {
      return schema.GetTable(new DbName(name, schemaName));
    }
  
    public static Table GetTable(this DataSchema schema, TableRelation relation)
    {
      return schema.GetTable(new DbName(relation.TableName, relation.SchemaName));
    }
  
    public static string[] GetColumns(this DataSchema schema, TableRelation relation)
    {
      var table = schema.GetTable(relation);
      return table.Columns.Select(x => x.Name).ToArray();
    }
  
    public static string[] GetColumns(this DataSchema schema, Table table)
    {
      return table.Columns.Select(x => x.Name).ToArray();
    }
  
    internal static Table FindTableByQName(this DataSchema schema, string[] qname)
    {
      if (schema == null) throw new ArgumentNullException(nameof(schema));
      if (qname == null) throw new ArgumentNullException(nameof(qname));
      if (qname.Length == 0) throw new ArgumentException("qname is empty");
      // Takes the last two parts as schema and table, so ["db","dbo","Orders"] looks up dbo.Orders
      // and "db" is ignored; a single part searches by name with an empty schema.
      if (qname.Length > 1) return schema.FindTable(new DbName(qname[qname.Length - 1], qname[qname.Length - 2]));
      return schema.FindTable(new DbName(qname[qname.Length - 1], ""));
    }
  }
}
