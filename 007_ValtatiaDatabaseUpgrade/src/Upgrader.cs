using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace Valtatia.DatabaseUpgrade
{
    /// <summary>
    /// Generates difference scripts between a local database schema and a required database schema.
    /// </summary>
    public class Upgrader
    {
        #region Event Objects

        /// <summary>
        /// Occurs when the upgrade script generation needs information on a particular column update.
        /// </summary>
        public event EventHandler<FieldUpgradeCheckEventArgs> FieldUpgradeCheck;

        #endregion

        #region Public Properties

        /// <summary>
        /// This flag is static, so setting it affects every Upgrader instance in the process, not
        /// just the one doing the current comparison.
        /// </summary>
        private static bool _ConvertMoneyToDecimal;
        /// <summary>
        /// Gets or sets a value indicating whether to treat the data types MONEY and SMALLMONEY as DECIMAL.
        /// </summary>
        public static bool ConvertMoneyToDecimal
        {
            get { return _ConvertMoneyToDecimal; }
            set { _ConvertMoneyToDecimal = value; }
        }

        private static int _ConvertMoneyToDecimalPrecision;
        /// <summary>
        /// Gets or sets the precision to use when converting the money data types to decimal.  Defaults to 12.
        /// </summary>
        public static int ConvertMoneyToDecimalPrecision
        {
            get { return _ConvertMoneyToDecimalPrecision; }
            set { _ConvertMoneyToDecimalPrecision = value; }
        }

        private static int _ConvertMoneyToDecimalScale;
        /// <summary>
        /// Gets or sets the scale to use when converting the money data types to decimal.  Defaults to 4.
        /// </summary>
        public static int ConvertMoneyToDecimalScale
        {
            get { return _ConvertMoneyToDecimalScale; }
            set { _ConvertMoneyToDecimalScale = value; }
        }
        
        #endregion

        /// <summary>
        /// Sets the defaults that the property summaries describe. With these values, MONEY and
        /// SMALLMONEY compare as DECIMAL(12,4) only after ConvertMoneyToDecimal is switched on.
        /// </summary>
        static Upgrader()
        {
            ConvertMoneyToDecimal = false;
            ConvertMoneyToDecimalPrecision = 12;
            ConvertMoneyToDecimalScale = 4;
        }

        /// <summary>
        /// Generates upgrade scripts for changing the current database to one that matches the required schema.
        /// </summary>
        /// <param name="currentSchema">A <see cref="Database" /> containing the local database schema.</param>
        /// <param name="newSchema">A <see cref="Database" /> containing the required schema.</param>
        /// <returns>A <see cref="List(Of String)" /> where each item is a complete batch of Transact-SQL</returns>
        public List<string> GenerateUpgradeScripts(Database currentSchema, Database newSchema)
        {
            // A default UpgradeOptions instance supplies whatever the parameterless constructor
            // sets for every allowed-change flag.
            UpgradeOptions Options = new UpgradeOptions();

            // The required schema is first filtered through the options, and only the adjusted
            // copy is diffed against the current schema. Changes the options disallow therefore
            // never reach the script.
            Database AdjustedDatabase = AdjustDatabaseSchema(currentSchema, newSchema, Options);
            return BuildDatabaseUpgradeScript(currentSchema, AdjustedDatabase, null, Options);
        }

        /// <summary>
        /// Generates upgrade scripts for changing the current database to one that matches the required schema.
        /// </summary>
        /// <param name="currentSchema">A <see cref="Database" /> containing the local database schema.</param>
        /// <param name="newSchema">A <see cref="Database" /> containing the required schema.</param>
        /// <param name="options">An <see cref="UpgradeOptions" /> indicating what changes are allowed by the upgrade.</param>
        /// <returns>A <see cref="List(Of String)" /> where each item is a complete batch of Transact-SQL</returns>
        public List<string> GenerateUpgradeScripts(Database currentSchema, Database newSchema, UpgradeOptions options)
        {
            Database AdjustedDatabase = AdjustDatabaseSchema(currentSchema, newSchema, options);
            return BuildDatabaseUpgradeScript(currentSchema, AdjustedDatabase, null, options);
        }

        /// <summary>
        /// Generates upgrade scripts for changing the current database to one that matches the required schema.
        /// </summary>
        /// <param name="currentSchema">A <see cref="Database" /> containing the local database schema.</param>
        /// <param name="newSchema">A <see cref="Database" /> containing the required schema.</param>
        /// <param name="changeLog">A <see cref="List(Of String)" /> where the upgrader will place information about the changes made summarized in a format that can be printed out by the calling application.</param>
        /// <returns>A <see cref="List(Of String)" /> where each item is a complete batch of Transact-SQL</returns>
        public List<string> GenerateUpgradeScripts(Database currentSchema, Database newSchema, List<string> changeLog)
        {
            UpgradeOptions Options = new UpgradeOptions();

            Database AdjustedDatabase = AdjustDatabaseSchema(currentSchema, newSchema, Options);
            return BuildDatabaseUpgradeScript(currentSchema, AdjustedDatabase, changeLog, Options);
        }

        /// <summary>
        /// Generates upgrade scripts for changing the current database to one that matches the required schema.
        /// </summary>
        /// <param name="currentSchema">A <see cref="Database" /> containing the local database schema.</param>
        /// <param name="newSchema">A <see cref="Database" /> containing the required schema.</param>
        /// <param name="changeLog">A <see cref="List(Of String)" /> where the upgrader will place information about the changes made summarized in a format that can be printed out by the calling application.</param>
        /// <param name="options">An <see cref="UpgradeOptions" /> indicating what changes are allowed by the upgrade.</param>
        /// <returns>A <see cref="List(Of String)" /> where each item is a complete batch of Transact-SQL</returns>
        public List<string> GenerateUpgradeScripts(Database currentSchema, Database newSchema, List<string> changeLog, UpgradeOptions options)
        {
            Database AdjustedDatabase = AdjustDatabaseSchema(currentSchema, newSchema, options);
            return BuildDatabaseUpgradeScript(currentSchema, AdjustedDatabase, changeLog, options);
        }

        /// <summary>
        /// Modifies the new database if necessary so that it obeys new rules about the alteration of the database.
        /// </summary>
        /// <param name="localDatabase">The current database before changes.</param>
        /// <param name="requiredDatabase">The new database with changes that may need to be disabled.</param>
        /// <returns>The new database with any changes either enabled or disabled based on the values in <see cref="UpgradeOptions" />.</returns>
        public Database AdjustDatabaseSchema(Database localDatabase, Database requiredDatabase)
        {
            return AdjustDatabaseSchema(localDatabase, requiredDatabase, new UpgradeOptions());
        }

        /// <summary>
        /// Modifies the new database if necessary so that it obeys new rules about the alteration of the database.
        /// </summary>
        /// <param name="localDatabase">The current database before changes.</param>
        /// <param name="requiredDatabase">The new database with changes that may need to be disabled.</param>
        /// <param name="options">An <see cref="UpgradeOptions" /> indicating what changes are allowed by the upgrade.</param>
        /// <returns>The new database with any changes either enabled or disabled based on the values in <paramref name="options" />.</returns>
        public Database AdjustDatabaseSchema(Database localDatabase, Database requiredDatabase, UpgradeOptions options)
        {
            Database newDatabase = new Database();
            bool foundMatch;
            // Built from the local schema, so it starts out knowing every foreign key that
            // currently exists. Column drops further down record against it.
            ForeignKeyManager foreignKeyManager = new ForeignKeyManager(localDatabase);

            // Update Tables
            foreach (Table requiredTable in requiredDatabase.Tables)
            {
                // Tables that exist only locally are never added to the result. The script builder
                // walks only this result, so such tables are left alone rather than dropped.
                foundMatch = false;
                foreach (Table localTable in localDatabase.Tables)
                {
                    if (localTable.TableName.Equals(requiredTable.TableName, StringComparison.OrdinalIgnoreCase))
                    {
                        newDatabase.Tables.Add(AdjustTableSchema(localTable, requiredTable, foreignKeyManager, options));
                        foundMatch = true;
                        break;
                    }
                }

                // A required table with no local match is cloned whole. Its columns keep whatever
                // ExistsInSourceDatabase value the required schema gave them.
                if (!foundMatch && options.TablesAddNew)
                    newDatabase.Tables.Add(requiredTable.Clone());
            }

            // Update Views
            foreach (View requiredView in requiredDatabase.Views)
            {
                foundMatch = false;
                foreach (View localView in localDatabase.Views)
                {
                    // There is no break here, so every local view with a matching name adds an
                    // entry. Duplicate local names produce duplicate views in the result.
                    if (localView.ViewName.Equals(requiredView.ViewName, StringComparison.OrdinalIgnoreCase))
                    {
                        if (options.ViewsAdjustExisting)
                            newDatabase.Views.Add(requiredView.Clone());
                        else
                            newDatabase.Views.Add(localView.Clone());

                        foundMatch = true;
                    }
                }

                if (!foundMatch && options.ViewsAddNew)
                    newDatabase.Views.Add(requiredView.Clone());
            }

            return newDatabase;
        }

        private Table AdjustTableSchema(Table localTable, Table requiredTable, ForeignKeyManager foreignKeyManager, UpgradeOptions options)
        {
            Table newTable = new Table();
            newTable.TableName = requiredTable.TableName;
            // Change tracking and change data capture are OR-ed, so an adjusted table never loses
            // a feature that either side has.
            newTable.HasChangeTracking = (localTable.HasChangeTracking || requiredTable.HasChangeTracking);
            newTable.HasChangeDataCapture = (localTable.HasChangeDataCapture || requiredTable.HasChangeDataCapture);
            bool foundMatch;

            foreach (Column requiredColumn in requiredTable.Columns)
            {
                // Columns are looked up by the required column's name. Required columns that are
                // missing locally are added only when ColumnsAddNew allows it.
                Column localColumn = localTable.GetField(requiredColumn.FieldName);
                if (localColumn != null)
                {
                    newTable.Columns.Add(AdjustColumnSchema(requiredTable, localColumn, requiredColumn, foreignKeyManager, options));
                }
                else
                {
                    if (options.ColumnsAddNew)
                    {
                        Column newColumn = requiredColumn.Clone();
                        // A column added here is marked as existing in the source, so GetKeysToAdd
                        // treats it as available for foreign keys that reference it.
                        newColumn.ExistsInSourceDatabase = true;
                        newTable.Columns.Add(newColumn);
                    }
                }
            }

            // Detect columns which do not exist in the local database.
            foreach (Column localColumn in localTable.Columns)
            {
                // A local column absent from the required table stays in the adjusted table rather
                // than being removed. It is flagged as not existing in the source, which stops new
                // foreign keys from being attached to it.
                if (requiredTable.GetField(localColumn.FieldName) == null)
                {
                    Column newColumn = localColumn.Clone();
                    // The column is forced nullable so that rows can still be inserted once
                    // callers stop supplying it.
                    newColumn.IsNullable = true; // To allow for adding (temporarily assumes that you wouldn't drop a non-null field)
                    newColumn.ExistsInSourceDatabase = false;
                    newTable.Columns.Add(newColumn);

                    // If the column is to be dropped, we must also drop any foreign keys that reference it
                    foreach (TableKeyPair keyColumnPair in foreignKeyManager.GetForeignKeysOnColumn(localTable, localColumn))
                    {
                        // Keys on the dropped column are recorded as dropped, so later lookups
                        // against this manager no longer see them.
                        foreignKeyManager.RecordKeyDropped(keyColumnPair.Table, keyColumnPair.ForeignKey);
                        // This edits the caller's local schema object. The foreign-key copy
                        // further down then skips these keys, and any later reader of the same
                        // local schema sees the table without them.
                        localTable.ForeignKeys.Remove(keyColumnPair.ForeignKey); // Also remove it from the original table - therefore this also acts as after checking whether it still exists
                    }
                }
            }

            // Primary keys
            if (options.PrimaryKeysAddNew)
            {
                // Just copy all required primary keys
                foreach (string requiredPrimaryKey in requiredTable.PrimaryKeys)
                    if (!newTable.PrimaryKeys.Contains(requiredPrimaryKey))
                        newTable.PrimaryKeys.Add(requiredPrimaryKey);
            }
            else
            {
                // Keep all current columns
                foreach (string localPrimaryKey in localTable.PrimaryKeys)
                    if (!newTable.PrimaryKeys.Contains(localPrimaryKey))
                        newTable.PrimaryKeys.Add(localPrimaryKey);
            }

            // This runs after the add/keep step. With PrimaryKeysAddNew off and
            // PrimaryKeysRemoveOld on, the result is only the local key columns that are also in
            // the required key.
            if (options.PrimaryKeysRemoveOld)
            {
                // Removes any columns not part of required primary key - may be added back if required by a new table, however
                List<string> primaryKeysToDrop = new List<string>();

                // A separate drop list is collected because removing from newTable.PrimaryKeys
                // while enumerating it would throw.
                foreach (string newPrimaryKey in newTable.PrimaryKeys)
                    if (!requiredTable.PrimaryKeys.Contains(newPrimaryKey))
                        primaryKeysToDrop.Add(newPrimaryKey);

                foreach (string newPrimaryKeyToDrop in primaryKeysToDrop)
                    newTable.PrimaryKeys.Remove(newPrimaryKeyToDrop);
            }

            // Indexes
            foreach (Index requiredIndex in requiredTable.Indexes)
            {
                foundMatch = false;

                foreach (Index localIndex in localTable.Indexes)
                {
                    // Indexes are matched by name only, case-insensitively. Whether the definition
                    // changed is decided in AdjustIndexSchema.
                    if (localIndex.IndexName.Equals(requiredIndex.IndexName, StringComparison.OrdinalIgnoreCase))
                    {
                        newTable.Indexes.Add(AdjustIndexSchema(localIndex, requiredIndex, options));
                        foundMatch = true;
                        break;
                    }
                }

                if (!foundMatch && options.IndexesAddNew)
                    newTable.Indexes.Add(requiredIndex);
            }

            // When old indexes may be removed, unmatched ones are taken out of the caller's local
            // table. They are never copied into the new table.
            if (options.IndexesRemoveOld)
            {
                List<Index> localIndexesToDrop = new List<Index>();

                foreach (Index localIndex in localTable.Indexes)
                {
                    foundMatch = false;
                    foreach (Index requiredIndex in requiredTable.Indexes)
                    {
                        if (localIndex.IndexName.Equals(requiredIndex.IndexName, StringComparison.OrdinalIgnoreCase))
                        {
                            foundMatch = true;
                            break;
                        }
                    }

                    if (!foundMatch)
                        localIndexesToDrop.Add(localIndex);
                }

                foreach (Index localIndexToDrop in localIndexesToDrop)
                    localTable.Indexes.Remove(localIndexToDrop);
            }
            else
            {
                // Don't do anything with indexes that need to be dropped (i.e keep them)
                foreach (Index localIndex in localTable.Indexes)
                {
                    foundMatch = false;
                    foreach (Index newIndex in newTable.Indexes)
                    {
                        if (localIndex.IndexName.Equals(newIndex.IndexName, StringComparison.OrdinalIgnoreCase))
                        {
                            foundMatch = true;
                            break;
                        }
                    }

                    if (!foundMatch)
                        newTable.Indexes.Add(localIndex);
                }
            }


            // Keep foreign keys for tables that exist in the local database
            foreach (ForeignKey localForeignKey in localTable.ForeignKeys)
            {
                // It gets removed from localTable if it references a table or column that doesn't exist locally
                newTable.ForeignKeys.Add(localForeignKey.Clone());
            }

            // Handle adding foreign keys
            if (options.ForeignKeysAddNew)
            {
                // A required key is added only if no key with the same name, compared
                // case-insensitively, is already in the new table.
                foreach (ForeignKey requiredForeignKey in requiredTable.ForeignKeys)
                {
                    // Check if it exists already
                    foundMatch = false;
                    foreach (ForeignKey existingForeignKey in newTable.ForeignKeys)
                    {
                        if (existingForeignKey.Name.Equals(requiredForeignKey.Name, StringComparison.OrdinalIgnoreCase))
                        {
                            foundMatch = true;
                            break;
                        }
                    }
                    // If it doesn't exist, then include it because it will need to be added to the database
                    if (!foundMatch)
                        newTable.ForeignKeys.Add(requiredForeignKey);
                }
            }

            // This runs after keys are added. A key that was just added is matched again here and
            // overwritten with a copy of itself.
            if (options.ForeignKeysAdjustExisting)
            {
                foreach (ForeignKey requiredForeignKey in requiredTable.ForeignKeys)
                {
                    // Check if it exists already
                    foreach (ForeignKey localForeignKey in newTable.ForeignKeys)
                    {
                        if (localForeignKey.Name.Equals(requiredForeignKey.Name, StringComparison.OrdinalIgnoreCase))
                        {
                            // CopyFrom updates the key object in place. Local keys were copied
                            // into the new table, so the caller's local table is not changed.
                            localForeignKey.CopyFrom(AdjustForeignKey(requiredForeignKey));
                            break;
                        }
                    }
                }
            }

            // Handle removing foreign keys
            if (options.ForeignKeysRemoveOld)
            {
                List<ForeignKey> foreignKeysToRemove = new List<ForeignKey>();
                // Drops are collected first and applied afterwards, to avoid modifying
                // newTable.ForeignKeys during enumeration.
                foreach (ForeignKey localForeignKey in newTable.ForeignKeys)
                {
                    // Check if it exists already
                    foundMatch = false;
                    foreach (ForeignKey requiredForeignKey in requiredTable.ForeignKeys)
                    {
                        if (localForeignKey.Name.Equals(requiredForeignKey.Name, StringComparison.OrdinalIgnoreCase))
                        {
                            foundMatch = true;
                            break;
                        }
                    }
                    // If it doesn't exist, then put it in a list of ones to be removed from the new table
                    if (!foundMatch)
                        foreignKeysToRemove.Add(localForeignKey);
                }

                foreach (ForeignKey foreignKeyToRemove in foreignKeysToRemove)
                    newTable.ForeignKeys.Remove(foreignKeyToRemove);
            }

            return newTable;
        }

        private Column AdjustColumnSchema(Table requiredTable, Column localColumn, Column requiredColumn, ForeignKeyManager foreignKeyManager, UpgradeOptions options)
        {
            Column newColumn = new Column();
            newColumn.FieldName = requiredColumn.FieldName;
            // When ColumnsAlterDataType is set, the next branch replaces newColumn entirely. The
            // name and flag set here then apply only to the other two branches.
            newColumn.ExistsInSourceDatabase = true; // Columns that don't exist will be copied in their entirety

            // Handle changes that cannot be done by altering the columns
            if (options.ColumnsAlterDataType)
            {
                newColumn = DataType.UpgradeFieldDataType(localColumn, requiredColumn);
            }
            else if (foreignKeyManager.GetForeignKeysOnColumn(requiredTable, requiredColumn).Count > 0)
            {
                // Columns that are part of a foreign key take the required data type
                newColumn.FieldType = requiredColumn.FieldType;
                newColumn.FieldTypeParam1 = requiredColumn.FieldTypeParam1;
                newColumn.FieldTypeParam2 = requiredColumn.FieldTypeParam2;
            }
            else
            {
                newColumn.FieldType = localColumn.FieldType;
                newColumn.FieldTypeParam1 = localColumn.FieldTypeParam1;
                newColumn.FieldTypeParam2 = localColumn.FieldTypeParam2;
            }

            // Defaults
            if (options.ColumnsSetDefaultValue)
            {
                newColumn.DefaultValue = requiredColumn.DefaultValue;
                newColumn.DefaultValueConstraintName = requiredColumn.DefaultValueConstraintName;
            }
            else
            {
                newColumn.DefaultValue = localColumn.DefaultValue;
                newColumn.DefaultValueConstraintName = localColumn.DefaultValueConstraintName;
            }

            // Nullability (a nullable column is never made non-nullable)
            if (localColumn.IsNullable && !requiredColumn.IsNullable && options.ColumnsSetNullable)
                newColumn.IsNullable = true;
            else if (options.ColumnsSetNullable)
                newColumn.IsNullable = requiredColumn.IsNullable;
            else
                newColumn.IsNullable = localColumn.IsNullable;

            // Identity
            if (options.ColumnsSetIdentity)
                newColumn.IsIdentity = requiredColumn.IsIdentity;
            else
                newColumn.IsIdentity = localColumn.IsIdentity;


            // Handlers receive the adjusted column and can change it before it is returned. This
            // is the last point at which the column can be altered.
            FieldUpgradeCheck?.Invoke(this, new FieldUpgradeCheckEventArgs(requiredTable.TableName, requiredColumn.FieldName, newColumn, requiredColumn));

            return newColumn;
        }

        /// <summary>
        /// Name, uniqueness and columns are always taken from the same side, never mixed.
        /// </summary>
        private Index AdjustIndexSchema(Index localIndex, Index requiredIndex, UpgradeOptions options)
        {
            Index newIndex = new Index();

            if (options.IndexesAdjustExisting)
            {
                newIndex.IndexName = requiredIndex.IndexName;
                newIndex.IsUnique = requiredIndex.IsUnique;
                // The column list is copied into a new list, but the column name strings are
                // shared.
                newIndex.Columns.AddRange(requiredIndex.Columns);
            }
            else
            {
                newIndex.IndexName = localIndex.IndexName;
                newIndex.IsUnique = localIndex.IsUnique;
                newIndex.Columns.AddRange(localIndex.Columns);
            }

            return newIndex;
        }

        /// <summary>
        /// Builds a separate key object so that CopyFrom does not alias the required key's
        /// reference list.
        /// </summary>
        private ForeignKey AdjustForeignKey(ForeignKey requiredForeignKey)
        {
            ForeignKey adjustedForeignKey = new ForeignKey();

            adjustedForeignKey.Name = requiredForeignKey.Name;
            adjustedForeignKey.ReferencedTableName = requiredForeignKey.ReferencedTableName;
            adjustedForeignKey.DeleteAction = requiredForeignKey.DeleteAction;
            adjustedForeignKey.UpdateAction = requiredForeignKey.UpdateAction;
            // The reference list is cleared before copying, so the result holds exactly the
            // required references even if the constructor pre-fills them.
            adjustedForeignKey.References.Clear();
            foreach (ForeignKeyReference reference in requiredForeignKey.References)
                adjustedForeignKey.References.Add(reference);

            return adjustedForeignKey;
        }

        private List<string> BuildDatabaseUpgradeScript(Database localDatabase, Database requiredDatabase, List<string> changeLog, UpgradeOptions options)
        {
            List<string> updateScripts = new List<string>();
            bool foundMatch;
            // This manager is separate from the one in AdjustDatabaseSchema. It is built from the
            // local schema as it stands after that step's edits.
            ForeignKeyManager foreignKeyManager = new ForeignKeyManager(localDatabase);

            // Tables
            foreach (Table requiredTable in requiredDatabase.Tables)
            {
                foundMatch = false;
                foreach (Table localTable in localDatabase.Tables)
                {
                    if (localTable.TableName.Equals(requiredTable.TableName, StringComparison.OrdinalIgnoreCase))
                    {
                        // Every matched table contributes its scripts before any foreign keys are
                        // dropped or added below. This order is kept in the returned list.
                        updateScripts.AddRange(BuildTableUpgradeScript(localTable, requiredTable, foreignKeyManager, changeLog));
                        foundMatch = true;
                        break;
                    }
                }

                if (!foundMatch)
                {
                    // Changelog entries are upper-cased table names, or TABLE.COLUMN for column
                    // changes.
                    changeLog?.Add(requiredTable.TableName.ToUpper());
                    // New tables get their indexes in separate batches straight after the CREATE.
                    updateScripts.Add(Sql.GenerateAddTable(requiredTable, true, null, null));
                    foreach (Index index in requiredTable.Indexes)
                        updateScripts.Add(Sql.GenerateAddIndex(requiredTable, index));
                }
            }

            // Drop all foreign keys that are not in the required database
            foreach (TableKeyPair pair in foreignKeyManager.GetKeysToDrop(requiredDatabase))
                updateScripts.Add(Sql.GenerateDropForeignKey(pair.Table, pair.ForeignKey));

            // Now we need to make sure everything is prepared to add the missing foreign keys (including the indexes on those tables if need be)
            foreach (TableKeyPair pair in foreignKeyManager.GetKeysToAdd(localDatabase, requiredDatabase, options.ForeignKeysRestoreOnUnknown))
                updateScripts.Add(Sql.GenerateAddForeignKey(pair.Table, pair.ForeignKey));

            // Views
            foreach (View requiredView in requiredDatabase.Views)
            {
                foundMatch = false;
                foreach (View localView in localDatabase.Views)
                {
                    if (localView.ViewName.Equals(requiredView.ViewName, StringComparison.OrdinalIgnoreCase))
                    {
                        // View SQL is compared with ordinal string equality, so whitespace or case
                        // differences alone trigger an ALTER VIEW.
                        if (localView.ViewSql != requiredView.ViewSql)
                        {
                            changeLog?.Add(requiredView.ViewName.ToUpper());
                            updateScripts.Add(Sql.GenerateAlterView(requiredView.ViewName, requiredView.ViewSql));
                        }

                        foundMatch = true;
                    }
                }

                if (!foundMatch)
                {
                    changeLog?.Add(requiredView.ViewName.ToUpper());
                    updateScripts.Add(Sql.GenerateCreateView(requiredView.ViewName, requiredView.ViewSql));
                }
            }

            return updateScripts;
        }

        private List<string> BuildTableUpgradeScript(Table localTable, Table requiredTable, ForeignKeyManager foreignKeyManager, List<string> changeLog)
        {
            List<string> updateScript;

            // Check if a drop and recreate is required.
            // This is the case if an identity column on the old table is not correctly specified on the new table.
            // That kind of makes sense, a table with an identity column would never have that identity column removed without drop + create

            bool needsRecreate = false;

            // A change of identity cannot be made with ALTER COLUMN, so the table is rebuilt
            // instead.
            foreach (Column requiredColumn in requiredTable.Columns)
            {
                foreach (Column localColumn in localTable.Columns)
                {
                    if (localColumn.FieldName.Equals(requiredColumn.FieldName, StringComparison.OrdinalIgnoreCase))
                    {
                        if (localColumn.IsIdentity != requiredColumn.IsIdentity)
                        {
                            needsRecreate = true;
                        }
                        // Need to check for primary key columns, which are by definition not nullable.
                        // This change cannot be made either.
                        else if (localColumn.IsIdentity && localTable.PrimaryKeys.Contains(localColumn.FieldName))
                        {
                            if (!CompareColumn(localColumn, requiredColumn, true))
                                needsRecreate = true;
                        }
                    }
                }
            }

            if (needsRecreate)
            {
                // A rebuilt table is logged once under its table name, not per column.
                updateScript = BuildTableRecreateScript(localTable, requiredTable, foreignKeyManager);
                changeLog?.Add(requiredTable.TableName.ToUpper());
            }
            else
            {
                updateScript = BuildTableModifyScript(localTable, requiredTable, foreignKeyManager, changeLog);
            }

            return updateScript;
        }

        private List<string> BuildTableRecreateScript(Table localTable, Table requiredTable, ForeignKeyManager foreignKeyManager)
        {
            List<string> updateScript = new List<string>();
            List<string> tableScript = new List<string>();
            string tempName;
            List<string> localFields = new List<string>();
            List<string> uncopiedFields = new List<string>();

            // To preserve data and relationships you need to:
            //      1. Drop all foreign keys from this table
            //      2. Drop all foreign keys to this table (effectively dropping the indexes which back them)
            //      3. Create a temporary copy of this table with the proper fields and a different identity specification (but can be nullable)
            //      4. Copy all the data from the old tables to the new table
            //          a. Allow inserts of identity fields this time
            //      5. Drop the old table
            //      6. Rename the new table to the previous name
            //      7. Recreate the indexes and primary keys against the new table
            //      8. Recreate all dropped foreign keys, causing the recreation of the indexes

            // 1. Drop all foreign keys from local table
            foreach (ForeignKey fk in localTable.ForeignKeys)
            {
                updateScript.Add(Sql.GenerateDropForeignKey(localTable, fk));
                foreignKeyManager.RecordKeyDropped(localTable, fk);
            }

            // 2. Drop all foreign keys to local table
            foreach (TableKeyPair pair in foreignKeyManager.GetKeysReferencingTable(localTable))
            {
                updateScript.Add(Sql.GenerateDropForeignKey(pair.Table, pair.ForeignKey));
                foreignKeyManager.RecordKeyDropped(pair.Table, pair.ForeignKey);
            }

            // 3. Create a temporary copy of this table with the proper fields and a modified table name.
            tempName = requiredTable.TableName + "_Upg_" + Guid.NewGuid().ToString().Replace("-", "");

            // Required columns absent locally are passed as uncopiedFields, so the data copy
            // leaves them out.
            localFields.AddRange(localTable.Columns.Select(c => c.FieldName));
            foreach (Column requiredColumn in requiredTable.Columns)
            {
                if (!localFields.Contains(requiredColumn.FieldName))
                    uncopiedFields.Add(requiredColumn.FieldName);
            }

            tableScript.Add(Sql.GenerateAddTable(requiredTable, false, tempName, uncopiedFields));
            // Keeps lock escalation on the temporary table at table level while the bulk copy
            // runs.
            tableScript.Add("ALTER TABLE [" + modDatabase.EscapeTableName(tempName) + "] SET (LOCK_ESCALATION = TABLE);");

            // 4. Copy the data but keep the identity
            // 5. Drop the old table
            // 6. Rename the new table
            if (requiredTable.Columns.Any(c => c.IsIdentity))
                tableScript.Add("SET IDENTITY_INSERT [" + modDatabase.EscapeTableName(tempName) + "] ON;");
            tableScript.Add(Sql.GenerateTableDataCopy(localTable, requiredTable, true, null, tempName));
            // IDENTITY_INSERT can be ON for only one table per session, so it is switched off
            // before any later statement needs it elsewhere.
            if (requiredTable.Columns.Any(c => c.IsIdentity))
                tableScript.Add($"SET IDENTITY_INSERT [" + modDatabase.EscapeTableName(tempName) + "] OFF;");

            tableScript.Add("DROP TABLE [" + modDatabase.EscapeTableName(localTable.TableName) + "];");
            // sp_rename moves the temporary table onto the original name only after the old table
            // has been dropped.
            tableScript.Add("EXECUTE sp_rename N'" + modDatabase.EscapeTableNameForQuotedString(tempName) + "', N'" + modDatabase.EscapeTableNameForQuotedString(requiredTable.TableName) + "', 'OBJECT';");

            // 7. Recreate indexes and foreign keys.
            //    Indexes, primary and foreign keys are lost in a rename
            if (requiredTable.PrimaryKeys.Count > 0)
                tableScript.Add(Sql.GenerateAddPrimaryKeyConstraint(requiredTable));

            foreach (Index index in requiredTable.Indexes)
                tableScript.Add(Sql.GenerateAddIndex(requiredTable, index));

            // Finally, bundle everything together from the table script
            updateScript.Add(string.Join("\r\n", tableScript));

            return updateScript;
        }

        private List<string> BuildTableModifyScript(Table localTable, Table requiredTable, ForeignKeyManager foreignKeyManager, List<string> changeLog)
        {
            List<string> updateScript = new List<string>();
            bool foundMatch;
            bool primaryKeyIsChanging;

            // Primary Key
            primaryKeyIsChanging = false;
            // This checks in both directions, ignoring case. The key counts as changing if either
            // side has a column the other lacks.
            foreach (string primaryKey in requiredTable.PrimaryKeys)
            {
                foundMatch = false;
                foreach (string localPrimaryKey in localTable.PrimaryKeys)
                {
                    if (localPrimaryKey.Equals(primaryKey, StringComparison.OrdinalIgnoreCase))
                    {
                        foundMatch = true;
                        break;
                    }
                }

                if (!foundMatch)
                {
                    primaryKeyIsChanging = true;
                    break;
                }
            }

            if (!primaryKeyIsChanging)
            {
                foreach (string localPrimaryKey in localTable.PrimaryKeys)
                {
                    foundMatch = false;
                    foreach (string primaryKey in requiredTable.PrimaryKeys)
                    {
                        if (primaryKey.Equals(localPrimaryKey, StringComparison.OrdinalIgnoreCase))
                        {
                            foundMatch = true;
                            break;
                        }
                    }

                    if (!foundMatch)
                    {
                        primaryKeyIsChanging = true;
                        break;
                    }
                }
            }


            // With no local primary key there is nothing to drop. Any required key is still added
            // further down.
            if (primaryKeyIsChanging && localTable.PrimaryKeys != null && localTable.PrimaryKeys.Count > 0)
            {
                // Drop all foreign keys to local table (or at least drop the constraints, not enable the indexes)
                foreach (TableKeyPair pair in foreignKeyManager.GetKeysReferencingTable(localTable))
                {
                    updateScript.Add(Sql.GenerateDropForeignKey(pair.Table, pair.ForeignKey));
                    foreignKeyManager.RecordKeyDropped(pair.Table, pair.ForeignKey);
                }

                // Change tracking and change data capture are removed before the primary key is
                // dropped, and both are restored after the new key is added.
                if (localTable.HasChangeTracking)
                    updateScript.Add(Sql.GenerateDropChangeTracking(localTable));
                if (localTable.HasChangeDataCapture)
                    updateScript.Add(Sql.GenerateDropChangeDataCapture(localTable));

                updateScript.Add(Sql.GenerateDropPrimaryKeyConstraint(localTable));
            }
            
            var droppedKeys = new List<Column>();

            // Columns
            foreach (Column requiredColumn in requiredTable.Columns)
            {
                foundMatch = false;
                foreach (Column localColumn in localTable.Columns)
                {
                    if (localColumn.FieldName.Equals(requiredColumn.FieldName, StringComparison.OrdinalIgnoreCase))
                    {
                        // Passing true includes the default value, so a changed default alone
                        // marks the column as modified.
                        if (!CompareColumn(localColumn, requiredColumn, true))
                        {
                            changeLog?.Add(requiredTable.TableName.ToUpper() + "." + requiredColumn.FieldName.ToUpper());

                            // Drop the default
                            if (localColumn.DefaultValueConstraintName != null)
                                updateScript.Insert(0, Sql.GenerateDropDefaultConstraint(localTable, localColumn));

                            // If the column is part of the primary key and we haven't already dropped it, we need to drop it
                            if (localTable.PrimaryKeys.Contains(localColumn.FieldName) && !primaryKeyIsChanging)
                            {
                                updateScript.Insert(0, Sql.GenerateDropPrimaryKeyConstraint(localTable));

                                if (localTable.HasChangeDataCapture)
                                    updateScript.Insert(0, Sql.GenerateDropChangeDataCapture(localTable));
                                if (localTable.HasChangeTracking)
                                    updateScript.Insert(0, Sql.GenerateDropChangeTracking(localTable));

                                // Drop any foreign keys that refer to it
                                foreach (TableKeyPair pair in foreignKeyManager.GetKeysReferencingTable(localTable))
                                {
                                    updateScript.Insert(0, Sql.GenerateDropForeignKey(pair.Table, pair.ForeignKey));
                                    foreignKeyManager.RecordKeyDropped(pair.Table, pair.ForeignKey);
                                }

                                // Setting this flag makes the primary key be re-added after the
                                // column loop. It also stops a second modified key column from
                                // dropping the key again.
                                primaryKeyIsChanging = true;
                            }

                            // Passing false ignores the default. ALTER COLUMN is emitted only when
                            // the type, size, nullability or identity differs.
                            if (!CompareColumn(localColumn, requiredColumn, false))
                                updateScript.Add(Sql.GenerateAlterColumn(requiredTable, requiredColumn));
                            if (requiredColumn.DefaultValueConstraintName != null)
                                updateScript.Add(Sql.GenerateAddDefaultConstraint(requiredTable, requiredColumn));

                            // Despite the list's name, it also collects modified and added
                            // columns. Foreign keys and indexes that touch them are reconsidered
                            // below.
                            droppedKeys.Add(requiredColumn);
                        }

                        foundMatch = true;
                        break;
                    }
                }

                if (!foundMatch)
                {
                    changeLog?.Add(requiredTable.TableName.ToUpper() + "." + requiredColumn.FieldName.ToUpper());
                    // Added columns are tracked as well, so any known foreign key naming them is
                    // dropped first.
                    updateScript.Add(Convert.ToString(Sql.GenerateAddColumn(requiredTable, requiredColumn)));
                    droppedKeys.Add(requiredColumn);
                }
            }

            // Drop foreign keys that refer to dropped columns (not just modified)
            foreach (Column droppedKey in droppedKeys)
            {
                // Keys in other tables that point at a touched column are dropped ahead of the
                // ALTERs and recorded, so GetKeysToAdd can restore them.
                foreach (TableKeyPair pair in foreignKeyManager.GetKeysReferencingColumn(localTable, droppedKey))
                {
                    updateScript.Insert(0, Sql.GenerateDropForeignKey(pair.Table, pair.ForeignKey));
                    foreignKeyManager.RecordKeyDropped(pair.Table, pair.ForeignKey);
                }
                // Keys declared on this table over a touched column are dropped in the same way.
                foreach (TableKeyPair pair in foreignKeyManager.GetForeignKeysOnColumn(localTable, droppedKey))
                {
                    updateScript.Insert(0, Sql.GenerateDropForeignKey(pair.Table, pair.ForeignKey));
                    foreignKeyManager.RecordKeyDropped(pair.Table, pair.ForeignKey);
                }
            }

            // Now we actually add the primary key back in
            if (primaryKeyIsChanging && requiredTable.PrimaryKeys != null && requiredTable.PrimaryKeys.Count > 0)
            {
                updateScript.Add(Sql.GenerateAddPrimaryKeyConstraint(requiredTable));

                if (requiredTable.HasChangeTracking)
                    updateScript.Add(Sql.GenerateAddChangeTracking(requiredTable));
                if (requiredTable.HasChangeDataCapture)
                    updateScript.Add(Sql.GenerateAddChangeDataCapture(requiredTable));
            }

            // Needed for some index situations to remove dependencies
            bool columnDropped;

            // Indexes
            foreach (Index requiredIndex in requiredTable.Indexes)
            {
                foundMatch = false;

                foreach (Index localIndex in localTable.Indexes)
                {
                    if (localIndex.IndexName.Equals(requiredIndex.IndexName, StringComparison.OrdinalIgnoreCase))
                    {
                        // CompareIndex returns true when the two indexes are the same. In that
                        // case, true here means the index is left alone.
                        columnDropped = CompareIndex(localIndex, requiredIndex);

                        if (columnDropped)
                        {
                            // Check if an index column has been modified
                            foreach (Column droppedColumn in droppedKeys)
                            {
                                // An unchanged index that covers a modified column must still be
                                // rebuilt, because SQL Server will not alter a column that an
                                // index depends on.
                                if (localIndex.HasColumn(droppedColumn.FieldName))
                                {
                                    columnDropped = false;
                                    break;
                                }
                            }
                        }

                        if (!columnDropped)
                        {
                            // The drop goes to the front so it runs before the column ALTERs, and
                            // the add goes to the end so it runs after them.
                            updateScript.Insert(0, Sql.GenerateDropIndex(requiredTable, localIndex));
                            updateScript.Add(Sql.GenerateAddIndex(requiredTable, requiredIndex));
                        }

                        foundMatch = true;
                        break;
                    }
                }

                if (!foundMatch)
                    updateScript.Add(Sql.GenerateAddIndex(requiredTable, requiredIndex));
            }

            // Foreign Keys
            foreach (ForeignKey requiredForeignKey in requiredTable.ForeignKeys)
            {
                foreach (ForeignKey localFk in localTable.ForeignKeys)
                {
                    if (localFk.Name.Equals(requiredForeignKey.Name, StringComparison.OrdinalIgnoreCase))
                    {
                        // CompareForeignKey returns true when the keys match, so true here means
                        // nothing needs to change.
                        columnDropped = CompareForeignKey(localFk, requiredForeignKey);

                        // If the key is unchanged or has already been dropped, there is nothing to do
                        if (columnDropped || !foreignKeyManager.DoesKeyStillExist(localTable, localFk))
                            break;

                        // A changed key is only dropped here. Re-creating it is left to
                        // GetKeysToAdd, which sees it as missing once it is recorded as dropped.
                        updateScript.Insert(0, Sql.GenerateDropForeignKey(localTable, localFk));
                        foreignKeyManager.RecordKeyDropped(localTable, localFk);

                        break;
                    }
                }
            }

            return updateScript;
        }

        private bool CompareColumn(Column localColumn, Column requiredColumn, bool includeDefault)
        {
            string localFieldType = localColumn.FieldType;
            int? localParam1 = localColumn.FieldTypeParam1;
            int? localParam2 = localColumn.FieldTypeParam2;
            string requiredFieldType = requiredColumn.FieldType;
            int? requiredParam1 = requiredColumn.FieldTypeParam1;
            int? requiredParam2 = requiredColumn.FieldTypeParam2;

            // This handles money/decimal types if they've been explicitly set in the upgrader
            if (_ConvertMoneyToDecimal)
            {
                // With conversion on, MONEY and SMALLMONEY on either side compare as DECIMAL with
                // the configured precision and scale. Example: MONEY locally and DECIMAL(12,4)
                // required compare equal under the defaults.
                if (localFieldType.Equals("money", StringComparison.OrdinalIgnoreCase) || localFieldType.Equals("smallmoney", StringComparison.OrdinalIgnoreCase))
                {
                    localFieldType = "decimal";
                    localParam1 = _ConvertMoneyToDecimalPrecision;
                    localParam2 = _ConvertMoneyToDecimalScale;
                }
                
                if (requiredFieldType.Equals("money", StringComparison.OrdinalIgnoreCase) || requiredFieldType.Equals("smallmoney", StringComparison.OrdinalIgnoreCase))
                {
                    requiredFieldType = "decimal";
                    requiredParam1 = _ConvertMoneyToDecimalPrecision;
                    requiredParam2 = _ConvertMoneyToDecimalScale;
                }
            }


            // Type names are compared ordinally and case-sensitively, so "INT" and "int" count as
            // different types.
            if (localFieldType != requiredFieldType)
                return false;
            if (localColumn.IsIdentity != requiredColumn.IsIdentity)
                return false;
            if (localColumn.IsNullable != requiredColumn.IsNullable)
                return false;

            if (localParam1 != requiredParam1)
                return false;
            if (localParam2 != requiredParam2)
                return false;
            // The static object.Equals treats two nulls as equal and never dereferences a null
            // default.
            if (includeDefault && !Equals(localColumn.DefaultValue, requiredColumn.DefaultValue))
                return false;

            return true;
        }

        private bool CompareIndex(Index localIndex, Index requiredIndex)
        {
            if (localIndex.IsUnique != requiredIndex.IsUnique)
                return false;

            // The count check and the membership check together ignore column order, so an index
            // on (A,B) matches one on (B,A). Only the column names are compared.
            if (localIndex.Columns.Count != requiredIndex.Columns.Count)
                return false;

            foreach (string requiredColumn in requiredIndex.Columns)
            {
                if (!localIndex.Columns.Contains(requiredColumn))
                    return false;
            }

            return true;
        }

        private bool CompareForeignKey(ForeignKey localForeignKey, ForeignKey requiredForeignKey)
        {
            bool foundMatch;

            if (!localForeignKey.ReferencedTableName.Equals(requiredForeignKey.ReferencedTableName, StringComparison.OrdinalIgnoreCase))
                return false;
            if (localForeignKey.DeleteAction != requiredForeignKey.DeleteAction)
                return false;
            if (localForeignKey.UpdateAction != requiredForeignKey.UpdateAction)
                return false;

            if (localForeignKey.References.Count != requiredForeignKey.References.Count)
                return false;

            // References are checked in both directions, which makes the comparison independent of
            // order.
            foreach (ForeignKeyReference localReference in localForeignKey.References)
            {
                foundMatch = false;
                foreach (ForeignKeyReference requiredReference in requiredForeignKey.References)
                {
                    if (localReference.ChildColumn.Equals(requiredReference.ChildColumn, StringComparison.OrdinalIgnoreCase) && localReference.ReferencedColumn.Equals(requiredReference.ReferencedColumn, StringComparison.OrdinalIgnoreCase))
                    {
                        foundMatch = true;
                        break;
                    }
                }

                if (!foundMatch)
                    return false;
            }

            foreach (ForeignKeyReference requiredReference in requiredForeignKey.References)
            {
                foundMatch = false;
                foreach (ForeignKeyReference localReference in localForeignKey.References)
                {
                    if (localReference.ChildColumn.Equals(requiredReference.ChildColumn, StringComparison.OrdinalIgnoreCase) && localReference.ReferencedColumn.Equals(requiredReference.ReferencedColumn, StringComparison.OrdinalIgnoreCase))
                    {
                        foundMatch = true;
                        break;
                    }
                }

                if (!foundMatch)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Contains methods for keeping track of foreign keys and the ability to gather information about which tables are being altered and which aren't.
        /// </summary>
        private class ForeignKeyManager
        {
            /// <summary>
            /// Keeps track of the current foreign keys, updated to reflect the state after drops:
            /// i.e. when a key has been dropped it is removed from this table.
            /// </summary>
            readonly List<TableKeyPair> _knownKeys;

            /// <summary>
            /// Keeps track of all the keys that have been dropped during the operation.
            /// This is needed when tables are recreated to ensure any dropped keys that might have been included
            /// in the new table are restored.
            /// </summary>
            readonly List<TableKeyPair> _droppedKeys;

            /// <summary>
            /// Initializes a new instance of <see cref="ForeignKeyManager"/>.
            /// </summary>
            /// <param name="database"></param>
            public ForeignKeyManager(Database database)
            {
                _knownKeys = new List<TableKeyPair>();
                _droppedKeys = new List<TableKeyPair>();

                // Gather the current foreign keys
                foreach (Table table in database.Tables)
                    foreach (ForeignKey key in table.ForeignKeys)
                        _knownKeys.Add(new TableKeyPair(table, key));
            }

            #region Keeping Track

            public void RecordKeyDropped(Table table, ForeignKey foreignKey)
            {
                // The method returns as soon as it removes a pair. Continuing to enumerate
                // _knownKeys after removing from it would throw.
                foreach (TableKeyPair pair in _knownKeys)
                {
                    // Keys are identified by table name plus key name, both compared
                    // case-insensitively, not by object identity.
                    if (pair.Table.TableName.Equals(table.TableName, StringComparison.OrdinalIgnoreCase) && pair.ForeignKey.Name.Equals(foreignKey.Name, StringComparison.OrdinalIgnoreCase))
                    {
                        _knownKeys.Remove(pair);
                        _droppedKeys.Add(pair);
                        return;
                    }
                }
            }

            public bool DoesKeyStillExist(Table table, ForeignKey foreignKey)
            {
                foreach (TableKeyPair pair in _knownKeys)
                {
                    if (pair.Table.TableName.Equals(table.TableName, StringComparison.OrdinalIgnoreCase) && pair.ForeignKey.Name.Equals(foreignKey.Name, StringComparison.OrdinalIgnoreCase))
                        return true;
                }

                return false;
            }

            public List<ForeignKey> GetCurrentKeysOnTable(Table table)
            {
                List<ForeignKey> returnValue = new List<ForeignKey>();

                foreach (TableKeyPair pair in _knownKeys)
                    if (pair.Table.TableName.Equals(table.TableName, StringComparison.OrdinalIgnoreCase))
                        returnValue.Add(pair.ForeignKey);

                return returnValue;
            }


            #endregion

            #region Checking for Keys that Reference Tables

            public List<TableKeyPair> GetKeysReferencingTable(Table table)
            {
                List<TableKeyPair> returnValue = new List<TableKeyPair>();

                foreach (TableKeyPair pair in _knownKeys)
                {
                    if (pair.ForeignKey.ReferencedTableName.Equals(table.TableName, StringComparison.OrdinalIgnoreCase))
                    {
                        // The inner loop always breaks on its first pass. A referencing key is
                        // therefore returned once, provided it has at least one reference.
                        foreach (ForeignKeyReference reference in pair.ForeignKey.References)
                        {
                            if (returnValue.Contains(pair))
                                break;

                            returnValue.Add(pair);

                            break; // Got the foreign key - now move to the next one
                        }
                    }
                }
                return returnValue;
            }

            public List<TableKeyPair> GetKeysReferencingColumn(Table table, Column column)
            {
                List<TableKeyPair> returnValue = new List<TableKeyPair>();

                foreach (TableKeyPair pair in _knownKeys)
                {
                    if (pair.ForeignKey.ReferencedTableName.Equals(table.TableName, StringComparison.OrdinalIgnoreCase))
                    {
                        foreach (ForeignKeyReference reference in pair.ForeignKey.References)
                        {
                            if (reference.ReferencedColumn.Equals(column.FieldName, StringComparison.OrdinalIgnoreCase))
                            {
                                if (returnValue.Contains(pair))
                                    break;

                                returnValue.Add(pair);

                                break; // Got the foreign key - now move to the next one
                            }
                        }
                    }
                }
                return returnValue;
            }

            public List<TableKeyPair> GetForeignKeysOnColumn(Table table, Column column)
            {
                List<TableKeyPair> returnValue = new List<TableKeyPair>();

                foreach (TableKeyPair pair in _knownKeys)
                {
                    if (pair.Table.TableName.Equals(table.TableName, StringComparison.OrdinalIgnoreCase))
                    {
                        foreach (ForeignKeyReference reference in pair.ForeignKey.References)
                        {
                            if (reference.ChildColumn.Equals(column.FieldName, StringComparison.OrdinalIgnoreCase))
                            {
                                if (returnValue.Contains(pair))
                                    break;

                                returnValue.Add(pair);

                                break; // Got the foreign key - now move to the next one
                            }
                        }
                    }
                }

                return returnValue;
            }

            #endregion

            /// <summary>
            /// Gets a list of all the known tables reported to the foreign key manager.
            /// </summary>
            /// <returns></returns>
            public List<string> GetKnownTables()
            {
                List<string> returnValue = new List<string>();
                foreach (TableKeyPair pair in _knownKeys)
                {
                    // Names are lower-cased so that differently cased spellings are listed once.
                    if (!returnValue.Contains(pair.Table.TableName.ToLower()))
                        returnValue.Add(pair.Table.TableName.ToLower());
                }
                return returnValue;
            }

            /// <summary>
            /// Gets a list of all the keys that are to be dropped because they do not exist in the target database not the local database.
            /// </summary>
            /// <param name="requiredDatabase">The required database.</param>
            /// <returns></returns>
            public List<TableKeyPair> GetKeysToDrop(Database requiredDatabase)
            {
                List<string> matchLocalTablesTo = new List<string>();
                List<TableKeyPair> requiredDatabaseKeysThatExistLocally = new List<TableKeyPair>();
                bool foundMatch;
                List<TableKeyPair> returnValue = new List<TableKeyPair>();

                // Gather the tables and keys of the required database
                foreach (Table table in requiredDatabase.Tables)
                {
                    matchLocalTablesTo.Add(table.TableName.ToLower());
                    foreach (ForeignKey key in table.ForeignKeys)
                    {
                        requiredDatabaseKeysThatExistLocally.Add(new TableKeyPair(table, key));
                    }
                }

                // Only keys on tables that also exist in the required schema are considered. Keys
                // on tables absent from it are never dropped here.
                foreach (TableKeyPair currentPair in _knownKeys)
                {
                    if (matchLocalTablesTo.Contains(currentPair.Table.TableName.ToLower()))
                    {
                        foundMatch = false;
                        foreach (TableKeyPair requiredPair in requiredDatabaseKeysThatExistLocally)
                        {
                            if (currentPair.Table.TableName.Equals(requiredPair.Table.TableName, StringComparison.OrdinalIgnoreCase) && currentPair.ForeignKey.Name.Equals(requiredPair.ForeignKey.Name, StringComparison.OrdinalIgnoreCase))
                            {
                                foundMatch = true;
                                break;
                            }
                        }

                        // If we didn't find it in the list, add to the ones to drop
                        if (!foundMatch)
                            returnValue.Add(currentPair);
                    }
                }

                return returnValue;
            }

            /// <summary>
            /// Gets a list of keys that should be added back to the database.
            /// </summary>
            /// <param name="localDatabase">The current database.</param>
            /// <param name="requiredDatabase">The required database.</param>
            /// <param name="includeUnknownDropped">Whether to include things that we are currently missing that we don't know exist in the required database or not.</param>
            /// <returns></returns>
            public List<TableKeyPair> GetKeysToAdd(Database localDatabase, Database requiredDatabase, bool includeUnknownDropped)
            {
                List<string> matchLocalTablesTo = new List<string>();
                List<TableKeyPair> requiredDatabaseKeys = new List<TableKeyPair>();
                bool foundMatch;
                List<TableKeyPair> returnValue = new List<TableKeyPair>();
                Table refTable;
                Table localTable;

                // Gather the tables and keys of the required database
                foreach (Table table in requiredDatabase.Tables)
                {
                    matchLocalTablesTo.Add(table.TableName.ToLower());
                    foreach (ForeignKey key in table.ForeignKeys)
                    {
                        requiredDatabaseKeys.Add(new TableKeyPair(table, key));
                    }
                }

                // Gather a list of all the keys that we need that don't exist anymore
                foreach (TableKeyPair requiredPair in requiredDatabaseKeys)
                {
                    foundMatch = false;

                    // First check if the key exists already (meaning it doesn't need adding)
                    foreach (TableKeyPair currentPair in _knownKeys)
                    {
                        if (currentPair.Table.TableName.Equals(requiredPair.Table.TableName, StringComparison.OrdinalIgnoreCase) && currentPair.ForeignKey.Name.Equals(requiredPair.ForeignKey.Name, StringComparison.OrdinalIgnoreCase))
                        {
                            foundMatch = true;
                            break;
                        }
                    }

                    // Then we check if all the fields involved in the table already exist.  If not, we shouldn't add it (because an ADD would fail because table/column doesn't exist)
                    if (!foundMatch)
                    {
                        // Check if the table that is being referenced exists already, and that all columns have been added to it.
                        // Only if all these exist should we add the foreign key
                        refTable = requiredDatabase.GetTable(requiredPair.ForeignKey.ReferencedTableName);
                        if (refTable != null)
                        {
                            foreach (ForeignKeyReference reference in requiredPair.ForeignKey.References)
                            {
                                Column col = refTable.GetField(reference.ReferencedColumn);

                                // A referenced column flagged as not existing in the source cannot
                                // be the target of a key. That key is skipped rather than emitted
                                // as a failing ADD.
                                if (col == null || !col.ExistsInSourceDatabase)
                                {
                                    foundMatch = true;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            foundMatch = true;
                        }
                    }

                    // Check if the local database table that the FK exists on exists.
                    // If so, it must have all the referenced columns added.
                    if (!foundMatch)
                    {
                        // This looks up the adjusted required schema, where ExistsInSourceDatabase
                        // tells whether the child column will be present.
                        localTable = requiredDatabase.GetTable(requiredPair.Table.TableName);
                        if (localTable != null)
                        {
                            var references = requiredPair.ForeignKey.References;
                            foreach (ForeignKeyReference reference in references)
                            {
                                Column col = localTable.GetField(reference.ChildColumn);

                                if (col == null || !col.ExistsInSourceDatabase)
                                {
                                    foundMatch = true;
                                    break;
                                }
                            }
                        }
                        // If the foreign key doesn't match to a table (i.e. wrote during a table drop) then exclude the key also
                        else
                        {
                            foundMatch = true;
                        }
                    }

                    // If we didn't find it in the list, add to the ones we need adding
                    if (!foundMatch)
                        returnValue.Add(requiredPair);
                }

                // Restores keys that were dropped while building the script even though the
                // required schema does not list them.
                if (includeUnknownDropped)
                {
                    // If the table doesn't exist in the required schema, but contains the foreign key, add it back
                    foreach (TableKeyPair droppedPair in _droppedKeys)
                    {
                        if (!matchLocalTablesTo.Contains(droppedPair.Table.TableName.ToLower()))
                        {
                            // Keys on tables outside the required schema are restored only if that
                            // table still exists locally.
                            if (localDatabase.GetTable(droppedPair.Table.TableName) != null)
                            {
                                // Contains uses reference equality here, because TableKeyPair does
                                // not override Equals.
                                if (!returnValue.Contains(droppedPair))
                                    returnValue.Add(droppedPair);
                            }
                        }
                    }

                    // Or if the table exists in the required schema, but not the foreign key, but it does exist locally, add it
                    foreach (TableKeyPair droppedPair in _droppedKeys)
                    {
                        if (matchLocalTablesTo.Contains(droppedPair.Table.TableName.ToLower()))
                        {
                            Table requiredTable = requiredDatabase.GetTable(droppedPair.Table.TableName);
                            localTable = localDatabase.GetTable(droppedPair.Table.TableName);

                            // The key must still be declared on the local table. Keys removed from
                            // it during adjustment are not restored.
                            if (requiredTable != null && localTable != null && localTable.GetForeignKey(droppedPair.ForeignKey.Name) != null)
                            {
                                if (!returnValue.Contains(droppedPair))
                                    returnValue.Add(droppedPair);
                            }
                        }
                    }
                }

                return returnValue;
            }
        }

        /// <summary>
        /// Pairs a table with one of its foreign keys, so that keys can be identified by the owning
        /// table name plus the key name.
        /// </summary>
        private class TableKeyPair
        {
            public Table Table;
            public ForeignKey ForeignKey;


            public TableKeyPair(Table table, ForeignKey foreignKey)
            {
                this.Table = table;
                this.ForeignKey = foreignKey;
            }


            /// <summary>
            /// Matches compares by name, case-insensitively, unlike the reference equality that
            /// List.Contains applies to these pairs.
            /// </summary>
            public bool Matches(TableKeyPair other)
            {
                return Table.TableName.Equals(other.Table.TableName, StringComparison.OrdinalIgnoreCase) && ForeignKey.Name.Equals(other.ForeignKey.Name, StringComparison.OrdinalIgnoreCase);
            }
        }
    }
}
