/*
 * Filters the data rows of a worksheet-style database range against a criteria range and yields
 * one field's cell from each matching row. The constructor resolves the field to a column index.
 * It also compiles the criteria range into lists of conditions, one list per criteria row.
 * MoveNext then advances a shared row cursor past the header row and stops at each row where every
 * condition in at least one list holds; Current reads that row's cell. When the field cannot be
 * resolved, or a criteria header names no database column, the condition lists stay null and
 * MoveNext finds nothing.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Functions
{
    internal class DatabaseIterator
    {
        private readonly CalcReferenceBase database;
        /// <summary>
        /// Cursor into the database. Row 0 is the header, so the cursor starts and resets there,
        /// and MoveNext moves it onto data rows.
        /// </summary>
        private int row;
        /// <summary>
        /// Zero-based database column of the requested field, or -1 when no field was given or it
        /// failed to resolve.
        /// </summary>
        private readonly int column;
        private readonly CalcError error;
        /// <summary>
        /// The outer list is OR-ed, with one entry per non-empty criteria row; each inner list is
        /// AND-ed. Null means no row can match.
        /// </summary>
        private readonly List<List<CriteriaColumn>> criteriaRows;

        public CalcError Error => error;

        public CalcValue Current
        {
            get
            {
                // With no field, the current row index itself is returned as the value.
                if (column < 0)
                    return new CalcValue { NumberValue = row };
                return database.GetCell(row, column);
            }
        }

        public DatabaseIterator(CalcReferenceBase database, CalcValue? field, CalcReferenceBase criteria)
        {
            this.database = database;

            if (!field.HasValue)
            {
                column = -1;
            }
            else
            {
                CalcValue fieldValue = field.Value;
                if (fieldValue.RawType == ValueKind2.Number)
                {
                    // A numeric field is 1-based: 2 selects column index 1, and truncation means
                    // 2.9 does too.
                    column = (int)fieldValue.NumberValue - 1;
                }
                else if (fieldValue.RawType == ValueKind2.Logical)
                {
                    // TRUE picks the first column; FALSE resolves to no column.
                    column = fieldValue.LogicalValue ? 0 : -1;
                }
                else if (fieldValue.RawType == ValueKind2.Text)
                {
                    string fieldName = fieldValue.GetText(database.Context);
                    column = FindColumn(database, fieldName);
                }
                else
                {
                    column = -1;
                }

                // A field outside the database width sets #VALUE! and leaves criteriaRows null, so
                // MoveNext returns false at once.
                if (column < 0 || column >= database.ColumnCount)
                {
                    error = CalcError.Value;
                    column = -1;
                    return;
                }
            }

            this.criteriaRows = new List<List<CriteriaColumn>>();

            // Maps each criteria column to the database column whose header matches its own
            // header; blank or error headers map to -1.
            var fields = new int[criteria.ColumnCount];
            for (int col = 0; col < criteria.ColumnCount; col++)
            {
                CalcValue header = criteria.GetCell(0, col);
                if (header.RawType == ValueKind2.Empty || header.RawType == ValueKind2.Error)
                {
                    fields[col] = -1;
                    continue;
                }

                CalcError headerError = CalcError.None;
                string fieldName = ValueConversion.ToText(header, ref headerError, database.Context, database.Calc);

                int index = FindColumn(database, fieldName);
                fields[col] = index;
            }

            for (int r = 1; r < criteria.RowCount; r++)
            {
                List<CriteriaColumn> conditions = new List<CriteriaColumn>();

                for (int fieldIndex = 0; fieldIndex < criteria.ColumnCount; fieldIndex++)
                {
                    CalcValue fieldCriteria = criteria.GetCell(r, fieldIndex);
                    if (fieldCriteria.RawType == ValueKind2.Empty)
                        continue;

                    // A condition under a header that matched no database column makes the whole
                    // criteria unusable, so iteration yields no rows.
                    if (fields[fieldIndex] < 0)
                    {
                        //Field not found
                        this.criteriaRows = null;
                        return;
                    }

                    // Each non-empty criteria cell is parsed into an operator and a comparison
                    // value.
                    ValueConversion.ParseCriteria(database.Context, fieldCriteria, out var op, out var value, database.Calc, true);

                    var condition = new CriteriaColumn
                    {
                        ColumnIndex = fields[fieldIndex],
                        CompareType = op,
                        CompareValue = value
                    };
                    conditions.Add(condition);
                }

                // A criteria row whose cells are all empty adds no list.
                if (conditions.Count > 0)
                    this.criteriaRows.Add(conditions);
            }
        }

        /// <summary>
        /// Returns the first column whose row-0 header text equals name under an ordinal,
        /// case-insensitive comparison, or -1.
        /// </summary>
        private int FindColumn(CalcReferenceBase table, string name)
        {
            for (int col = 0; col < table.ColumnCount; col++)
            {
                CalcValue header = table.GetCell(0, col);
                CalcError headerError = CalcError.None;
                if (string.Equals(ValueConversion.ToText(header, ref headerError, table.Context, table.Calc), name, StringComparison.OrdinalIgnoreCase))
                    return col;
            }

            return -1;
        }

        public void Reset()
        {
            row = 0;
        }

        public bool MoveNext()
        {
            if (criteriaRows == null)
                return false;

            var settings = database.Context;

            int maxRow = database.RowCount;

            // Steps past the row returned last, or past the header on the first call, before
            // testing.
            row++;
            for (; row < maxRow; row++)
            {
                foreach (List<CriteriaColumn> conditions in criteriaRows)
                {
                    bool rowMatch = true;

                    foreach (CriteriaColumn cond in conditions)
                    {
                        CalcValue cell = database.GetCell(row, cond.ColumnIndex);

                        if (!CriteriaEvaluator.MatchCriteria(settings, cell, cond.CompareType, cond.CompareValue, database.Owner.Culture))
                        {
                            rowMatch = false;
                            break;
                        }
                    }

                    if (rowMatch)
                        return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// One compiled condition: a database column index, a comparison operator and an operand, as
    /// produced by ParseCriteria and tested by CriteriaEvaluator.MatchCriteria.
    /// </summary>
    internal class CriteriaColumn
    {
        public int ColumnIndex;           //field
        public CompareOp CompareType;     //operator
        public object CompareValue;       //value
    }
}
