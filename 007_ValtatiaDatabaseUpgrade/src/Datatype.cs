/*
 * Checks whether one database column type can be carried into another, and builds a merged column
 * definition when a local column has to be reconciled with a required one. Three static tables
 * drive it: a list of compatible target types for each type, a list of DataType records built from
 * those lists, and a table of widening paths with optional default size parameters. Static
 * initializers run top to bottom, so the compatibility dictionary exists before GetDataTypes reads
 * it, and the lookup is built from the finished list. AreColumnsCompatible uses only the lookup.
 * UpgradeFieldDataType uses the upgrade table through GetUpgradePath and merges sizes with
 * GetBestSize and GetBestSizeNoMax. Table keys and names are all uppercase, and input type names
 * are uppercased before each table lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.DatabaseUpgrade;

/// <summary>
/// Describes one type name: its category, the uppercase names it is compatible with, and whether it
/// takes a size parameter. Instances come only from GetDataTypes through the private constructor,
/// so the set of known types is fixed once the class is initialized.
/// </summary>
internal class DataType
{
    /// <summary>
    /// A category is given to each entry in GetDataTypes. This class never branches on it, and
    /// callers read it through Category.
    /// </summary>
    public enum CategoryEnum
    {
        TypeInteger,
        TypeDecimal,
        TypeBinary,
        TypeBoolean,
        TypeString,
        TypeDate,
        TypeTime,
        TypeDateTime,
        TypeXml,
        TypeRowVersion,
        TypeGuid
    }

    /// <summary>
    /// One step in a widening path: the type a source may be widened to, plus optional size
    /// parameters that UpgradeFieldDataType merges with a column's own parameters. A null parameter
    /// means no default; MONEY's DECIMAL entry, for example, carries 18 and 4.
    /// </summary>
    private class UpgradeTarget
    {
        private string _TargetDataType;

        private int? _TypeParam1;

        private int? _TypeParam2;

        public string TargetDataType => _TargetDataType;

        public int? TypeParam1 => _TypeParam1;

        public int? TypeParam2 => _TypeParam2;

        public UpgradeTarget(string strTargetDataType, int? intTypeParam1 = null, int? intTypeParam2 = null)
        {
            _TargetDataType = strTargetDataType;
            _TypeParam1 = intTypeParam1;
            _TypeParam2 = intTypeParam2;
        }
    }

    /// <summary>
    /// The type name as given to the constructor; it is the lookup key, so it has to be uppercase
    /// to match the uppercased queries.
    /// </summary>
    private string _DataType;

    private CategoryEnum _Category;

    /// <summary>
    /// Built as a new list from the compatibility array. AreColumnsCompatible tests membership with
    /// a case-sensitive Contains, so entries must be uppercase.
    /// </summary>
    private List<string> _IsCompatibleWith;

    /// <summary>
    /// True only when the constructor received a parameter maximum above the -2 default; the
    /// character types pass -1, which still counts as having a parameter.
    /// </summary>
    private bool _HasParam;

    /// <summary>
    /// Holds whatever was passed in, including -2 when no parameter applies, so check HasParam
    /// before relying on it.
    /// </summary>
    private int _ParamMax;

    /// <summary>
    /// Declared first because static initializers run in textual order and GetDataTypes indexes
    /// this dictionary; moved below __dataTypes, that call would see null and the type initializer
    /// would fail.
    /// </summary>
    private static readonly Dictionary<string, string[]> __compatibilityByType = GetCompatibilityDictionary();

    /// <summary>
    /// Every name used to build this list must be a key of the compatibility dictionary, or the
    /// indexer throws KeyNotFoundException during type initialization.
    /// </summary>
    private static readonly List<DataType> __dataTypes = GetDataTypes();

    /// <summary>
    /// Keyed by exact Name. A missing key gives an empty sequence rather than an exception, which
    /// AreColumnsCompatible relies on; if a name were ever duplicated, FirstOrDefault would pick
    /// the earlier entry.
    /// </summary>
    private static readonly ILookup<string, DataType> __dataTypesLookup = __dataTypes.ToLookup(dt => dt.Name);

    /// <summary>
    /// Keyed by uppercase source type, with each array listing the wider types that source may move
    /// to, searched in order by GetUpgradePath. No pair in the table appears in both directions,
    /// which keeps the two path checks in UpgradeFieldDataType from both firing.
    /// </summary>
    private static readonly Dictionary<string, UpgradeTarget[]> __upgradePathByType = GetUpgradePathDictionary();

    public string Name => _DataType;

    public CategoryEnum Category => _Category;

    public List<string> IsCompatibleWith => _IsCompatibleWith;

    public bool HasParam => _HasParam;

    public int ParamMax => _ParamMax;

    private static Dictionary<string, string[]> GetCompatibilityDictionary()
    {
        // Each key's array names the types a value of that key can be carried into, including the
        // key itself. Names such as IMAGE, TEXT and NTEXT appear only as destinations and have no
        // DataType entry, so they never match as a source. The explicit array lengths must equal
        // the element counts or the initializer does not compile.
        Dictionary<string, string[]> dictionary = new()
        {
            {
                "BIGINT",
                new string[20]
                {
                    "BIGINT", "BINARY", "BIT", "CHAR", "DATETIME", "DECIMAL", "FLOAT", "INT", "MONEY", "NCHAR",
                    "NUMERIC", "NVARCHAR", "REAL", "SMALLDATETIME", "SMALLINT", "SMALLMONEY", "TINYINT", "VARBINARY", "VARCHAR", "TIMESTAMP"
                }
            },
            {
                "BINARY",
                new string[25]
                {
                    "BIGINT", "BINARY", "BIT", "CHAR", "DATE", "DATETIME", "DATETIME2", "DATETIMEOFFSET", "DECIMAL", "IMAGE",
                    "INT", "MONEY", "NCHAR", "NUMERIC", "NVARCHAR", "SMALLDATETIME", "SMALLINT", "SMALLMONEY", "TIME", "TINYINT",
                    "UNIQUEIDENTIFIER", "VARBINARY", "VARCHAR", "XML", "TIMESTAMP"
                }
            },
            {
                "BIT",
                new string[20]
                {
                    "BIGINT", "BINARY", "BIT", "CHAR", "DATETIME", "DECIMAL", "FLOAT", "INT", "MONEY", "NCHAR",
                    "NUMERIC", "NVARCHAR", "REAL", "SMALLDATETIME", "SMALLINT", "SMALLMONEY", "TINYINT", "VARBINARY", "VARCHAR", "TIMESTAMP"
                }
            },
            {
                "CHAR",
                new string[29]
                {
                    "BIGINT", "BINARY", "BIT", "CHAR", "DATE", "DATETIME", "DATETIME2", "DATETIMEOFFSET", "DECIMAL", "FLOAT",
                    "IMAGE", "INT", "MONEY", "NCHAR", "NTEXT", "NUMERIC", "NVARCHAR", "REAL", "SMALLDATETIME", "SMALLINT",
                    "SMALLMONEY", "TEXT", "TIME", "TINYINT", "UNIQUEIDENTIFIER", "VARBINARY", "VARCHAR", "XML", "TIMESTAMP"
                }
            },
            {
                "DATE",
                new string[11]
                {
                    "BINARY", "CHAR", "DATE", "DATETIME", "DATETIME2", "DATETIMEOFFSET", "NCHAR", "NVARCHAR", "SMALLDATETIME", "VARBINARY",
                    "VARCHAR"
                }
            },
            {
                "DATETIME",
                new string[24]
                {
                    "BIGINT", "BINARY", "BIT", "CHAR", "DATE", "DATETIME", "DATETIME2", "DATETIMEOFFSET", "DECIMAL", "FLOAT",
                    "INT", "MONEY", "NCHAR", "NUMERIC", "NVARCHAR", "REAL", "SMALLDATETIME", "SMALLINT", "SMALLMONEY", "TIME",
                    "TINYINT", "VARBINARY", "VARCHAR", "TIMESTAMP"
                }
            },
            {
                "DATETIME2",
                new string[12]
                {
                    "BINARY", "CHAR", "DATE", "DATETIME", "DATETIME2", "DATETIMEOFFSET", "NCHAR", "NVARCHAR", "SMALLDATETIME", "TIME",
                    "VARBINARY", "VARCHAR"
                }
            },
            {
                "DATETIMEOFFSET",
                new string[12]
                {
                    "BINARY", "CHAR", "DATE", "DATETIME", "DATETIME2", "DATETIMEOFFSET", "NCHAR", "NVARCHAR", "SMALLDATETIME", "TIME",
                    "VARBINARY", "VARCHAR"
                }
            },
            {
                "DECIMAL",
                new string[20]
                {
                    "BIGINT", "BINARY", "BIT", "CHAR", "DATETIME", "DECIMAL", "FLOAT", "INT", "MONEY", "NCHAR",
                    "NUMERIC", "NVARCHAR", "REAL", "SMALLDATETIME", "SMALLINT", "SMALLMONEY", "TINYINT", "VARBINARY", "VARCHAR", "TIMESTAMP"
                }
            },
            {
                "FLOAT",
                new string[19]
                {
                    "BIGINT", "BINARY", "BIT", "CHAR", "DATETIME", "DECIMAL", "FLOAT", "INT", "MONEY", "NCHAR",
                    "NUMERIC", "NVARCHAR", "REAL", "SMALLDATETIME", "SMALLINT", "SMALLMONEY", "TINYINT", "VARBINARY", "VARCHAR"
                }
            },
            {
                "INT",
                new string[20]
                {
                    "BIGINT", "BINARY", "BIT", "CHAR", "DATETIME", "DECIMAL", "FLOAT", "INT", "MONEY", "NCHAR",
                    "NUMERIC", "NVARCHAR", "REAL", "SMALLDATETIME", "SMALLINT", "SMALLMONEY", "TINYINT", "VARBINARY", "VARCHAR", "TIMESTAMP"
                }
            },
            {
                "MONEY",
                new string[20]
                {
                    "BIGINT", "BINARY", "BIT", "CHAR", "DATETIME", "DECIMAL", "FLOAT", "INT", "MONEY", "NCHAR",
                    "NUMERIC", "NVARCHAR", "REAL", "SMALLDATETIME", "SMALLINT", "SMALLMONEY", "TINYINT", "VARBINARY", "VARCHAR", "TIMESTAMP"
                }
            },
            {
                "NCHAR",
                new string[28]
                {
                    "BIGINT", "BINARY", "BIT", "CHAR", "DATE", "DATETIME", "DATETIME2", "DATETIMEOFFSET", "DECIMAL", "FLOAT",
                    "INT", "MONEY", "NCHAR", "NTEXT", "NUMERIC", "NVARCHAR", "REAL", "SMALLDATETIME", "SMALLINT", "SMALLMONEY",
                    "TEXT", "TIME", "TINYINT", "UNIQUEIDENTIFIER", "VARBINARY", "VARCHAR", "XML", "TIMESTAMP"
                }
            },
            {
                "NUMERIC",
                new string[20]
                {
                    "BIGINT", "BINARY", "BIT", "CHAR", "DATETIME", "DECIMAL", "FLOAT", "INT", "MONEY", "NCHAR",
                    "NUMERIC", "NVARCHAR", "REAL", "SMALLDATETIME", "SMALLINT", "SMALLMONEY", "TINYINT", "VARBINARY", "VARCHAR", "TIMESTAMP"
                }
            },
            {
                "NVARCHAR",
                new string[28]
                {
                    "BIGINT", "BINARY", "BIT", "CHAR", "DATE", "DATETIME", "DATETIME2", "DATETIMEOFFSET", "DECIMAL", "FLOAT",
                    "INT", "MONEY", "NCHAR", "NTEXT", "NUMERIC", "NVARCHAR", "REAL", "SMALLDATETIME", "SMALLINT", "SMALLMONEY",
                    "TEXT", "TIME", "TINYINT", "UNIQUEIDENTIFIER", "VARBINARY", "VARCHAR", "XML", "TIMESTAMP"
                }
            },
            {
                "REAL",
                new string[19]
                {
                    "BIGINT", "BINARY", "BIT", "CHAR", "DATETIME", "DECIMAL", "FLOAT", "INT", "MONEY", "NCHAR",
                    "NUMERIC", "NVARCHAR", "REAL", "SMALLDATETIME", "SMALLINT", "SMALLMONEY", "TINYINT", "VARBINARY", "VARCHAR"
                }
            },
            {
                "SMALLDATETIME",
                new string[24]
                {
                    "BIGINT", "BINARY", "BIT", "CHAR", "DATE", "DATETIME", "DATETIME2", "DATETIMEOFFSET", "DECIMAL", "FLOAT",
                    "INT", "MONEY", "NCHAR", "NUMERIC", "NVARCHAR", "REAL", "SMALLDATETIME", "SMALLINT", "SMALLMONEY", "TIME",
                    "TINYINT", "VARBINARY", "VARCHAR", "TIMESTAMP"
                }
            },
            {
                "SMALLINT",
                new string[20]
                {
                    "BIGINT", "BINARY", "BIT", "CHAR", "DATETIME", "DECIMAL", "FLOAT", "INT", "MONEY", "NCHAR",
                    "NUMERIC", "NVARCHAR", "REAL", "SMALLDATETIME", "SMALLINT", "SMALLMONEY", "TINYINT", "VARBINARY", "VARCHAR", "TIMESTAMP"
                }
            },
            {
                "SMALLMONEY",
                new string[20]
                {
                    "BIGINT", "BINARY", "BIT", "CHAR", "DATETIME", "DECIMAL", "FLOAT", "INT", "MONEY", "NCHAR",
                    "NUMERIC", "NVARCHAR", "REAL", "SMALLDATETIME", "SMALLINT", "SMALLMONEY", "TINYINT", "VARBINARY", "VARCHAR", "TIMESTAMP"
                }
            },
            {
                "TIME",
                new string[11]
                {
                    "BINARY", "CHAR", "DATETIME", "DATETIME2", "DATETIMEOFFSET", "NCHAR", "NVARCHAR", "SMALLDATETIME", "TIME", "VARBINARY",
                    "VARCHAR"
                }
            },
            {
                "TINYINT",
                new string[20]
                {
                    "BIGINT", "BINARY", "BIT", "CHAR", "DATETIME", "DECIMAL", "FLOAT", "INT", "MONEY", "NCHAR",
                    "NUMERIC", "NVARCHAR", "REAL", "SMALLDATETIME", "SMALLINT", "SMALLMONEY", "TINYINT", "VARBINARY", "VARCHAR", "TIMESTAMP"
                }
            },
            {
                "UNIQUEIDENTIFIER",
                new string[7] { "BINARY", "CHAR", "NCHAR", "NVARCHAR", "UNIQUEIDENTIFIER", "VARBINARY", "VARCHAR" }
            },
            {
                "VARBINARY",
                new string[25]
                {
                    "BIGINT", "BINARY", "BIT", "CHAR", "DATE", "DATETIME", "DATETIME2", "DATETIMEOFFSET", "DECIMAL", "IMAGE",
                    "INT", "MONEY", "NCHAR", "NUMERIC", "NVARCHAR", "SMALLDATETIME", "SMALLINT", "SMALLMONEY", "TIME", "TINYINT",
                    "UNIQUEIDENTIFIER", "VARBINARY", "VARCHAR", "XML", "TIMESTAMP"
                }
            },
            {
                "VARCHAR",
                new string[29]
                {
                    "BIGINT", "BINARY", "BIT", "CHAR", "DATE", "DATETIME", "DATETIME2", "DATETIMEOFFSET", "DECIMAL", "FLOAT",
                    "IMAGE", "INT", "MONEY", "NCHAR", "NTEXT", "NUMERIC", "NVARCHAR", "REAL", "SMALLDATETIME", "SMALLINT",
                    "SMALLMONEY", "TEXT", "TIME", "TINYINT", "UNIQUEIDENTIFIER", "VARBINARY", "VARCHAR", "XML", "TIMESTAMP"
                }
            },
            {
                "XML",
                new string[7] { "BINARY", "CHAR", "NCHAR", "NVARCHAR", "VARBINARY", "VARCHAR", "XML" }
            },
            {
                "TIMESTAMP",
                new string[17]
                {
                    "BIGINT", "BINARY", "BIT", "CHAR", "DATETIME", "DECIMAL", "IMAGE", "INT", "MONEY", "NUMERIC",
                    "SMALLDATETIME", "SMALLINT", "SMALLMONEY", "TINYINT", "VARBINARY", "VARCHAR", "TIMESTAMP"
                }
            }
        };

        return dictionary;
    }

    /// <summary>
    /// Creates one DataType for each of the 26 keys of the compatibility dictionary. When the
    /// fourth argument is omitted it falls back to -2 (no parameter), the four character types pass
    /// -1, and other values are stored as ParamMax.
    /// </summary>
    private static List<DataType> GetDataTypes()
    {
        return new List<DataType>
        {
            new DataType("BIGINT", CategoryEnum.TypeInteger, __compatibilityByType["BIGINT"]),
            new DataType("BINARY", CategoryEnum.TypeBinary, __compatibilityByType["BINARY"]),
            new DataType("BIT", CategoryEnum.TypeBoolean, __compatibilityByType["BIT"]),
            new DataType("CHAR", CategoryEnum.TypeString, __compatibilityByType["CHAR"], -1),
            new DataType("DATE", CategoryEnum.TypeDate, __compatibilityByType["DATE"]),
            new DataType("DATETIME", CategoryEnum.TypeDateTime, __compatibilityByType["DATETIME"]),
            new DataType("DATETIME2", CategoryEnum.TypeDateTime, __compatibilityByType["DATETIME2"], 7),
            new DataType("DATETIMEOFFSET", CategoryEnum.TypeTime, __compatibilityByType["DATETIMEOFFSET"], 7),
            new DataType("DECIMAL", CategoryEnum.TypeDecimal, __compatibilityByType["DECIMAL"], 38),
            new DataType("FLOAT", CategoryEnum.TypeDecimal, __compatibilityByType["FLOAT"]),
            new DataType("INT", CategoryEnum.TypeInteger, __compatibilityByType["INT"]),
            new DataType("MONEY", CategoryEnum.TypeDecimal, __compatibilityByType["MONEY"]),
            new DataType("NCHAR", CategoryEnum.TypeString, __compatibilityByType["NCHAR"], -1),
            new DataType("NUMERIC", CategoryEnum.TypeDecimal, __compatibilityByType["NUMERIC"], 38),
            new DataType("NVARCHAR", CategoryEnum.TypeString, __compatibilityByType["NVARCHAR"], -1),
            new DataType("REAL", CategoryEnum.TypeDecimal, __compatibilityByType["REAL"]),
            new DataType("SMALLDATETIME", CategoryEnum.TypeDateTime, __compatibilityByType["SMALLDATETIME"]),
            new DataType("SMALLINT", CategoryEnum.TypeInteger, __compatibilityByType["SMALLINT"]),
            new DataType("SMALLMONEY", CategoryEnum.TypeDateTime, __compatibilityByType["SMALLMONEY"]),
            new DataType("TIME", CategoryEnum.TypeTime, __compatibilityByType["TIME"], 7),
            new DataType("TINYINT", CategoryEnum.TypeInteger, __compatibilityByType["TINYINT"]),
            new DataType("UNIQUEIDENTIFIER", CategoryEnum.TypeGuid, __compatibilityByType["UNIQUEIDENTIFIER"]),
            new DataType("VARBINARY", CategoryEnum.TypeBinary, __compatibilityByType["VARBINARY"]),
            new DataType("VARCHAR", CategoryEnum.TypeString, __compatibilityByType["VARCHAR"], -1),
            new DataType("XML", CategoryEnum.TypeXml, __compatibilityByType["XML"]),
            new DataType("TIMESTAMP", CategoryEnum.TypeRowVersion, __compatibilityByType["TIMESTAMP"])
        };
    }

    /// <summary>
    /// Lists only widening moves: INT, for example, lists only BIGINT, so a request to go from INT
    /// to SMALLINT finds no target here. Numbers on a target are default parameters; the DATETIME2
    /// targets carry 0 as their first parameter, and MONEY's DECIMAL target carries 18 and 4.
    /// </summary>
    private static Dictionary<string, UpgradeTarget[]> GetUpgradePathDictionary()
    {
        Dictionary<string, UpgradeTarget[]> obj = new()
        {
            {
                "TINYINT",
                new UpgradeTarget[3]
                {
                    new UpgradeTarget("SMALLINT"),
                    new UpgradeTarget("INT"),
                    new UpgradeTarget("BIGINT")
                }
            },
            {
                "SMALLINT",
                new UpgradeTarget[2]
                {
                    new UpgradeTarget("INT"),
                    new UpgradeTarget("BIGINT")
                }
            },
            {
                "INT",
                new UpgradeTarget[1] { new UpgradeTarget("BIGINT") }
            },
            {
                "SMALLDATETIME",
                new UpgradeTarget[2]
                {
                    new UpgradeTarget("DATETIME"),
                    new UpgradeTarget("DATETIME2", 0)
                }
            },
            {
                "DATETIME",
                new UpgradeTarget[1] { new UpgradeTarget("DATETIME2", 0) }
            },
            {
                "DATE",
                new UpgradeTarget[2]
                {
                    new UpgradeTarget("DATETIME"),
                    new UpgradeTarget("DATETIME2", 0)
                }
            },
            {
                "CHAR",
                new UpgradeTarget[3]
                {
                    new UpgradeTarget("NCHAR"),
                    new UpgradeTarget("VARCHAR"),
                    new UpgradeTarget("NVARCHAR")
                }
            },
            {
                "NCHAR",
                new UpgradeTarget[1] { new UpgradeTarget("NVARCHAR") }
            },
            {
                "VARCHAR",
                new UpgradeTarget[1] { new UpgradeTarget("NVARCHAR") }
            },
            {
                "BINARY",
                new UpgradeTarget[1] { new UpgradeTarget("VARBINARY") }
            },
            {
                "NUMERIC",
                new UpgradeTarget[1] { new UpgradeTarget("DECIMAL") }
            },
            {
                "REAL",
                new UpgradeTarget[1] { new UpgradeTarget("FLOAT") }
            },
            {
                "SMALLMONEY",
                new UpgradeTarget[3]
                {
                    new UpgradeTarget("MONEY"),
                    new UpgradeTarget("NUMERIC", 10, 4),
                    new UpgradeTarget("DECIMAL", 10, 4)
                }
            },
            {
                "MONEY",
                new UpgradeTarget[1] { new UpgradeTarget("DECIMAL", 18, 4) }
            }
        };

        return obj;
    }

    /// <summary>
    /// intParamMax defaults to -2, meaning no parameter, and any larger value, -1 included, sets
    /// HasParam.
    /// </summary>
    private DataType(
        string strDataType,
        CategoryEnum ceCategory,
        string[] astrIsCompatibleWith,
        int intParamMax = -2)
    {
        _DataType = strDataType;
        _Category = ceCategory;
        // Copies the array into a new list, so IsCompatibleWith is independent of the dictionary's
        // array.
        _IsCompatibleWith = new List<string>(astrIsCompatibleWith);
        _HasParam = intParamMax > -2;
        _ParamMax = intParamMax;
    }

    /// <summary>
    /// Returns true when the source's uppercased type is a known DataType and the destination's
    /// uppercased type is in its list. The test is one-directional: BINARY to IMAGE is true, but
    /// IMAGE to BINARY is false because IMAGE has no DataType entry.
    /// </summary>
    public static bool AreColumnsCompatible(Column cSource, Column cDest)
    {
        DataType dataType = __dataTypesLookup[cSource.FieldType.ToUpper()].FirstOrDefault();
        // An unknown source type leaves dataType null, so ?. short-circuits and ?? turns the
        // result into false instead of throwing.
        return dataType?.IsCompatibleWith.Contains(cDest.FieldType.ToUpper()) ?? false;
    }

    /// <summary>
    /// Returns a new Column and leaves both inputs as they were. The result starts as a copy of the
    /// local column. It then either merges sizes (same type), or switches type along an upgrade
    /// path in whichever direction one exists. With no path it stays a copy of local.
    /// </summary>
    public static Column UpgradeFieldDataType(Column cLocal, Column cRequired)
    {
        Column column = new Column();
        column.FieldName = cLocal.FieldName;
        column.FieldType = cLocal.FieldType;
        column.FieldTypeParam1 = cLocal.FieldTypeParam1;
        column.FieldTypeParam2 = cLocal.FieldTypeParam2;
        // Binary comparison (TextCompare false), so type names that differ only in letter case go
        // to the else branch.
        if (Operators.CompareString(cLocal.FieldType, cRequired.FieldType, TextCompare: false) == 0)
        {
            // For example, VARCHAR(50) against VARCHAR(200) gives 200. VARCHAR(-1) against 200
            // gives -1, because GetBestSize lets -1 win outright.
            column.FieldTypeParam1 = GetBestSize(cLocal.FieldTypeParam1, cRequired.FieldTypeParam1);
            // The second parameter takes the plain maximum, so DECIMAL(10,2) against DECIMAL(12,4)
            // ends as DECIMAL(12,4).
            column.FieldTypeParam2 = GetBestSizeNoMax(cLocal.FieldTypeParam2, cRequired.FieldTypeParam2);
        }
        else
        {
            if (cLocal.FieldType.Equals("numeric", StringComparison.OrdinalIgnoreCase) || cLocal.FieldType.Equals("decimal", StringComparison.OrdinalIgnoreCase))
            {
                // Only precision 18 with scale 0 converts to a required BIGINT, dropping both
                // parameters and returning early so the path lookups are skipped. DECIMAL(18,2)
                // against BIGINT falls through, finds no path, and stays DECIMAL(18,2).
                if (cLocal.FieldTypeParam1 == 18 && cLocal.FieldTypeParam2 == 0 && cRequired.FieldType.Equals("bigint", StringComparison.OrdinalIgnoreCase))
                {
                    column.FieldType = cRequired.FieldType;
                    column.FieldTypeParam1 = null;
                    column.FieldTypeParam2 = null;
                    return column;
                }
            }
            UpgradeTarget upgradeTarget;
            // This branch covers a local type that is narrower than the required one: the result
            // takes the required type, in the required column's spelling, and merges the required
            // parameters with the target defaults. The local parameters play no part here.
            if (__upgradePathByType.ContainsKey(cLocal.FieldType.ToUpper()))
            {
                upgradeTarget = GetUpgradePath(cLocal.FieldType, cRequired.FieldType);
                if (upgradeTarget != null)
                {
                    column.FieldType = cRequired.FieldType;
                    // For example, local SMALLMONEY against required DECIMAL(12,2) matches the
                    // target DECIMAL(10,4). That gives a first parameter of max(12,10)=12 and a
                    // second of max(2,4)=4, so the result is DECIMAL(12,4).
                    column.FieldTypeParam1 = GetBestSize(cRequired.FieldTypeParam1, upgradeTarget.TypeParam1);
                    column.FieldTypeParam2 = GetBestSizeNoMax(cRequired.FieldTypeParam2, upgradeTarget.TypeParam2);
                }
            }
            // This branch is the reverse case: the required type is narrower, so the local type is
            // kept and its parameters are merged with the target defaults. Because no pair is
            // listed both ways, at most one of the two blocks changes the column; if both matched,
            // this later one would win.
            if (__upgradePathByType.ContainsKey(cRequired.FieldType.ToUpper()))
            {
                upgradeTarget = GetUpgradePath(cRequired.FieldType, cLocal.FieldType);
                if (upgradeTarget != null)
                {
                    column.FieldType = cLocal.FieldType;
                    // For example, local DATETIME2(3) against required DATETIME matches DATETIME's
                    // target DATETIME2 with default 0, and max(3,0) leaves DATETIME2(3).
                    column.FieldTypeParam1 = GetBestSize(cLocal.FieldTypeParam1, upgradeTarget.TypeParam1);
                    column.FieldTypeParam2 = GetBestSizeNoMax(cLocal.FieldTypeParam2, upgradeTarget.TypeParam2);
                }
            }
        }
        // When neither direction matched, the copy of the local column comes back unchanged; INT
        // against UNIQUEIDENTIFIER, for example, returns INT.
        return column;
    }

    /// <summary>
    /// A -1 anywhere in the arguments wins before any other value is looked at. Otherwise the
    /// result is the largest non-null value, or null when all arguments are null. For example,
    /// (null, 8, -1) gives -1 and (null, 8, 4) gives 8.
    /// </summary>
    private static int? GetBestSize(params int?[] aintSizes)
    {
        int? result = null;
        foreach (int? num in aintSizes)
        {
            if (num == -1)
            {
                return -1;
            }
        }

        // Null entries are skipped, and the first non-null value seeds the running maximum.
        foreach (int? num2 in aintSizes)
        {
            if (num2.HasValue && ((!result.HasValue) || num2.Value > result.Value))
            {
                result = num2;
            }
        }

        return result;
    }

    /// <summary>
    /// Same maximum as GetBestSize but with no special case for -1, so -1 loses to any larger
    /// value: (-1, 2) gives 2, while (-1, null) gives -1.
    /// </summary>
    private static int? GetBestSizeNoMax(params int?[] aintSizes)
    {
        int? result = null;
        foreach (int? num in aintSizes)
        {
            if (num.HasValue && ((!result.HasValue) || num.Value > result.Value))
            {
                result = num;
            }
        }

        return result;
    }

    /// <summary>
    /// Returns the first target in the source's path whose name equals the required type
    /// uppercased, or null when the source has no path or none of its targets match.
    /// </summary>
    private static UpgradeTarget GetUpgradePath(string strLocalFieldType, string strRequiredFieldType)
    {
        // Repeats the callers' key check so that a direct call with an unlisted type returns null
        // instead of throwing KeyNotFoundException.
        if (__upgradePathByType.ContainsKey(strLocalFieldType.ToUpper()))
        {
            UpgradeTarget[] array = __upgradePathByType[strLocalFieldType.ToUpper()];
            foreach (UpgradeTarget upgradeTarget in array)
            {
                // Target names are compared case-sensitively against the uppercased request, so
                // every target name in the upgrade table must be uppercase to be found.
                if (Operators.CompareString(upgradeTarget.TargetDataType, strRequiredFieldType.ToUpper(), TextCompare: false) == 0)
                {
                    return upgradeTarget;
                }
            }
        }

        return null;
    }
}
