/*
 * Holds one body record as a flat set of nullable values that Newtonsoft.Json maps to and from
 * JSON objects through the key named in each JsonProperty attribute. Each property has a plain
 * getter over its own private backing field. Each setter writes the field only when the new value
 * differs under the type's != operator, so an assignment has no other effect. No member reads
 * another, so properties can be set in any order, and a JSON object with missing keys leaves the
 * matching fields null. Halal is the only property routed through a custom converter.
 */
using System;
using Newtonsoft.Json;

namespace Valtatia.JalreRex
{
    /// <summary>
    /// Newtonsoft builds an instance through the public parameterless constructor and then calls
    /// one setter per matched key. Under default settings, a key with no matching JsonProperty name
    /// is skipped and binds to no field here.
    /// </summary>
    public class JDLotBody
    {
        /// <summary>
        /// Every backing field is a string or a Nullable type and starts as null, so an unset value
        /// reads as null rather than zero, false or DateTime.MinValue. Callers must check for null
        /// or HasValue before using any of them.
        /// </summary>
        private int? _BodyID;
        private System.Nullable<System.DateTime> _KillDate;
        private string _RFID;
        private System.Nullable<int> _KillNo;
        private string _Sex;
        private System.Nullable<decimal> _BodyHotWeight;
        private System.Nullable<decimal> _BodyColdWeight;
        private System.Nullable<decimal> _BleedWeight;
        private System.Nullable<System.DateTime> _KillTime;
        private System.Nullable<int> _Dentition;
        private string _Grade;
        private string _Marbling;
        private string _MeatColour;
        private string _InterMusclularFat;
        private System.Nullable<int> _Ossification;
        private System.Nullable<bool> _Halal;
        private System.Nullable<int> _BoningRun;
        private string _BoningRunName;
        /// <summary>
        /// The left and right fields form two groups with the same shape, and their JSON keys
        /// differ only by the left_ or right_ prefix, so the two sides can be compared member by
        /// member.
        /// </summary>
        private string _LeftStatus;
        private System.Nullable<decimal> _LeftHotWeight;
        private System.Nullable<decimal> _LeftColdWeight;
        private System.Nullable<System.DateTime> _LeftKillFloorGradingTime;
        private System.Nullable<System.DateTime> _LeftChillerGradingTime;
        private System.Nullable<System.DateTime> _LeftBoneTime;
        private System.Nullable<int> _LeftBruise;
        private System.Nullable<int> _LeftP8Fat;
        private string _LeftButtShape;
        private string _LeftLocation;
        private System.Nullable<int> _LeftKillFloorDestinationCode;
        private string _LeftKillFloorDestinationText;
        private string _LeftKillFloorDestinationOwner;
        private string _RightStatus;
        private System.Nullable<decimal> _RightHotWeight;
        private System.Nullable<decimal> _RightColdWeight;
        private System.Nullable<System.DateTime> _RightKillFloorGradingTime;
        private System.Nullable<System.DateTime> _RightCillerGradingTime;
        private System.Nullable<System.DateTime> _RightBoneTime;
        private System.Nullable<int> _RightBruise;
        private System.Nullable<int> _RightP8Fat;
        private string _RightButtShape;
        private string _RightLocation;
        private System.Nullable<int> _RightKillFloorDestinationCode;
        private string _RightKillFloorDestinationText;
        private string _RightKillFloorDestinationOwner;
        /// <summary>
        /// The last group is an inspection time and nine string columns. This class gives their
        /// text no meaning, so any string, including an empty one, is stored as given.
        /// </summary>
        private System.Nullable<System.DateTime> _InspectTime;
        private string _CondemnAll;
        private string _DefectHead;
        private string _DefectHeart;
        private string _DefectLiver;
        private string _DefectLungs;
        private string _DefectTail;
        private string _DefectSkirt;
        private string _DefectTongue;
        private string _DefectViscera;

        /// <summary>
        /// Leaves every field null, so both a JSON deserializer and direct callers start from an
        /// all-null body and fill only what they set.
        /// </summary>
        public JDLotBody()
        {
        }

        /// <summary>
        /// The attribute's string, not the C# name, decides the JSON key, so renaming BodyID leaves
        /// the JSON unchanged. bodyID and rfID are the only keys with upper-case letters; the rest
        /// are lower case.
        /// </summary>
        [JsonProperty("bodyID")]
        public System.Nullable<int> BodyID
        {
            get
            {
                return this._BodyID;
            }
            set
            {
                // For Nullable<int>, the lifted != treats two nulls as equal and null against any
                // number as unequal. With null stored, setting 5 assigns; with 5 stored, setting 5
                // skips; with 5 stored, setting null stores null. An equal value would be the same
                // value, so the check only skips a write that changes nothing.
                if ((this._BodyID != value))
                {
                    this._BodyID = value;
                }
            }
        }

        /// <summary>
        /// Nullable&lt;DateTime&gt; comparison looks only at ticks, not Kind. If KillDate holds a
        /// Local time and a Utc value with the same ticks is set, the guard skips the write and the
        /// Local Kind stays, which can change how the value is written to JSON.
        /// </summary>
        [JsonProperty("kill_date")]
        public System.Nullable<System.DateTime> KillDate
        {
            get
            {
                return this._KillDate;
            }
            set
            {
                if ((this._KillDate != value))
                {
                    this._KillDate = value;
                }
            }
        }

        [JsonProperty("rfID")]
        public string RFID
        {
            get
            {
                return this._RFID;
            }
            set
            {
                // String != compares by ordinal value, so the guard is case-sensitive: stored "ab"
                // and new "AB" differ and assign. Null and the empty string also differ, so
                // setting "" over null stores "".
                if ((this._RFID != value))
                {
                    this._RFID = value;
                }
            }
        }

        /// <summary>
        /// A JSON null under kill_no clears this value, while an absent key leaves it as it was.
        /// The property keeps no record of which of the two happened.
        /// </summary>
        [JsonProperty("kill_no")]
        public System.Nullable<int> KillNo
        {
            get
            {
                return this._KillNo;
            }
            set
            {
                if ((this._KillNo != value))
                {
                    this._KillNo = value;
                }
            }
        }

        /// <summary>
        /// No check limits Sex to a set of codes, so whatever string arrives is kept, including
        /// empty or unexpected text.
        /// </summary>
        [JsonProperty("sex")]
        public string Sex
        {
            get
            {
                return this._Sex;
            }
            set
            {
                if ((this._Sex != value))
                {
                    this._Sex = value;
                }
            }
        }

        /// <summary>
        /// Decimal equality ignores trailing zeros. With 12.5m stored, setting 12.50m compares
        /// equal and is skipped, so the field keeps scale 1 and its ToString gives 12.5, not 12.50.
        /// The same holds for every decimal weight below.
        /// </summary>
        [JsonProperty("body_hscw")]
        public System.Nullable<decimal> BodyHotWeight
        {
            get
            {
                return this._BodyHotWeight;
            }
            set
            {
                if ((this._BodyHotWeight != value))
                {
                    this._BodyHotWeight = value;
                }
            }
        }

        /// <summary>
        /// BodyColdWeight is stored apart from BodyHotWeight and from the side weights. No total is
        /// computed or checked, so a body value need not match left plus right.
        /// </summary>
        [JsonProperty("body_cweight")]
        public System.Nullable<decimal> BodyColdWeight
        {
            get
            {
                return this._BodyColdWeight;
            }
            set
            {
                if ((this._BodyColdWeight != value))
                {
                    this._BodyColdWeight = value;
                }
            }
        }

        /// <summary>
        /// BleedWeight has no link to either body weight. A value larger than BodyHotWeight is
        /// accepted as is.
        /// </summary>
        [JsonProperty("bleed_weight")]
        public System.Nullable<decimal> BleedWeight
        {
            get
            {
                return this._BleedWeight;
            }
            set
            {
                if ((this._BleedWeight != value))
                {
                    this._BleedWeight = value;
                }
            }
        }

        /// <summary>
        /// KillTime is a separate DateTime from KillDate, and nothing ties the date part of one to
        /// the other, so the two can disagree if the source sends them that way.
        /// </summary>
        [JsonProperty("kill_time")]
        public System.Nullable<System.DateTime> KillTime
        {
            get
            {
                return this._KillTime;
            }
            set
            {
                if ((this._KillTime != value))
                {
                    this._KillTime = value;
                }
            }
        }

        /// <summary>
        /// Dentition accepts any int, including zero and negatives; no range is enforced here.
        /// </summary>
        [JsonProperty("dentition")]
        public System.Nullable<int> Dentition
        {
            get
            {
                return this._Dentition;
            }
            set
            {
                if ((this._Dentition != value))
                {
                    this._Dentition = value;
                }
            }
        }

        /// <summary>
        /// Grade and the next three quality fields are kept as text. A numeric-looking value such
        /// as "2" stays a string, so any arithmetic or numeric ordering needs an explicit parse by
        /// the caller.
        /// </summary>
        [JsonProperty("grade")]
        public string Grade
        {
            get
            {
                return this._Grade;
            }
            set
            {
                if ((this._Grade != value))
                {
                    this._Grade = value;
                }
            }
        }

        [JsonProperty("marbling")]
        public string Marbling
        {
            get
            {
                return this._Marbling;
            }
            set
            {
                if ((this._Marbling != value))
                {
                    this._Marbling = value;
                }
            }
        }

        [JsonProperty("meat_colour")]
        public string MeatColour
        {
            get
            {
                return this._MeatColour;
            }
            set
            {
                if ((this._MeatColour != value))
                {
                    this._MeatColour = value;
                }
            }
        }

        /// <summary>
        /// The key im_fat binds to InterMusclularFat. Readers and writers use only the key, so it
        /// must stay the same if the property is renamed.
        /// </summary>
        [JsonProperty("im_fat")]
        public string InterMusclularFat
        {
            get
            {
                return this._InterMusclularFat;
            }
            set
            {
                if ((this._InterMusclularFat != value))
                {
                    this._InterMusclularFat = value;
                }
            }
        }

        /// <summary>
        /// Ossification, like Dentition, is an unchecked Nullable&lt;int&gt;, so null means "not
        /// supplied" and zero is a real value.
        /// </summary>
        [JsonProperty("ossification")]
        public System.Nullable<int> Ossification
        {
            get
            {
                return this._Ossification;
            }
            set
            {
                if ((this._Ossification != value))
                {
                    this._Ossification = value;
                }
            }
        }

        /// <summary>
        /// Halal is the only property with a JsonConverter attribute, so reading and writing this
        /// key go through BooleanJsonConverter rather than Newtonsoft's default bool handling.
        /// Which JSON forms are accepted depends on that converter.
        /// </summary>
        [JsonProperty("halal"), JsonConverter(typeof(BooleanJsonConverter))]
        public System.Nullable<bool> Halal
        {
            get
            {
                return this._Halal;
            }
            set
            {
                // Nullable<bool> has three states, and the guard tells them apart. Null to false
                // assigns, false to false skips, and true to null assigns null.
                if ((this._Halal != value))
                {
                    this._Halal = value;
                }
            }
        }

        /// <summary>
        /// BoningRun and BoningRunName are separate fields, and setting one never updates the
        /// other. A number and a name can arrive mismatched, or one can be null while the other is
        /// set.
        /// </summary>
        [JsonProperty("boning_run")]
        public System.Nullable<int> BoningRun
        {
            get
            {
                return this._BoningRun;
            }
            set
            {
                if ((this._BoningRun != value))
                {
                    this._BoningRun = value;
                }
            }
        }

        [JsonProperty("boning_run_name")]
        public string BoningRunName
        {
            get
            {
                return this._BoningRunName;
            }
            set
            {
                if ((this._BoningRunName != value))
                {
                    this._BoningRunName = value;
                }
            }
        }

        /// <summary>
        /// LeftStatus is free text with no transition checks, so any status can replace any other.
        /// </summary>
        [JsonProperty("left_status")]
        public string LeftStatus
        {
            get
            {
                return this._LeftStatus;
            }
            set
            {
                if ((this._LeftStatus != value))
                {
                    this._LeftStatus = value;
                }
            }
        }

        /// <summary>
        /// Each side weight stands alone. With LeftHotWeight 150.2 and RightHotWeight 149.8,
        /// BodyHotWeight stays at whatever was set, not 300.0.
        /// </summary>
        [JsonProperty("left_hscw")]
        public System.Nullable<decimal> LeftHotWeight
        {
            get
            {
                return this._LeftHotWeight;
            }
            set
            {
                if ((this._LeftHotWeight != value))
                {
                    this._LeftHotWeight = value;
                }
            }
        }

        [JsonProperty("left_cwght")]
        public System.Nullable<decimal> LeftColdWeight
        {
            get
            {
                return this._LeftColdWeight;
            }
            set
            {
                if ((this._LeftColdWeight != value))
                {
                    this._LeftColdWeight = value;
                }
            }
        }

        /// <summary>
        /// The left timestamps are not ordered against each other or against KillTime. A bone time
        /// earlier than a grading time is stored without complaint.
        /// </summary>
        [JsonProperty("left_kfgradetime")]
        public System.Nullable<System.DateTime> LeftKillFloorGradingTime
        {
            get
            {
                return this._LeftKillFloorGradingTime;
            }
            set
            {
                if ((this._LeftKillFloorGradingTime != value))
                {
                    this._LeftKillFloorGradingTime = value;
                }
            }
        }

        [JsonProperty("left_chgradetime")]
        public System.Nullable<System.DateTime> LeftChillerGradingTime
        {
            get
            {
                return this._LeftChillerGradingTime;
            }
            set
            {
                if ((this._LeftChillerGradingTime != value))
                {
                    this._LeftChillerGradingTime = value;
                }
            }
        }

        [JsonProperty("left_bonetime")]
        public System.Nullable<System.DateTime> LeftBoneTime
        {
            get
            {
                return this._LeftBoneTime;
            }
            set
            {
                if ((this._LeftBoneTime != value))
                {
                    this._LeftBoneTime = value;
                }
            }
        }

        /// <summary>
        /// LeftBruise and LeftP8Fat are whole numbers with no range check, and zero is distinct
        /// from null.
        /// </summary>
        [JsonProperty("left_bruise")]
        public System.Nullable<int> LeftBruise
        {
            get
            {
                return this._LeftBruise;
            }
            set
            {
                if ((this._LeftBruise != value))
                {
                    this._LeftBruise = value;
                }
            }
        }

        [JsonProperty("left_p8fat")]
        public System.Nullable<int> LeftP8Fat
        {
            get
            {
                return this._LeftP8Fat;
            }
            set
            {
                if ((this._LeftP8Fat != value))
                {
                    this._LeftP8Fat = value;
                }
            }
        }

        /// <summary>
        /// LeftButtShape and LeftLocation are free strings; this class neither trims nor validates
        /// them.
        /// </summary>
        [JsonProperty("left_buttshape")]
        public string LeftButtShape
        {
            get
            {
                return this._LeftButtShape;
            }
            set
            {
                if ((this._LeftButtShape != value))
                {
                    this._LeftButtShape = value;
                }
            }
        }

        [JsonProperty("left_location")]
        public string LeftLocation
        {
            get
            {
                return this._LeftLocation;
            }
            set
            {
                if ((this._LeftLocation != value))
                {
                    this._LeftLocation = value;
                }
            }
        }

        /// <summary>
        /// The left destination is split into a numeric code, a text and an owner. Each is set
        /// separately, so this class does not keep the code and the text consistent.
        /// </summary>
        [JsonProperty("left_destination_cd")]
        public System.Nullable<int> LeftKillFloorDestinationCode
        {
            get
            {
                return this._LeftKillFloorDestinationCode;
            }
            set
            {
                if ((this._LeftKillFloorDestinationCode != value))
                {
                    this._LeftKillFloorDestinationCode = value;
                }
            }
        }

        [JsonProperty("left_destination_txt")]
        public string LeftKillFloorDestinationText
        {
            get
            {
                return this._LeftKillFloorDestinationText;
            }
            set
            {
                if ((this._LeftKillFloorDestinationText != value))
                {
                    this._LeftKillFloorDestinationText = value;
                }
            }
        }

        [JsonProperty("left_destination_owner")]
        public string LeftKillFloorDestinationOwner
        {
            get
            {
                return this._LeftKillFloorDestinationOwner;
            }
            set
            {
                if ((this._LeftKillFloorDestinationOwner != value))
                {
                    this._LeftKillFloorDestinationOwner = value;
                }
            }
        }

        /// <summary>
        /// The right group mirrors the left one key for key under the right_ prefix, and the same
        /// rules apply: unchecked strings, independent weights and tick-only DateTime comparison.
        /// </summary>
        [JsonProperty("right_status")]
        public string RightStatus
        {
            get
            {
                return this._RightStatus;
            }
            set
            {
                if ((this._RightStatus != value))
                {
                    this._RightStatus = value;
                }
            }
        }

        [JsonProperty("right_hscw")]
        public System.Nullable<decimal> RightHotWeight
        {
            get
            {
                return this._RightHotWeight;
            }
            set
            {
                if ((this._RightHotWeight != value))
                {
                    this._RightHotWeight = value;
                }
            }
        }

        /// <summary>
        /// RightColdWeight follows the same decimal rule: with 80.0m stored, setting 80m is skipped
        /// and the stored scale stays.
        /// </summary>
        [JsonProperty("right_cwght")]
        public System.Nullable<decimal> RightColdWeight
        {
            get
            {
                return this._RightColdWeight;
            }
            set
            {
                if ((this._RightColdWeight != value))
                {
                    this._RightColdWeight = value;
                }
            }
        }

        [JsonProperty("right_kfgradetime")]
        public System.Nullable<System.DateTime> RightKillFloorGradingTime
        {
            get
            {
                return this._RightKillFloorGradingTime;
            }
            set
            {
                if ((this._RightKillFloorGradingTime != value))
                {
                    this._RightKillFloorGradingTime = value;
                }
            }
        }

        /// <summary>
        /// Backed by _RightCillerGradingTime and keyed right_chgradetime, it is the counterpart of
        /// LeftChillerGradingTime under left_chgradetime. The keys line up even though the C# names
        /// are spelled differently.
        /// </summary>
        [JsonProperty("right_chgradetime")]
        public System.Nullable<System.DateTime> RightCillerGradingTime
        {
            get
            {
                return this._RightCillerGradingTime;
            }
            set
            {
                if ((this._RightCillerGradingTime != value))
                {
                    this._RightCillerGradingTime = value;
                }
            }
        }

        [JsonProperty("right_bonetime")]
        public System.Nullable<System.DateTime> RightBoneTime
        {
            get
            {
                return this._RightBoneTime;
            }
            set
            {
                if ((this._RightBoneTime != value))
                {
                    this._RightBoneTime = value;
                }
            }
        }

        [JsonProperty("right_bruise")]
        public System.Nullable<int> RightBruise
        {
            get
            {
                return this._RightBruise;
            }
            set
            {
                if ((this._RightBruise != value))
                {
                    this._RightBruise = value;
                }
            }
        }

        /// <summary>
        /// RightP8Fat is independent of LeftP8Fat. Nothing averages or compares the two sides.
        /// </summary>
        [JsonProperty("right_p8fat")]
        public System.Nullable<int> RightP8Fat
        {
            get
            {
                return this._RightP8Fat;
            }
            set
            {
                if ((this._RightP8Fat != value))
                {
                    this._RightP8Fat = value;
                }
            }
        }

        [JsonProperty("right_buttshape")]
        public string RightButtShape
        {
            get
            {
                return this._RightButtShape;
            }
            set
            {
                if ((this._RightButtShape != value))
                {
                    this._RightButtShape = value;
                }
            }
        }

        [JsonProperty("right_location")]
        public string RightLocation
        {
            get
            {
                return this._RightLocation;
            }
            set
            {
                if ((this._RightLocation != value))
                {
                    this._RightLocation = value;
                }
            }
        }

        /// <summary>
        /// A code of 0 is a real value distinct from null. With 0 stored, setting null assigns, and
        /// the getter then returns null.
        /// </summary>
        [JsonProperty("right_destination_cd")]
        public System.Nullable<int> RightKillFloorDestinationCode
        {
            get
            {
                return this._RightKillFloorDestinationCode;
            }
            set
            {
                if ((this._RightKillFloorDestinationCode != value))
                {
                    this._RightKillFloorDestinationCode = value;
                }
            }
        }

        [JsonProperty("right_destination_txt")]
        public string RightKillFloorDestinationText
        {
            get
            {
                return this._RightKillFloorDestinationText;
            }
            set
            {
                if ((this._RightKillFloorDestinationText != value))
                {
                    this._RightKillFloorDestinationText = value;
                }
            }
        }

        [JsonProperty("right_destination_owner")]
        public string RightKillFloorDestinationOwner
        {
            get
            {
                return this._RightKillFloorDestinationOwner;
            }
            set
            {
                if ((this._RightKillFloorDestinationOwner != value))
                {
                    this._RightKillFloorDestinationOwner = value;
                }
            }
        }

        /// <summary>
        /// InspectTime uses the same tick-only comparison as the other DateTime properties. When
        /// the ticks match, the Kind from the earlier assignment stays.
        /// </summary>
        [JsonProperty("inspect_time")]
        public System.Nullable<System.DateTime> InspectTime
        {
            get
            {
                return this._InspectTime;
            }
            set
            {
                if ((this._InspectTime != value))
                {
                    this._InspectTime = value;
                }
            }
        }

        /// <summary>
        /// CondemnAll is a string, not a bool, so its text is stored verbatim and this class gives
        /// no value special meaning.
        /// </summary>
        [JsonProperty("condemn_all")]
        public string CondemnAll
        {
            get
            {
                return this._CondemnAll;
            }
            set
            {
                if ((this._CondemnAll != value))
                {
                    this._CondemnAll = value;
                }
            }
        }

        /// <summary>
        /// Each defect property maps one organ key to a string. Empty and null are distinct stored
        /// states, so a caller testing for "no defect" must check both.
        /// </summary>
        [JsonProperty("defect_head")]
        public string DefectHead
        {
            get
            {
                return this._DefectHead;
            }
            set
            {
                if ((this._DefectHead != value))
                {
                    this._DefectHead = value;
                }
            }
        }

        [JsonProperty("defect_heart")]
        public string DefectHeart
        {
            get
            {
                return this._DefectHeart;
            }
            set
            {
                if ((this._DefectHeart != value))
                {
                    this._DefectHeart = value;
                }
            }
        }

        [JsonProperty("defect_liver")]
        public string DefectLiver
        {
            get
            {
                return this._DefectLiver;
            }
            set
            {
                if ((this._DefectLiver != value))
                {
                    this._DefectLiver = value;
                }
            }
        }

        [JsonProperty("defect_lungs")]
        public string DefectLungs
        {
            get
            {
                return this._DefectLungs;
            }
            set
            {
                if ((this._DefectLungs != value))
                {
                    this._DefectLungs = value;
                }
            }
        }

        /// <summary>
        /// DefectTail, like the other defect columns, has no link to CondemnAll, so setting one
        /// never changes the others.
        /// </summary>
        [JsonProperty("defect_tail")]
        public string DefectTail
        {
            get
            {
                return this._DefectTail;
            }
            set
            {
                if ((this._DefectTail != value))
                {
                    this._DefectTail = value;
                }
            }
        }

        [JsonProperty("defect_skirt")]
        public string DefectSkirt
        {
            get
            {
                return this._DefectSkirt;
            }
            set
            {
                if ((this._DefectSkirt != value))
                {
                    this._DefectSkirt = value;
                }
            }
        }

        [JsonProperty("defect_tongue")]
        public string DefectTongue
        {
            get
            {
                return this._DefectTongue;
            }
            set
            {
                if ((this._DefectTongue != value))
                {
                    this._DefectTongue = value;
                }
            }
        }

        /// <summary>
        /// No member lists, copies or validates the fields. Adding a column takes only a backing
        /// field and a property with its JsonProperty key.
        /// </summary>
        [JsonProperty("defect_viscera")]
        public string DefectViscera
        {
            get
            {
                return this._DefectViscera;
            }
            set
            {
                if ((this._DefectViscera != value))
                {
                    this._DefectViscera = value;
                }
            }
        }
    }
}
