/*
 * Holds one product row as a set of change-tracking properties, and reads the highest EAN barcode
 * in a block of numbers from the PRODUCT table. Each setter compares the new value with the stored
 * one through object.Equals. Only on a real change does it store the value, set the shared
 * _isDirty flag and call RaisePropertyChanged with the property's name, so listeners get one
 * notification per actual change. fldProductCode is the one setter that skips _isDirty.
 * GetMaxEanBarcode is static and works only on the connection and optional transaction the caller
 * passes in, never on instance state.
 */
using System;
using System.Threading.Tasks;
using System.Data.SqlClient;
using System.ComponentModel;

namespace Valtatia.PcsServicePlugins.Syrelix.Database.PCS
{
public partial class DbPcsProduct : INotifyPropertyChanged
{
    /// <summary>
    /// Raised through RaisePropertyChanged by the property setters below, once for each setter call
    /// that actually changes the stored value; assigning a value equal to the current one raises
    /// nothing.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    public const int SQLTIMEOUT = 30000;
    protected const string BULK_MERGE_MODIFIED_FLAG_FIELD = "__MODIFIED__";

    /// <summary>
    /// Backing store for fldProductCode; null until first assigned.
    /// </summary>
    private string _paramfldProductCode;
    /// <summary>
    /// Unlike the other properties here, changing the product code raises the notification but
    /// leaves _isDirty untouched, so an instance whose only change is a new code is not flagged as
    /// modified.
    /// </summary>
    public string fldProductCode
    {
      get
      {
        return _paramfldProductCode;
      }
      set
      {
        // Both sides are boxed and compared with object.Equals, so two nulls count as equal, and a
        // string with the same characters counts as unchanged even when it is a different
        // instance; assigning "A1" over "A1" stores nothing and raises no event.
        if (!object.Equals((object)_paramfldProductCode, (object)value))
        {
          _paramfldProductCode = value;
          // Raised after the field is written, so a handler that reads fldProductCode sees the new
          // value.
          RaisePropertyChanged("fldProductCode");
        }
      }
    }

    /// <summary>
    /// Held as a 64-bit integer, so the barcode keeps its numeric value but not its text form: a
    /// code written with leading zeros, such as 0012345678905, is held as 12345678905. It reads 0
    /// until assigned.
    /// </summary>
    private long _paramfldProductEANBarcode;
    public long fldProductEANBarcode
    {
      get
      {
        return _paramfldProductEANBarcode;
      }
      set
      {
        // A boxed long is never null, so this is a plain numeric comparison; assigning 0 to a
        // fresh instance is no change, because the field already holds 0.
        if (!object.Equals((object)_paramfldProductEANBarcode, (object)value))
        {
          _paramfldProductEANBarcode = value;
          // Set before the notification, so a PropertyChanged handler already sees the instance
          // marked dirty.
          _isDirty = true;
          RaisePropertyChanged("fldProductEANBarcode");
        }
      }
    }
    /// <summary>
    /// No length limit applies at this level; text longer than the database column allows is still
    /// stored here unchanged.
    /// </summary>
    private string _paramfldProductGeneralStatement;
    public string fldProductGeneralStatement
    {
      get
      {
        return _paramfldProductGeneralStatement;
      }
      set
      {
        if (!object.Equals((object)_paramfldProductGeneralStatement, (object)value))
        {
          _paramfldProductGeneralStatement = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductGeneralStatement");
        }
      }
    }
    /// <summary>
    /// Assigning null over a non-null description, or the reverse, counts as a change and sets
    /// _isDirty.
    /// </summary>
    private string _paramfldProductDescription;
    public string fldProductDescription
    {
      get
      {
        return _paramfldProductDescription;
      }
      set
      {
        if (!object.Equals((object)_paramfldProductDescription, (object)value))
        {
          _paramfldProductDescription = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductDescription");
        }
      }
    }
    /// <summary>
    /// Nullable decimal: null and 0 are distinct states, so clearing a stored 0 to null counts as a
    /// change and raises the event.
    /// </summary>
    private System.Nullable<decimal> _paramfldProductFixWeight;
    public System.Nullable<decimal> fldProductFixWeight
    {
      get
      {
        return _paramfldProductFixWeight;
      }
      set
      {
        // Decimal equality ignores trailing zeros, so assigning 1.00 when 1.0 is stored is no
        // change: the field keeps 1.0 with its original scale and no event is raised.
        if (!object.Equals((object)_paramfldProductFixWeight, (object)value))
        {
          _paramfldProductFixWeight = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductFixWeight");
        }
      }
    }
    /// <summary>
    /// Nothing here ties this value to fldProductMaxWeight or fldProductFixWeight; a minimum above
    /// the maximum is stored exactly as given.
    /// </summary>
    private System.Nullable<decimal> _paramfldProductMinWeight;
    public System.Nullable<decimal> fldProductMinWeight
    {
      get
      {
        return _paramfldProductMinWeight;
      }
      set
      {
        if (!object.Equals((object)_paramfldProductMinWeight, (object)value))
        {
          _paramfldProductMinWeight = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductMinWeight");
        }
      }
    }
    /// <summary>
    /// Follows the same nullable decimal rules as fldProductMinWeight; changing both raises two
    /// separate events, one per property, not one for the pair.
    /// </summary>
    private System.Nullable<decimal> _paramfldProductMaxWeight;
    public System.Nullable<decimal> fldProductMaxWeight
    {
      get
      {
        return _paramfldProductMaxWeight;
      }
      set
      {
        if (!object.Equals((object)_paramfldProductMaxWeight, (object)value))
        {
          _paramfldProductMaxWeight = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductMaxWeight");
        }
      }
    }
    /// <summary>
    /// Nullable short, so null is a state distinct from 0; larger int values need an explicit cast
    /// by the caller before they can be assigned.
    /// </summary>
    private System.Nullable<short> _paramfldProductMSAGrade;
    public System.Nullable<short> fldProductMSAGrade
    {
      get
      {
        return _paramfldProductMSAGrade;
      }
      set
      {
        if (!object.Equals((object)_paramfldProductMSAGrade, (object)value))
        {
          _paramfldProductMSAGrade = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductMSAGrade");
        }
      }
    }
    private string _paramfldProductHungStyle;
    public string fldProductHungStyle
    {
      get
      {
        return _paramfldProductHungStyle;
      }
      set
      {
        if (!object.Equals((object)_paramfldProductHungStyle, (object)value))
        {
          _paramfldProductHungStyle = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductHungStyle");
        }
      }
    }
    /// <summary>
    /// Non-nullable, so an unset grade reads as 0 rather than null, and a caller cannot tell a
    /// never-assigned ID from an explicit 0; the other long grade IDs below behave the same way.
    /// </summary>
    private long _paramfldMSAGrillGradeID;
    public long fldMSAGrillGradeID
    {
      get
      {
        return _paramfldMSAGrillGradeID;
      }
      set
      {
        if (!object.Equals((object)_paramfldMSAGrillGradeID, (object)value))
        {
          _paramfldMSAGrillGradeID = value;
          _isDirty = true;
          RaisePropertyChanged("fldMSAGrillGradeID");
        }
      }
    }
    /// <summary>
    /// Each grade ID is tracked on its own; setting one leaves the other grade IDs and their events
    /// untouched.
    /// </summary>
    private long _paramfldMSACornGradeID;
    public long fldMSACornGradeID
    {
      get
      {
        return _paramfldMSACornGradeID;
      }
      set
      {
        if (!object.Equals((object)_paramfldMSACornGradeID, (object)value))
        {
          _paramfldMSACornGradeID = value;
          _isDirty = true;
          RaisePropertyChanged("fldMSACornGradeID");
        }
      }
    }
    private long _paramfldMSARoastGradeID;
    public long fldMSARoastGradeID
    {
      get
      {
        return _paramfldMSARoastGradeID;
      }
      set
      {
        if (!object.Equals((object)_paramfldMSARoastGradeID, (object)value))
        {
          _paramfldMSARoastGradeID = value;
          _isDirty = true;
          RaisePropertyChanged("fldMSARoastGradeID");
        }
      }
    }
    private long _paramfldMSAStirFryGradeID;
    public long fldMSAStirFryGradeID
    {
      get
      {
        return _paramfldMSAStirFryGradeID;
      }
      set
      {
        if (!object.Equals((object)_paramfldMSAStirFryGradeID, (object)value))
        {
          _paramfldMSAStirFryGradeID = value;
          _isDirty = true;
          RaisePropertyChanged("fldMSAStirFryGradeID");
        }
      }
    }
    private long _paramfldMSASlowCookGradeID;
    public long fldMSASlowCookGradeID
    {
      get
      {
        return _paramfldMSASlowCookGradeID;
      }
      set
      {
        if (!object.Equals((object)_paramfldMSASlowCookGradeID, (object)value))
        {
          _paramfldMSASlowCookGradeID = value;
          _isDirty = true;
          RaisePropertyChanged("fldMSASlowCookGradeID");
        }
      }
    }
    private long _paramfldMSAThinSliceGradeID;
    public long fldMSAThinSliceGradeID
    {
      get
      {
        return _paramfldMSAThinSliceGradeID;
      }
      set
      {
        if (!object.Equals((object)_paramfldMSAThinSliceGradeID, (object)value))
        {
          _paramfldMSAThinSliceGradeID = value;
          _isDirty = true;
          RaisePropertyChanged("fldMSAThinSliceGradeID");
        }
      }
    }
    /// <summary>
    /// A plain bool defaults to false, so a new instance reads false here until set, and assigning
    /// false to a fresh instance raises nothing.
    /// </summary>
    private bool _paramfldProductActive;
    public bool fldProductActive
    {
      get
      {
        return _paramfldProductActive;
      }
      set
      {
        if (!object.Equals((object)_paramfldProductActive, (object)value))
        {
          _paramfldProductActive = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductActive");
        }
      }
    }
    /// <summary>
    /// Same default-false rule as fldProductActive; only a switch to true on a fresh instance
    /// counts as a change.
    /// </summary>
    private bool _paramfldProductEnterPieces;
    public bool fldProductEnterPieces
    {
      get
      {
        return _paramfldProductEnterPieces;
      }
      set
      {
        if (!object.Equals((object)_paramfldProductEnterPieces, (object)value))
        {
          _paramfldProductEnterPieces = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductEnterPieces");
        }
      }
    }
    /// <summary>
    /// No sign or range check is made, so a negative price or null is stored as assigned.
    /// </summary>
    private System.Nullable<decimal> _paramfldProductPrice;
    public System.Nullable<decimal> fldProductPrice
    {
      get
      {
        return _paramfldProductPrice;
      }
      set
      {
        if (!object.Equals((object)_paramfldProductPrice, (object)value))
        {
          _paramfldProductPrice = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductPrice");
        }
      }
    }
    private bool _paramfldProductUseExpiry;
    public bool fldProductUseExpiry
    {
      get
      {
        return _paramfldProductUseExpiry;
      }
      set
      {
        if (!object.Equals((object)_paramfldProductUseExpiry, (object)value))
        {
          _paramfldProductUseExpiry = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductUseExpiry");
        }
      }
    }
    /// <summary>
    /// No arithmetic with the other weight properties happens here; each weight is kept exactly as
    /// assigned.
    /// </summary>
    private System.Nullable<decimal> _paramfldProductTareWeight;
    public System.Nullable<decimal> fldProductTareWeight
    {
      get
      {
        return _paramfldProductTareWeight;
      }
      set
      {
        if (!object.Equals((object)_paramfldProductTareWeight, (object)value))
        {
          _paramfldProductTareWeight = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductTareWeight");
        }
      }
    }
    private System.Nullable<int> _paramfldProductTypeID;
    public System.Nullable<int> fldProductTypeID
    {
      get
      {
        return _paramfldProductTypeID;
      }
      set
      {
        if (!object.Equals((object)_paramfldProductTypeID, (object)value))
        {
          _paramfldProductTypeID = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductTypeID");
        }
      }
    }
    /// <summary>
    /// Three-state flag: null, false and true are all distinct here, so moving from null to false
    /// counts as a change and raises the event.
    /// </summary>
    private System.Nullable<bool> _paramfldProductTax;
    public System.Nullable<bool> fldProductTax
    {
      get
      {
        return _paramfldProductTax;
      }
      set
      {
        if (!object.Equals((object)_paramfldProductTax, (object)value))
        {
          _paramfldProductTax = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductTax");
        }
      }
    }
    /// <summary>
    /// Same three-state rule as fldProductTax; leaving it null keeps it apart from an explicit
    /// false.
    /// </summary>
    private System.Nullable<bool> _paramfldProductWeightBase;
    public System.Nullable<bool> fldProductWeightBase
    {
      get
      {
        return _paramfldProductWeightBase;
      }
      set
      {
        if (!object.Equals((object)_paramfldProductWeightBase, (object)value))
        {
          _paramfldProductWeightBase = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductWeightBase");
        }
      }
    }
    /// <summary>
    /// Nullable short code; null and 0 are different values, and moving between them sets _isDirty.
    /// </summary>
    private System.Nullable<short> _paramfldSpecieCode;
    public System.Nullable<short> fldSpecieCode
    {
      get
      {
        return _paramfldSpecieCode;
      }
      set
      {
        if (!object.Equals((object)_paramfldSpecieCode, (object)value))
        {
          _paramfldSpecieCode = value;
          _isDirty = true;
          RaisePropertyChanged("fldSpecieCode");
        }
      }
    }
    /// <summary>
    /// Strings accept both null and empty, and going from null to "" is a change, because
    /// object.Equals treats the two as different.
    /// </summary>
    private string _paramfldProductPackage;
    public string fldProductPackage
    {
      get
      {
        return _paramfldProductPackage;
      }
      set
      {
        if (!object.Equals((object)_paramfldProductPackage, (object)value))
        {
          _paramfldProductPackage = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductPackage");
        }
      }
    }
    private string _paramfldProductGrade;
    public string fldProductGrade
    {
      get
      {
        return _paramfldProductGrade;
      }
      set
      {
        if (!object.Equals((object)_paramfldProductGrade, (object)value))
        {
          _paramfldProductGrade = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductGrade");
        }
      }
    }
    /// <summary>
    /// Compared by exact characters, so a value differing only in letter case or trailing spaces is
    /// a change and sets _isDirty.
    /// </summary>
    private string _paramfldProductAccountingCode;
    public string fldProductAccountingCode
    {
      get
      {
        return _paramfldProductAccountingCode;
      }
      set
      {
        if (!object.Equals((object)_paramfldProductAccountingCode, (object)value))
        {
          _paramfldProductAccountingCode = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductAccountingCode");
        }
      }
    }
    private System.Nullable<decimal> _paramfldProductMinLevel;
    public System.Nullable<decimal> fldProductMinLevel
    {
      get
      {
        return _paramfldProductMinLevel;
      }
      set
      {
        if (!object.Equals((object)_paramfldProductMinLevel, (object)value))
        {
          _paramfldProductMinLevel = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductMinLevel");
        }
      }
    }
    private System.Nullable<decimal> _paramfldProductValue;
    public System.Nullable<decimal> fldProductValue
    {
      get
      {
        return _paramfldProductValue;
      }
      set
      {
        if (!object.Equals((object)_paramfldProductValue, (object)value))
        {
          _paramfldProductValue = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductValue");
        }
      }
    }
    private System.Nullable<decimal> _paramfldProductLevel;
    public System.Nullable<decimal> fldProductLevel
    {
      get
      {
        return _paramfldProductLevel;
      }
      set
      {
        if (!object.Equals((object)_paramfldProductLevel, (object)value))
        {
          _paramfldProductLevel = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductLevel");
        }
      }
    }
    /// <summary>
    /// Negative counts are accepted; the setter checks only equality with the stored value before
    /// writing.
    /// </summary>
    private System.Nullable<int> _paramfldProductPieces;
    public System.Nullable<int> fldProductPieces
    {
      get
      {
        return _paramfldProductPieces;
      }
      set
      {
        if (!object.Equals((object)_paramfldProductPieces, (object)value))
        {
          _paramfldProductPieces = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductPieces");
        }
      }
    }
    /// <summary>
    /// Each numbered variant is an independent property: setting fldProductMinLevel does not touch
    /// fldProductMinLevel2, and the reverse.
    /// </summary>
    private System.Nullable<decimal> _paramfldProductMinLevel2;
    public System.Nullable<decimal> fldProductMinLevel2
    {
      get
      {
        return _paramfldProductMinLevel2;
      }
      set
      {
        if (!object.Equals((object)_paramfldProductMinLevel2, (object)value))
        {
          _paramfldProductMinLevel2 = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductMinLevel2");
        }
      }
    }
    private System.Nullable<decimal> _paramfldProductMaxLevel;
    public System.Nullable<decimal> fldProductMaxLevel
    {
      get
      {
        return _paramfldProductMaxLevel;
      }
      set
      {
        if (!object.Equals((object)_paramfldProductMaxLevel, (object)value))
        {
          _paramfldProductMaxLevel = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductMaxLevel");
        }
      }
    }
    /// <summary>
    /// Held as free text; the setter does no parsing or validation of its content.
    /// </summary>
    private string _paramfldProductLevelDays;
    public string fldProductLevelDays
    {
      get
      {
        return _paramfldProductLevelDays;
      }
      set
      {
        if (!object.Equals((object)_paramfldProductLevelDays, (object)value))
        {
          _paramfldProductLevelDays = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductLevelDays");
        }
      }
    }
    /// <summary>
    /// Independent of fldProductLevelDays; changing one never updates the other.
    /// </summary>
    private string _paramfldProductLevelDays2;
    public string fldProductLevelDays2
    {
      get
      {
        return _paramfldProductLevelDays2;
      }
      set
      {
        if (!object.Equals((object)_paramfldProductLevelDays2, (object)value))
        {
          _paramfldProductLevelDays2 = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductLevelDays2");
        }
      }
    }
    /// <summary>
    /// Nullable DateTime, null until assigned; a transition either way between null and a date
    /// counts as a change.
    /// </summary>
    private System.Nullable<DateTime> _paramfldProductLastPrint;
    public System.Nullable<DateTime> fldProductLastPrint
    {
      get
      {
        return _paramfldProductLastPrint;
      }
      set
      {
        // DateTime equality compares ticks only, so assigning the same instant with a different
        // DateTimeKind counts as no change, and the stored value keeps its old Kind.
        if (!object.Equals((object)_paramfldProductLastPrint, (object)value))
        {
          _paramfldProductLastPrint = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductLastPrint");
        }
      }
    }
    private System.Nullable<bool> _paramfldProductTriger;
    public System.Nullable<bool> fldProductTriger
    {
      get
      {
        return _paramfldProductTriger;
      }
      set
      {
        if (!object.Equals((object)_paramfldProductTriger, (object)value))
        {
          _paramfldProductTriger = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductTriger");
        }
      }
    }
    /// <summary>
    /// As with fldProductLastPrint, two dates that differ by a single tick are different values and
    /// raise the event.
    /// </summary>
    private System.Nullable<DateTime> _paramfldProductLastWarning;
    public System.Nullable<DateTime> fldProductLastWarning
    {
      get
      {
        return _paramfldProductLastWarning;
      }
      set
      {
        if (!object.Equals((object)_paramfldProductLastWarning, (object)value))
        {
          _paramfldProductLastWarning = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductLastWarning");
        }
      }
    }
    private System.Nullable<decimal> _paramfldProductMaxLevel2;
    public System.Nullable<decimal> fldProductMaxLevel2
    {
      get
      {
        return _paramfldProductMaxLevel2;
      }
      set
      {
        if (!object.Equals((object)_paramfldProductMaxLevel2, (object)value))
        {
          _paramfldProductMaxLevel2 = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductMaxLevel2");
        }
      }
    }
    private System.Nullable<decimal> _paramfldProductLevelWeight;
    public System.Nullable<decimal> fldProductLevelWeight
    {
      get
      {
        return _paramfldProductLevelWeight;
      }
      set
      {
        if (!object.Equals((object)_paramfldProductLevelWeight, (object)value))
        {
          _paramfldProductLevelWeight = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductLevelWeight");
        }
      }
    }
    /// <summary>
    /// Another three-state flag where null, false and true are distinct.
    /// </summary>
    private System.Nullable<bool> _paramfldProductCounter;
    public System.Nullable<bool> fldProductCounter
    {
      get
      {
        return _paramfldProductCounter;
      }
      set
      {
        if (!object.Equals((object)_paramfldProductCounter, (object)value))
        {
          _paramfldProductCounter = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductCounter");
        }
      }
    }
    /// <summary>
    /// Nullable int; 0 and negative sizes are stored without complaint.
    /// </summary>
    private System.Nullable<int> _paramfldProductShelfSize;
    public System.Nullable<int> fldProductShelfSize
    {
      get
      {
        return _paramfldProductShelfSize;
      }
      set
      {
        if (!object.Equals((object)_paramfldProductShelfSize, (object)value))
        {
          _paramfldProductShelfSize = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductShelfSize");
        }
      }
    }
    private System.Nullable<int> _paramfldProductPicked;
    public System.Nullable<int> fldProductPicked
    {
      get
      {
        return _paramfldProductPicked;
      }
      set
      {
        if (!object.Equals((object)_paramfldProductPicked, (object)value))
        {
          _paramfldProductPicked = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductPicked");
        }
      }
    }
    /// <summary>
    /// Nullable long: null and 0 are distinct here, unlike the non-nullable grade IDs above, which
    /// read 0 when unset.
    /// </summary>
    private System.Nullable<long> _paramfldProductLocationID;
    public System.Nullable<long> fldProductLocationID
    {
      get
      {
        return _paramfldProductLocationID;
      }
      set
      {
        if (!object.Equals((object)_paramfldProductLocationID, (object)value))
        {
          _paramfldProductLocationID = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductLocationID");
        }
      }
    }
    /// <summary>
    /// Compared by exact characters like the other strings, so a stray trailing space makes the
    /// value differ.
    /// </summary>
    private string _paramfldProductCustCode;
    public string fldProductCustCode
    {
      get
      {
        return _paramfldProductCustCode;
      }
      set
      {
        if (!object.Equals((object)_paramfldProductCustCode, (object)value))
        {
          _paramfldProductCustCode = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductCustCode");
        }
      }
    }
    private System.Nullable<bool> _paramfldProductNonInventory;
    public System.Nullable<bool> fldProductNonInventory
    {
      get
      {
        return _paramfldProductNonInventory;
      }
      set
      {
        if (!object.Equals((object)_paramfldProductNonInventory, (object)value))
        {
          _paramfldProductNonInventory = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductNonInventory");
        }
      }
    }
    private System.Nullable<decimal> _paramfldProductPackets;
    public System.Nullable<decimal> fldProductPackets
    {
      get
      {
        return _paramfldProductPackets;
      }
      set
      {
        if (!object.Equals((object)_paramfldProductPackets, (object)value))
        {
          _paramfldProductPackets = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductPackets");
        }
      }
    }
    private System.Nullable<decimal> _paramfldProductPacked;
    public System.Nullable<decimal> fldProductPacked
    {
      get
      {
        return _paramfldProductPacked;
      }
      set
      {
        if (!object.Equals((object)_paramfldProductPacked, (object)value))
        {
          _paramfldProductPacked = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductPacked");
        }
      }
    }
    /// <summary>
    /// Kept independently of fldProductPacked and fldProductPackets; updating one does not
    /// recompute the others.
    /// </summary>
    private System.Nullable<decimal> _paramfldProductPackedWeight;
    public System.Nullable<decimal> fldProductPackedWeight
    {
      get
      {
        return _paramfldProductPackedWeight;
      }
      set
      {
        if (!object.Equals((object)_paramfldProductPackedWeight, (object)value))
        {
          _paramfldProductPackedWeight = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductPackedWeight");
        }
      }
    }
    private string _paramfldProductNutritionAllergens;
    public string fldProductNutritionAllergens
    {
      get
      {
        return _paramfldProductNutritionAllergens;
      }
      set
      {
        if (!object.Equals((object)_paramfldProductNutritionAllergens, (object)value))
        {
          _paramfldProductNutritionAllergens = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductNutritionAllergens");
        }
      }
    }
    private string _paramfldProductNutritionIngredients;
    public string fldProductNutritionIngredients
    {
      get
      {
        return _paramfldProductNutritionIngredients;
      }
      set
      {
        if (!object.Equals((object)_paramfldProductNutritionIngredients, (object)value))
        {
          _paramfldProductNutritionIngredients = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductNutritionIngredients");
        }
      }
    }
    /// <summary>
    /// Nutrition values are nullable decimals with no unit or range enforced, and each is tracked
    /// on its own, so setting several of them raises one event per changed property.
    /// </summary>
    private System.Nullable<decimal> _paramfldProductNutritionPotassium;
    public System.Nullable<decimal> fldProductNutritionPotassium
    {
      get
      {
        return _paramfldProductNutritionPotassium;
      }
      set
      {
        if (!object.Equals((object)_paramfldProductNutritionPotassium, (object)value))
        {
          _paramfldProductNutritionPotassium = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductNutritionPotassium");
        }
      }
    }
    private System.Nullable<decimal> _paramfldProductNutritionSodium;
    public System.Nullable<decimal> fldProductNutritionSodium
    {
      get
      {
        return _paramfldProductNutritionSodium;
      }
      set
      {
        if (!object.Equals((object)_paramfldProductNutritionSodium, (object)value))
        {
          _paramfldProductNutritionSodium = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductNutritionSodium");
        }
      }
    }
    private System.Nullable<decimal> _paramfldProductNutritionSugars;
    public System.Nullable<decimal> fldProductNutritionSugars
    {
      get
      {
        return _paramfldProductNutritionSugars;
      }
      set
      {
        if (!object.Equals((object)_paramfldProductNutritionSugars, (object)value))
        {
          _paramfldProductNutritionSugars = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductNutritionSugars");
        }
      }
    }
    private System.Nullable<decimal> _paramfldProductNutritionCarbTotal;
    public System.Nullable<decimal> fldProductNutritionCarbTotal
    {
      get
      {
        return _paramfldProductNutritionCarbTotal;
      }
      set
      {
        if (!object.Equals((object)_paramfldProductNutritionCarbTotal, (object)value))
        {
          _paramfldProductNutritionCarbTotal = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductNutritionCarbTotal");
        }
      }
    }
    private System.Nullable<decimal> _paramfldProductNutritionFat;
    public System.Nullable<decimal> fldProductNutritionFat
    {
      get
      {
        return _paramfldProductNutritionFat;
      }
      set
      {
        if (!object.Equals((object)_paramfldProductNutritionFat, (object)value))
        {
          _paramfldProductNutritionFat = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductNutritionFat");
        }
      }
    }
    private System.Nullable<decimal> _paramfldProductNutritionFatTotal;
    public System.Nullable<decimal> fldProductNutritionFatTotal
    {
      get
      {
        return _paramfldProductNutritionFatTotal;
      }
      set
      {
        if (!object.Equals((object)_paramfldProductNutritionFatTotal, (object)value))
        {
          _paramfldProductNutritionFatTotal = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductNutritionFatTotal");
        }
      }
    }
    private System.Nullable<decimal> _paramfldProductNutritionProtein;
    public System.Nullable<decimal> fldProductNutritionProtein
    {
      get
      {
        return _paramfldProductNutritionProtein;
      }
      set
      {
        if (!object.Equals((object)_paramfldProductNutritionProtein, (object)value))
        {
          _paramfldProductNutritionProtein = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductNutritionProtein");
        }
      }
    }
    private System.Nullable<decimal> _paramfldProductNutritionEnergy;
    public System.Nullable<decimal> fldProductNutritionEnergy
    {
      get
      {
        return _paramfldProductNutritionEnergy;
      }
      set
      {
        if (!object.Equals((object)_paramfldProductNutritionEnergy, (object)value))
        {
          _paramfldProductNutritionEnergy = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductNutritionEnergy");
        }
      }
    }
    private System.Nullable<decimal> _paramfldProductNutritionSize;
    public System.Nullable<decimal> fldProductNutritionSize
    {
      get
      {
        return _paramfldProductNutritionSize;
      }
      set
      {
        if (!object.Equals((object)_paramfldProductNutritionSize, (object)value))
        {
          _paramfldProductNutritionSize = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductNutritionSize");
        }
      }
    }
    /// <summary>
    /// Zero or null is stored as given; nothing in this class divides by this value.
    /// </summary>
    private System.Nullable<decimal> _paramfldProductNutritionServes;
    public System.Nullable<decimal> fldProductNutritionServes
    {
      get
      {
        return _paramfldProductNutritionServes;
      }
      set
      {
        if (!object.Equals((object)_paramfldProductNutritionServes, (object)value))
        {
          _paramfldProductNutritionServes = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductNutritionServes");
        }
      }
    }
    private System.Nullable<long> _paramfldProductCategoryID;
    public System.Nullable<long> fldProductCategoryID
    {
      get
      {
        return _paramfldProductCategoryID;
      }
      set
      {
        if (!object.Equals((object)_paramfldProductCategoryID, (object)value))
        {
          _paramfldProductCategoryID = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductCategoryID");
        }
      }
    }
    /// <summary>
    /// The custom text slots share the string comparison rules: assigning the same text twice
    /// raises the event only the first time, and only if it differed from what was stored.
    /// </summary>
    private string _paramfldProductCustom1;
    public string fldProductCustom1
    {
      get
      {
        return _paramfldProductCustom1;
      }
      set
      {
        if (!object.Equals((object)_paramfldProductCustom1, (object)value))
        {
          _paramfldProductCustom1 = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductCustom1");
        }
      }
    }
    private string _paramfldProductCustom2;
    public string fldProductCustom2
    {
      get
      {
        return _paramfldProductCustom2;
      }
      set
      {
        if (!object.Equals((object)_paramfldProductCustom2, (object)value))
        {
          _paramfldProductCustom2 = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductCustom2");
        }
      }
    }
    private string _paramfldProductCustom3;
    public string fldProductCustom3
    {
      get
      {
        return _paramfldProductCustom3;
      }
      set
      {
        if (!object.Equals((object)_paramfldProductCustom3, (object)value))
        {
          _paramfldProductCustom3 = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductCustom3");
        }
      }
    }
    private string _paramfldProductCustomText1;
    public string fldProductCustomText1
    {
      get
      {
        return _paramfldProductCustomText1;
      }
      set
      {
        if (!object.Equals((object)_paramfldProductCustomText1, (object)value))
        {
          _paramfldProductCustomText1 = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductCustomText1");
        }
      }
    }
    private string _paramfldProductCustomText2;
    public string fldProductCustomText2
    {
      get
      {
        return _paramfldProductCustomText2;
      }
      set
      {
        if (!object.Equals((object)_paramfldProductCustomText2, (object)value))
        {
          _paramfldProductCustomText2 = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductCustomText2");
        }
      }
    }
    /// <summary>
    /// Last property with change tracking in this class; it follows the same store, set _isDirty,
    /// notify order as the others.
    /// </summary>
    private string _paramfldProductRetailReadyPackage;
    public string fldProductRetailReadyPackage
    {
      get
      {
        return _paramfldProductRetailReadyPackage;
      }
      set
      {
        if (!object.Equals((object)_paramfldProductRetailReadyPackage, (object)value))
        {
          _paramfldProductRetailReadyPackage = value;
          _isDirty = true;
          RaisePropertyChanged("fldProductRetailReadyPackage");
        }
      }
    }
    /// <summary>
    /// These fields have no setter logic of their own, so assigning them directly neither sets
    /// _isDirty nor raises PropertyChanged.
    /// </summary>
    private System.Nullable<decimal> _paramfldPriceRetailCost;
    private System.Nullable<decimal> _paramfldPriceRetailPrice1;
    private System.Nullable<decimal> _paramfldPriceRetailPrice2;
    private System.Nullable<decimal> _paramfldPriceRetailPrice3;
    private System.Nullable<decimal> _paramfldPriceRetailPrice4;
    private System.Nullable<decimal> _paramfldPriceRetailPrice5;
    private System.Nullable<decimal> _paramfldPriceRetailPrice6;
    private string _paramfldProductRetailReadyDescription;
    private System.Nullable<int> _paramfldProductPickedTarget;
    private System.Nullable<decimal> _paramfldProductPickedTargetWeight;
    private System.Nullable<decimal> _paramfldProductRetailReadyFixWeight;
    private System.Nullable<bool> _paramfldProductPiecesDependent;
    private System.Nullable<decimal> _paramfldPriceRetailPrice7;
    private System.Nullable<decimal> _paramfldPriceRetailPrice8;
    private System.Nullable<decimal> _paramfldPriceRetailPrice9;
    private System.Nullable<decimal> _paramfldPriceRetailPrice10;
    private System.Nullable<bool> _paramfldProductHideReplenishment;
    private System.Nullable<int> _paramfldProductWarningDays;
    /// <summary>
    /// These two long grade IDs read 0 when unset, while the grade IDs declared as nullable int
    /// further down read null.
    /// </summary>
    private long _paramfldMSAShabuShabuGradeID;
    private long _paramfldMSAYakinikuGradeID;
    private System.Nullable<bool> _paramfldProductFrozen;
    private System.Nullable<bool> _paramfldProductExport;
    private string _paramfldProductCustom4;
    private string _paramfldProductCustom5;
    private System.Nullable<bool> _paramProductIsSynch;
    private string _paramProductLabel;
    private System.Nullable<decimal> _paramProductPrice2;
    private string _paramProductPosForeColor;
    private string _paramProductPosBackColor;
    private System.Nullable<int> _paramProductPosSortOrder;
    private System.Nullable<decimal> _paramProductMinPrice;
    /// <summary>
    /// A non-nullable bool, so it reads false on every new instance.
    /// </summary>
    private bool _paramPosAllowDiscount;
    private System.Nullable<bool> _paramIgnoreVariableMeasure;
    private string _paramProductGLCode;
    private System.Nullable<int> _paramfldMSARoastCombiOvenGradeID;
    private System.Nullable<int> _paramfldMSASousVideDicedGradeID;
    private System.Nullable<int> _paramfldMSARoastCold2GradeID;
    private System.Nullable<int> _paramfldMSARoastCold10GradeID;
    /// <summary>
    /// Nullable DateTime, null until assigned; it is set apart from the other dates only by its
    /// name.
    /// </summary>
    private System.Nullable<DateTime> _paramfldModifiedDate;
    private System.Nullable<decimal> _paramfldProductCartonTareWeight;
    private string _paramIntegrationSystemProductSource;
    private string _paramIntegrationSystemProductID;

    /// <summary>
    /// False on every new instance; the static GetMaxEanBarcode never reads or writes it.
    /// </summary>
    private bool _isNew;
    /// <summary>
    /// Written by every setter except fldProductCode's, and only ever set to true there; none of
    /// the setters clear it, so once any tracked property changes, the instance stays dirty until
    /// something else resets the flag.
    /// </summary>
    private bool _isDirty;

    /// <summary>
    /// Gets the highest EAN barcode in use within the range that starts at the given number.
    /// </summary>
    /// <param name="eanStartNumber"></param>
    /// <param name="scConnection"></param>
    /// <param name="stTransaction"></param>
    /// <returns>The highest EAN number found in the range, or 0 if none is read</returns>
    public static async Task<long> GetMaxEanBarcode(string eanStartNumber, SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
      // Stays 0 unless a row is read and its value parses as a long.
      long barcode = 0;
      long _eanStartNumber;
      // The TryParse result is ignored: text that is not a valid long, such as "" or "93A", leaves
      // _eanStartNumber at 0, so the query then searches 0 through 9999 instead of failing.
      long.TryParse(eanStartNumber, out _eanStartNumber);
      // The block is 10000 numbers wide, with an inclusive lower bound and an exclusive upper
      // bound; for start "9300000000000" the query covers 9300000000000 through 9300000009999.
      // Both bounds are long values formatted into the text, so only digits and a possible minus
      // sign appear.
      var sql = $"SELECT MAX(fldProductEANBarcode) AS MaxEAN FROM PRODUCT WHERE (fldProductEANBarcode >= {_eanStartNumber}) AND (fldProductEANBarcode < {_eanStartNumber + 10000})";

      // A null stTransaction runs the command outside any transaction. When one is supplied it
      // must belong to scConnection, which must already be open, because this method never opens
      // or closes the connection.
      using (SqlCommand scCommand = new SqlCommand(sql, scConnection, stTransaction))
      {
        // The reader is disposed before the command, and both are disposed even when the exception
        // below is thrown.
        using (SqlDataReader reader = await scCommand.ExecuteReaderAsync())
        {
          // An aggregate with no GROUP BY returns exactly one row, so this loop body runs once.
          while (await reader.ReadAsync())
          {
            // MAX over no matching rows yields NULL, so an unused block ends here with an
            // exception rather than a 0 result; a caller that wants to begin a fresh block has to
            // catch it.
            if (reader[0] == DBNull.Value)
            {
              throw new Exception("Failed to retrieve EAN barcode");
            }

            // The value is converted through its string form; if parsing failed, barcode would
            // become 0. For a block holding 9300000000005 and 9300000000012, the result is
            // 9300000000012.
            long.TryParse(reader[0].ToString(), out barcode);
          }

          // Returns 0 only when no row was read or the value did not parse as a long.
          return barcode;
        }
      }
    }
}
}
