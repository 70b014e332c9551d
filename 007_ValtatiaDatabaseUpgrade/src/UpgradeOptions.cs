/*
 * Holds seventeen independent on/off switches for an upgrade run, grouped by kind of object:
 * tables, columns, primary keys, foreign keys, indexes and views. Each property is a plain get/set
 * over its own private field. There is no validation and no link between flags, so any combination
 * can be set. The constructor fills in defaults, so a new instance already describes a complete
 * configuration with no further calls.
 */
namespace Valtatia.DatabaseUpgrade
{
    public class UpgradeOptions
    {
        /// <summary>
        /// Backing fields, one per switch. They change only through the property setters, which the
        /// constructor also uses.
        /// </summary>
        private bool _TablesAddNew;
        private bool _ColumnsAddNew;
        private bool _ColumnsAlterDataType;
        private bool _ColumnsSetDefaultValue;
        private bool _ColumnsSetNullable;
        private bool _ColumnsSetIdentity;
        private bool _PrimaryKeysAddNew;
        private bool _PrimaryKeysRemoveOld;
        private bool _ForeignKeysAddNew;
        private bool _ForeignKeysAdjustExisting;
        private bool _ForeignKeysRemoveOld;
        private bool _ForeignKeysRestoreOnUnknown;
        private bool _IndexesAddNew;
        private bool _IndexesAdjustExisting;
        private bool _IndexesRemoveOld;
        private bool _ViewsAddNew;
        private bool _ViewsAdjustExisting;

        /// <summary>
        /// Defaults turn on every table, column, primary-key and view switch, plus adding and
        /// adjusting indexes. All four foreign-key switches and IndexesRemoveOld start off, and
        /// callers opt into them by setting the properties after construction.
        /// </summary>
        public UpgradeOptions()
        {
            this.TablesAddNew = true;
            this.ColumnsAddNew = true;
            this.ColumnsAlterDataType = true;
            this.ColumnsSetDefaultValue = true;
            this.ColumnsSetNullable = true;
            this.ColumnsSetIdentity = true;
            this.PrimaryKeysAddNew = true;
            this.PrimaryKeysRemoveOld = true;
            // Every foreign-key switch, ForeignKeysRestoreOnUnknown included, is off by default. A
            // caller must enable each one it needs; turning on one does not turn on the others.
            this.ForeignKeysAddNew = false;
            this.ForeignKeysAdjustExisting = false;
            this.ForeignKeysRemoveOld = false;
            this.ForeignKeysRestoreOnUnknown = false;
            this.IndexesAddNew = true;
            this.IndexesAdjustExisting = true;
            // Removing indexes is opt-in, unlike adding and adjusting them, which default to true.
            this.IndexesRemoveOld = false;
            this.ViewsAddNew = true;
            this.ViewsAdjustExisting = true;
        }

        /// <summary>
        /// Like every property in this class, a direct read and write of its backing field with no
        /// side effects or checks.
        /// </summary>
        public bool TablesAddNew
        {
            get
            {
                return this._TablesAddNew;
            }
            set
            {
                this._TablesAddNew = value;
            }
        }

        public bool ColumnsAddNew
        {
            get
            {
                return this._ColumnsAddNew;
            }
            set
            {
                this._ColumnsAddNew = value;
            }
        }

        public bool ColumnsAlterDataType
        {
            get
            {
                return this._ColumnsAlterDataType;
            }
            set
            {
                this._ColumnsAlterDataType = value;
            }
        }

        public bool ColumnsSetDefaultValue
        {
            get
            {
                return this._ColumnsSetDefaultValue;
            }
            set
            {
                this._ColumnsSetDefaultValue = value;
            }
        }

        public bool ColumnsSetNullable
        {
            get
            {
                return this._ColumnsSetNullable;
            }
            set
            {
                this._ColumnsSetNullable = value;
            }
        }

        public bool ColumnsSetIdentity
        {
            get
            {
                return this._ColumnsSetIdentity;
            }
            set
            {
                this._ColumnsSetIdentity = value;
            }
        }

        /// <summary>
        /// The two primary-key switches both default to true, so adding and removing keys are on
        /// together unless a caller clears one.
        /// </summary>
        public bool PrimaryKeysAddNew
        {
            get
            {
                return this._PrimaryKeysAddNew;
            }
            set
            {
                this._PrimaryKeysAddNew = value;
            }
        }

        public bool PrimaryKeysRemoveOld
        {
            get
            {
                return this._PrimaryKeysRemoveOld;
            }
            set
            {
                this._PrimaryKeysRemoveOld = value;
            }
        }

        /// <summary>
        /// Four foreign-key switches follow; each is independent, and none defaults to true.
        /// </summary>
        public bool ForeignKeysAddNew
        {
            get
            {
                return this._ForeignKeysAddNew;
            }
            set
            {
                this._ForeignKeysAddNew = value;
            }
        }

        public bool ForeignKeysAdjustExisting
        {
            get
            {
                return this._ForeignKeysAdjustExisting;
            }
            set
            {
                this._ForeignKeysAdjustExisting = value;
            }
        }

        public bool ForeignKeysRemoveOld
        {
            get
            {
                return this._ForeignKeysRemoveOld;
            }
            set
            {
                this._ForeignKeysRemoveOld = value;
            }
        }

        public bool ForeignKeysRestoreOnUnknown
        {
            get
            {
                return this._ForeignKeysRestoreOnUnknown;
            }
            set
            {
                this._ForeignKeysRestoreOnUnknown = value;
            }
        }

        /// <summary>
        /// Three index switches follow; only IndexesRemoveOld defaults to false.
        /// </summary>
        public bool IndexesAddNew
        {
            get
            {
                return this._IndexesAddNew;
            }
            set
            {
                this._IndexesAddNew = value;
            }
        }

        public bool IndexesAdjustExisting
        {
            get
            {
                return this._IndexesAdjustExisting;
            }
            set
            {
                this._IndexesAdjustExisting = value;
            }
        }

        public bool IndexesRemoveOld
        {
            get
            {
                return this._IndexesRemoveOld;
            }
            set
            {
                this._IndexesRemoveOld = value;
            }
        }

        /// <summary>
        /// The two view switches come last and both default to true; no switch exists for removing
        /// views.
        /// </summary>
        public bool ViewsAddNew
        {
            get
            {
                return this._ViewsAddNew;
            }
            set
            {
                this._ViewsAddNew = value;
            }
        }

        public bool ViewsAdjustExisting
        {
            get
            {
                return this._ViewsAdjustExisting;
            }
            set
            {
                this._ViewsAdjustExisting = value;
            }
        }
    }
}
