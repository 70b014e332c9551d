/*
 * Holds the lookup data used by the data set designer pages: localized captions for field kinds,
 * the empty value and the default operator, an ordered set of filter operator keys, a map from
 * FilterOperator values to those keys, and localized collation captions. All of it is set up
 * during type initialization. Field initializers run first, in textual order, and then the static
 * constructor fills OperatorsMap, so callers see a complete map on first access.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System.Data;
using System.Collections.Generic;
using static GrapeCity.QuaveRen.Design.Resources.Ddr.Resources;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSet
{
    internal static class DataSetPagesConstants
    {
        /// <summary>
        /// These four strings are read from CommonResources once, when the type is initialized, and
        /// later reads return that captured text.
        /// </summary>
        public static string DbField = CommonResources.DbField;
        public static string CalculatedField = CommonResources.CalculatedField;
        public static string EmptyValue = CommonResources.ValueBlank;
        /// <summary>
        /// Holds the caption for the equal operator, which matches by name the first entry of
        /// filterOperators, ResourceKey.Op_Equal.
        /// </summary>
        public static string DefaultOperator = CommonResources.Op_Equal;
        /// <summary>
        /// Lists thirteen operator keys in the same order in which the static constructor adds them
        /// as values to OperatorsMap, so a new operator has to be added in both places.
        /// </summary>
        public static readonly ResourceKey[] filterOperators =
        {
            ResourceKey.Op_Equal, ResourceKey.Op_Like, ResourceKey.Op_NotEqual, ResourceKey.Op_GreaterThan, ResourceKey.Op_GreaterThanOrEqual,
            ResourceKey.Op_LessThan, ResourceKey.Op_LessThanOrEqual, ResourceKey.Op_TopN, ResourceKey.Op_BottomN, ResourceKey.Op_TopPercent,
            ResourceKey.Op_BottomPercent, ResourceKey.Op_In, ResourceKey.Op_Between
        };
        /// <summary>
        /// Its field initializer runs before the static constructor body, so the Add calls below
        /// have a dictionary to fill. Using the indexer with a FilterOperator not added below
        /// throws KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<FilterOperator, ResourceKey> OperatorsMap = new Dictionary<FilterOperator, ResourceKey>();

        /// <summary>
        /// Runs once, before any member of the class is first used. Dictionary.Add throws
        /// ArgumentException on a duplicate key, so adding an operator twice here would fail type
        /// initialization and make every later use of the class throw TypeInitializationException.
        /// </summary>
        static DataSetPagesConstants()
        {
            OperatorsMap.Add(FilterOperator.Equal, ResourceKey.Op_Equal);
            OperatorsMap.Add(FilterOperator.Like, ResourceKey.Op_Like);
            OperatorsMap.Add(FilterOperator.NotEqual, ResourceKey.Op_NotEqual);
            OperatorsMap.Add(FilterOperator.GreaterThan, ResourceKey.Op_GreaterThan);
            OperatorsMap.Add(FilterOperator.GreaterThanOrEqual, ResourceKey.Op_GreaterThanOrEqual);
            OperatorsMap.Add(FilterOperator.LessThan, ResourceKey.Op_LessThan);
            OperatorsMap.Add(FilterOperator.LessThanOrEqual, ResourceKey.Op_LessThanOrEqual);
            OperatorsMap.Add(FilterOperator.TopN, ResourceKey.Op_TopN);
            OperatorsMap.Add(FilterOperator.BottomN, ResourceKey.Op_BottomN);
            OperatorsMap.Add(FilterOperator.TopPercent, ResourceKey.Op_TopPercent);
            OperatorsMap.Add(FilterOperator.BottomPercent, ResourceKey.Op_BottomPercent);
            OperatorsMap.Add(FilterOperator.In, ResourceKey.Op_In);
            OperatorsMap.Add(FilterOperator.Between, ResourceKey.Op_Between);
        }

        /// <summary>
        /// Because this is a const, its value is copied into calling code at compile time.
        /// </summary>
        public const string FiltersMappingName = "DesignFilters";
        /// <summary>
        /// These captions are read once at type initialization, like the fields above, with the
        /// default collation caption at index 0.
        /// </summary>
        public static readonly string[] CollationDesignators = new string[]
        {
            CommonResources.CollationDefault,
            CommonResources.CollationAlbanian,
            CommonResources.CollationArabic,
            CommonResources.CollationChinese_PRC,
            CommonResources.CollationChinese_PRC_Stroke,
            CommonResources.CollationChinese_Taiwan_Bopomofo,
            CommonResources.CollationChinese_Taiwan_Stroke,
            CommonResources.CollationCroatian,
            CommonResources.CollationCyrillic_General,
            CommonResources.CollationCzech,
            CommonResources.CollationDanish_Norwegian,
            CommonResources.CollationEstonian,
            CommonResources.CollationFinish_Swedish,
            CommonResources.CollationFrench,
            CommonResources.CollationGeorgian_Modern_Sort,
            CommonResources.CollationGerman_PhoneBook,
            CommonResources.CollationGreek,
            CommonResources.CollationHebrew,
            CommonResources.CollationHindi,
            CommonResources.CollationHungarian,
            CommonResources.CollationHungarian_Technical,
            CommonResources.CollationIcelandic,
            CommonResources.CollationJapanese,
            CommonResources.CollationJapanese_Unicode,
            CommonResources.CollationKorean_Wansung,
            CommonResources.CollationKorean_Wansung_Unicode,
            CommonResources.CollationLatin1_General,
            CommonResources.CollationLatvian,
            CommonResources.CollationLithuanian,
            CommonResources.CollationLithuanian_Classic,
            CommonResources.CollationFYRO_Macedonian,
            CommonResources.CollationMexican_Trad_Spanish,
            CommonResources.CollationModern_Spanish,
            CommonResources.CollationPolish,
            CommonResources.CollationRomanian,
            CommonResources.CollationSlovak,
            CommonResources.CollationSlovenian,
            CommonResources.CollationThai,
            CommonResources.CollationTurkish,
            CommonResources.CollationUkrainian,
            CommonResources.CollationVietnamese
        };
    }
}
