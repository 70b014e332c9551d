/*
 * Maps product records to and from JSON through Json.NET and supplies a Json.NET converter that
 * reads boolean values written in several text forms. JDProduct is a property bag: each public
 * property wraps one private field and carries a JsonProperty attribute, so the serializer reads
 * and writes the snake_case key named there, not the C# name. Counts, weights and dates are
 * nullable, so a missing or null JSON value stays null rather than becoming zero or a minimum
 * date. Flag-like values such as Active, HalalStatus or EUElegible are plain strings, so they keep
 * whatever text the JSON carries. BooleanJsonConverter sits beside the class and acts only when a
 * serializer is given it, turning yes/no, y/n and 1/0 style values into bool and writing bools
 * back as quoted text.
 */
using Newtonsoft.Json;
using System;

namespace Valtatia.JalreRex
{
    public class JDProduct
    {
        /// <summary>
        /// Each backing field is either a reference type or a Nullable value type. A newly built
        /// JDProduct therefore holds null in every field until the serializer or caller sets it.
        /// </summary>
        private string _ProductID;
        private string _ProductName;
        private string _PackType;
        private string _UnitType;
        private string _FullDescription;
        private string _ShortName;
        /// <summary>
        /// Nullable int, so a record with no material number stays null and is not confused with a
        /// real material 0.
        /// </summary>
        private int? _MaterialID;
        private string _GroupSid;
        private string _CustomerCode;
        private string _GTIN;
        /// <summary>
        /// Decimal rather than double, so weights read from JSON keep their exact decimal digits,
        /// for example 2.35 stays 2.35.
        /// </summary>
        private decimal? _AverageWeight;
        /// <summary>
        /// Nullable DateTime, so a product that has no production or modification date in the JSON
        /// stays null instead of DateTime.MinValue.
        /// </summary>
        private DateTime? _LastProduced;
        private DateTime? _LastModified;
        private string _LabelLine1;
        private string _LabelLine2;
        private string _LabeLLine3;
        private string _LabelLine4;
        private string _CategoryID;
        private string _RefrigerationCode;
        private string _RefrigerationText;
        private string _HamCode;
        private string _HeaderText;
        private string _GroupText;
        private string _CarcassText;
        private string _BoneStatus;
        private string _ReportGroup;
        private string _Ahecc;
        private string _HalalStatus;
        private string _HgpStatus;
        private string _LabelHasPieces;
        private string _EColiTest;
        private string _EUElegible;
        private string _SAElegible;
        private string _CuttingSpec;
        private string _PackingSpec;
        private string _TrimmingSpec;
        private string _Notes;
        private string _AbbreviatedNote;
        private int? _PackedFor;
        private string _PackagingID;
        private string _PiecePackagingID;
        private int? _BagCount;
        private int? _PieceCount;
        private decimal? _PieceMinWeight;
        private decimal? _PieceMaxWeight;
        private decimal? _CartonMinWeight;
        private decimal? _CartonMaxWeight;
        private int? _FatMin;
        private int? _FatMax;
        private int? _QuarteringSite;
        private int? _DaysAged;
        private int? _ExpiryValue;
        private string _ExpiryMethod;
        private string _Insert1;
        private string _Insert2;
        private string _Insert3;
        private string _Insert4;
        private string _Insert5;
        private string _Insert6;
        private string _Insert7;
        private string _Insert8;
        private string _PackLabel;
        private string _Active;

        /// <summary>
        /// Json.NET builds an instance through this public parameterless constructor and then fills
        /// in the properties one by one. Properties absent from the JSON keep their null defaults.
        /// </summary>
        public JDProduct()
        {
        }

        /// <summary>
        /// The attribute value, not the property name, is the key used in both directions, so
        /// renaming the property does not change the JSON. Changing the attribute string breaks
        /// reading of existing data.
        /// </summary>
        [JsonProperty("product_ID")]
        public string ProductID
        {
            get { return _ProductID; }
            set { _ProductID = value; }
        }
        
        [JsonProperty("product_name")]
        public string ProductName
        {
            get { return _ProductName; }
            set { _ProductName = value; }
        }
        
        [JsonProperty("pack_type")]
        public string PackType
        {
            get { return _PackType; }
            set { _PackType = value; }
        }
        
        [JsonProperty("unit_type")]
        public string UnitType
        {
            get { return _UnitType; }
            set { _UnitType = value; }
        }
        
        [JsonProperty("full_description")]
        public string FullDescription
        {
            get { return _FullDescription; }
            set { _FullDescription = value; }
        }
        
        [JsonProperty("short_name")]
        public string ShortName
        {
            get { return _ShortName; }
            set { _ShortName = value; }
        }
        
        [JsonProperty("material_ID")]
        public int? MaterialID
        {
            get { return _MaterialID; }
            set { _MaterialID = value; }
        }
        
        /// <summary>
        /// The key mixes cases as "group_Sid". Json.NET tries an exact match first and falls back
        /// to a case-insensitive one when reading, and when writing it uses this spelling exactly.
        /// </summary>
        [JsonProperty("group_Sid")]
        public string GroupSid
        {
            get { return _GroupSid; }
            set { _GroupSid = value; }
        }
        
        [JsonProperty("customer_code")]
        public string CustomerCode
        {
            get { return _CustomerCode; }
            set { _CustomerCode = value; }
        }
        
        /// <summary>
        /// The JSON key is the upper-case "GTIN", unlike the snake_case keys around it. It is kept
        /// as a string, so leading zeros in the code survive.
        /// </summary>
        [JsonProperty("GTIN")]
        public string GTIN
        {
            get { return _GTIN; }
            set { _GTIN = value; }
        }
        
        [JsonProperty("average_weight")]
        public decimal? AverageWeight
        {
            get { return _AverageWeight; }
            set { _AverageWeight = value; }
        }
        
        [JsonProperty("last_produced")]
        public DateTime? LastProduced
        {
            get { return _LastProduced; }
            set { _LastProduced = value; }
        }
        
        [JsonProperty("last_modified")]
        public DateTime? LastModified
        {
            get { return _LastModified; }
            set { _LastModified = value; }
        }
        
        [JsonProperty("label_line1")]
        public string LabelLine1
        {
            get { return _LabelLine1; }
            set { _LabelLine1 = value; }
        }
        
        [JsonProperty("label_line2")]
        public string LabelLine2
        {
            get { return _LabelLine2; }
            set { _LabelLine2 = value; }
        }
        
        [JsonProperty("label_line3")]
        public string LabeLLine3
        {
            get { return _LabeLLine3; }
            set { _LabeLLine3 = value; }
        }
        
        [JsonProperty("label_line4")]
        public string LabelLine4
        {
            get { return _LabelLine4; }
            set { _LabelLine4 = value; }
        }
        
        [JsonProperty("category_ID")]
        public string CategoryID
        {
            get { return _CategoryID; }
            set { _CategoryID = value; }
        }
        
        [JsonProperty("refrigeration_cd")]
        public string RefrigerationCode
        {
            get { return _RefrigerationCode; }
            set { _RefrigerationCode = value; }
        }
        
        [JsonProperty("refrigeration_txt")]
        public string RefrigerationText
        {
            get { return _RefrigerationText; }
            set { _RefrigerationText = value; }
        }
        
        [JsonProperty("HAM_cd")]
        public string HamCode
        {
            get { return _HamCode; }
            set { _HamCode = value; }
        }
        
        [JsonProperty("header_txt")]
        public string HeaderText
        {
            get { return _HeaderText; }
            set { _HeaderText = value; }
        }
        
        [JsonProperty("group_txt")]
        public string GroupText
        {
            get { return _GroupText; }
            set { _GroupText = value; }
        }
        
        /// <summary>
        /// The key is spelled "carcase_txt" while the property is CarcassText. Only the attribute
        /// spelling matters to the serializer.
        /// </summary>
        [JsonProperty("carcase_txt")]
        public string CarcassText
        {
            get { return _CarcassText; }
            set { _CarcassText = value; }
        }
        
        [JsonProperty("bone_status")]
        public string BoneStatus
        {
            get { return _BoneStatus; }
            set { _BoneStatus = value; }
        }
        
        [JsonProperty("report_group")]
        public string ReportGroup
        {
            get { return _ReportGroup; }
            set { _ReportGroup = value; }
        }
        
        [JsonProperty("ahecc")]
        public string Ahecc
        {
            get { return _Ahecc; }
            set { _Ahecc = value; }
        }
        
        [JsonProperty("halal_status")]
        public string HalalStatus
        {
            get { return _HalalStatus; }
            set { _HalalStatus = value; }
        }
        
        [JsonProperty("hgp_status")]
        public string HgpStatus
        {
            get { return _HgpStatus; }
            set { _HgpStatus = value; }
        }
        
        /// <summary>
        /// This flag is stored as text, not bool. BooleanJsonConverter, which handles only bool,
        /// never changes it, so values such as "Y" or "1" pass through unchanged.
        /// </summary>
        [JsonProperty("label_has_pieces")]
        public string LabelHasPieces
        {
            get { return _LabelHasPieces; }
            set { _LabelHasPieces = value; }
        }
        
        [JsonProperty("ecoli_test")]
        public string EColiTest
        {
            get { return _EColiTest; }
            set { _EColiTest = value; }
        }
        
        [JsonProperty("eu_elegible")]
        public string EUElegible
        {
            get { return _EUElegible; }
            set { _EUElegible = value; }
        }
        
        [JsonProperty("sa_elegible")]
        public string SAElegible
        {
            get { return _SAElegible; }
            set { _SAElegible = value; }
        }
        
        [JsonProperty("cutting_spec")]
        public string CuttingSpec
        {
            get { return _CuttingSpec; }
            set { _CuttingSpec = value; }
        }
        
        [JsonProperty("packing_spec")]
        public string PackingSpec
        {
            get { return _PackingSpec; }
            set { _PackingSpec = value; }
        }
        
        [JsonProperty("trimming_spec")]
        public string TrimmingSpec
        {
            get { return _TrimmingSpec; }
            set { _TrimmingSpec = value; }
        }
        
        [JsonProperty("notes")]
        public string Notes
        {
            get { return _Notes; }
            set { _Notes = value; }
        }
        
        [JsonProperty("abbreviated_note")]
        public string AbbreviatedNote
        {
            get { return _AbbreviatedNote; }
            set { _AbbreviatedNote = value; }
        }
        
        [JsonProperty("packed_for")]
        public int? PackedFor
        {
            get { return _PackedFor; }
            set { _PackedFor = value; }
        }
        
        [JsonProperty("packaging_ID")]
        public string PackagingID
        {
            get { return _PackagingID; }
            set { _PackagingID = value; }
        }
        
        [JsonProperty("piece_packaging_ID")]
        public string PiecePackagingID
        {
            get { return _PiecePackagingID; }
            set { _PiecePackagingID = value; }
        }
        
        [JsonProperty("bag_count")]
        public int? BagCount
        {
            get { return _BagCount; }
            set { _BagCount = value; }
        }
        
        [JsonProperty("piece_count")]
        public int? PieceCount
        {
            get { return _PieceCount; }
            set { _PieceCount = value; }
        }
        
        /// <summary>
        /// The piece and carton weight limits are independent nullable decimals. No code here
        /// checks that a minimum is at or below its maximum.
        /// </summary>
        [JsonProperty("piece_min_wght")]
        public decimal? PieceMinWeight
        {
            get { return _PieceMinWeight; }
            set { _PieceMinWeight = value; }
        }
        
        [JsonProperty("piece_max_wght")]
        public decimal? PieceMaxWeight
        {
            get { return _PieceMaxWeight; }
            set { _PieceMaxWeight = value; }
        }
        
        [JsonProperty("carton_min_wght")]
        public decimal? CartonMinWeight
        {
            get { return _CartonMinWeight; }
            set { _CartonMinWeight = value; }
        }
        
        [JsonProperty("carton_max_wght")]
        public decimal? CartonMaxWeight
        {
            get { return _CartonMaxWeight; }
            set { _CartonMaxWeight = value; }
        }
        
        /// <summary>
        /// Fat limits are nullable ints, so a fractional JSON value such as 12.5 cannot be held
        /// here.
        /// </summary>
        [JsonProperty("fat_min")]
        public int? FatMin
        {
            get { return _FatMin; }
            set { _FatMin = value; }
        }
        
        [JsonProperty("fat_max")]
        public int? FatMax
        {
            get { return _FatMax; }
            set { _FatMax = value; }
        }
        
        [JsonProperty("quartering_site")]
        public int? QuarteringSite
        {
            get { return _QuarteringSite; }
            set { _QuarteringSite = value; }
        }
        
        [JsonProperty("days_aged")]
        public int? DaysAged
        {
            get { return _DaysAged; }
            set { _DaysAged = value; }
        }
        
        /// <summary>
        /// The expiry number and ExpiryMethod are separate fields. Nothing in this class ties them
        /// together, so either can be set without the other.
        /// </summary>
        [JsonProperty("expiry_value")]
        public int? ExpiryValue
        {
            get { return _ExpiryValue; }
            set { _ExpiryValue = value; }
        }
        
        [JsonProperty("expiry_method")]
        public string ExpiryMethod
        {
            get { return _ExpiryMethod; }
            set { _ExpiryMethod = value; }
        }
        
        [JsonProperty("insert1")]
        public string Insert1
        {
            get { return _Insert1; }
            set { _Insert1 = value; }
        }
        
        [JsonProperty("insert2")]
        public string Insert2
        {
            get { return _Insert2; }
            set { _Insert2 = value; }
        }
        
        [JsonProperty("insert3")]
        public string Insert3
        {
            get { return _Insert3; }
            set { _Insert3 = value; }
        }
        
        [JsonProperty("insert4")]
        public string Insert4
        {
            get { return _Insert4; }
            set { _Insert4 = value; }
        }
        
        [JsonProperty("insert5")]
        public string Insert5
        {
            get { return _Insert5; }
            set { _Insert5 = value; }
        }
        
        [JsonProperty("insert6")]
        public string Insert6
        {
            get { return _Insert6; }
            set { _Insert6 = value; }
        }
        
        [JsonProperty("insert7")]
        public string Insert7
        {
            get { return _Insert7; }
            set { _Insert7 = value; }
        }

        [JsonProperty("insert8")]
        public string Insert8
        {
            get { return _Insert8; }
            set { _Insert8 = value; }
        }

        [JsonProperty("pack_label")]
        public string PackLabel
        {
            get { return _PackLabel; }
            set { _PackLabel = value; }
        }

        /// <summary>
        /// The key is capitalised "Active", unlike the rest. The value is a string, so "Y", "true"
        /// or "1" are stored exactly as sent.
        /// </summary>
        [JsonProperty("Active")]
        public string Active
        {
            get { return _Active; }
            set { _Active = value; }
        }
    }

    /// <summary>
    /// A Json.NET converter that reads a bool from loose text and writes one back as a quoted
    /// string. It has no state, so one instance can serve many calls.
    /// </summary>
    class BooleanJsonConverter : JsonConverter
    {
        public BooleanJsonConverter()
        {
        }

        /// <summary>
        /// Matches only the exact type bool. Nullable bool is a different Type object, so this test
        /// returns false for it.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(bool);
        }

        /// <summary>
        /// Reads the current token's raw value, normalises it to lower-case trimmed text and maps
        /// known spellings to true or false. Anything else goes to a plain serializer.
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {

            // A JSON null token has a null Value and returns null at once. So does any token that
            // carries no scalar, such as the start of an object.
            if (reader.Value == null) return null;

            // Trim and lower-case let " Yes ", "YES" and "yes" match the same case. A JSON true
            // arrives as a boxed bool whose ToString is "True", which becomes "true". An integer 1
            // arrives as a boxed long and becomes "1".
            string s = reader.Value.ToString().ToLower().Trim();

            switch (s)
            {
                case "true":
                case "yes":
                case "y":
                case "1":
                    // Four spellings give true: "true", "yes", "y" and "1". A number such as 2 or
                    // a string such as "on" matches none of them and falls through to the default.
                    return true;
                case "false":
                case "no":
                case "n":
                case "0":
                    return false;
                default:
                    // Unrecognised input goes to a new JsonSerializer with default settings,
                    // reading from the reader's current position. The caller's serializer, its
                    // settings and its converters are not used for this value. A value that
                    // serializer cannot turn into the target type ends the read with its
                    // exception.
                    return new JsonSerializer().Deserialize(reader, objectType);
            }
        }

        /// <summary>
        /// Writes bools as JSON strings rather than JSON true/false literals. A true value comes
        /// out as "true" in quotes. Reading that text back through ReadJson gives the same bool
        /// again.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // A bool with a value boxes to a plain bool, so it takes this branch.
            if (value is bool)
            {
                if ((bool)value)
                {
                    writer.WriteValue("true");
                }
                else
                {
                    writer.WriteValue("false");
                }
            }
            else if (value is bool?)
            {
                // Unwraps the nullable so HasValue can tell a missing value, written as JSON null,
                // from a present one.
                bool? bValue = (bool?)value;
                if (bValue.HasValue)
                {
                    if (bValue.Value)
                    {
                        writer.WriteValue("true");
                    }
                    else
                    {
                        writer.WriteValue("false");
                    }
                }
                else
                {
                    writer.WriteNull();
                }
            }
            else
            {
                // A value that is not a bool is written with the writer's general WriteValue
                // overload. This writes the value's normal JSON form.
                writer.WriteValue(value);
            }
        }
    }
}
