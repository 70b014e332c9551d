/*
 * Presents a Table as a page-level object by forwarding summary, padding, spacing, border, rule,
 * row and column access to that table, its attributes and its BaseTable. Only the bounds rectangle
 * is stored locally. Layout calls also go to the BaseTable, so property changes can be batched
 * between SuspendLayout and ResumeLayout.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;

namespace GrapeCity.QuaveRen.Document.Section
{
    public class PageTable
    {
        /// <summary>
        /// Held only by this wrapper and never passed to the wrapped table.
        /// </summary>
        private RectangleF bounds;
        private Table table;
        internal PageTable(Table table)
        {
            this.table = table;
        }
        #region Properties
        [Category("Data")]
        public string Summary
        {
            get
            {
                return table.Attributes.Summary;
            }
            set
            {
                table.Attributes.Summary = value;
            }
        }
        [Category("Data")]

        public float CellPadding
        {
            get
            {
                return table.Attributes.CellPadding.Value;
            }
            set
            {
                // A value of -1 switches the unit to Auto and leaves Value unchanged, so the
                // getter then returns the earlier numeric value rather than -1.
                if (value == -1f)
                {
                    table.Attributes.CellPadding.Type = UnitType.Auto;
                    return;
                }
                // Any other value is stored as inches, so setting 0.25 gives Value 0.25 with Type
                // Inches.
                table.Attributes.CellPadding.Value = value;
                table.Attributes.CellPadding.Type = UnitType.Inches;
            }
        }
        [DefaultValue(-1)]
        [Category("Data")]

        public float CellSpacing
        {
            get
            {
                return table.Attributes.CellSpacing.Value;
            }
            set
            {
                // Same -1 rule as CellPadding: Auto keeps the previous Value.
                if (value == -1f)
                {
                    table.Attributes.CellSpacing.Type = UnitType.Auto;
                    return;
                }
                table.Attributes.CellSpacing.Value = value;
                table.Attributes.CellSpacing.Type = UnitType.Inches;
            }
        }
        [Category("Appearance")]

        public Border Rules
        {
            get
            {
                return table.Attributes.Rules;
            }
            set
            {
                table.Attributes.Rules = value;
            }
        }
        [Category("Appearance")]

        public Border Border
        {
            get
            {
                return table.Attributes.Border;
            }
            set
            {
                table.Attributes.Border = value;
            }
        }
        public TableAttributes Attributes
        {
            get
            {
                return table.Attributes;
            }
        }
        public RowCollection Rows
        {
            get
            {
                return table.Rows;
            }
        }
        public ColumnCollection Columns
        {
            get
            {
                // Columns come from the BaseTable, while Rows come directly from the wrapped
                // table.
                return table.BaseTable.Columns;
            }
        }
        public RectangleF Bounds
        {
            get
            {
                return bounds;
            }
            set
            {
                bounds = value;
            }
        }
        /// <summary>
        /// Write-only, replacing the table's border line list with the given one.
        /// </summary>
        public ArrayList BorderLines
        {
            set
            {
                table.BorderLines = value;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Call ResumeLayout afterwards so that the deferred layout is carried out.
        /// </summary>
        public void SuspendLayout()
        {
            table.BaseTable.SuspendLayout();
        }
        public void ResumeLayout()
        {
            table.BaseTable.ResumeLayout();
            // An explicit layout pass follows the resume so that changes made while suspended are
            // applied immediately.
            table.BaseTable.PerformLayout();
        }
        public void PerformLayout()
        {
            table.BaseTable.PerformLayout();
        }
        #endregion
    }
}
