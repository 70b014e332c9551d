using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;
using System;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Rdl
{
	/// <summary>
	/// Marks a property with the base type its expression is expected to produce.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class ExpressionBaseTypeAttribute : Attribute
	{
		public ExpressionBaseTypeAttribute(Type baseType)
		{
			// A null type is rejected at attribute construction.
			if (baseType==null) throw new ArgumentNullException("baseType");
			_baseType = baseType;
		}
		public Type BaseType
		{
			get
			{
				return _baseType;
			}
		}
		private readonly Type _baseType;
	}
}

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	/// <summary>
	/// Display name looked up from resources on each read, so it follows the current UI culture.
	/// </summary>
	sealed class ResourceDisplayNameAttribute : DisplayNameAttribute
	{
		/// <summary>
		/// The key is not checked; an unknown key yields no name from ResourceManager.
		/// </summary>
		public ResourceDisplayNameAttribute(string resourceKey)
		{
			_resourceKey = resourceKey;
		}
		public override string DisplayName
		{
			get
			{
				// GetString returns null when the key is missing.
				return Resources.ResourceManager.GetString(_resourceKey);
			}
		}
		private readonly string _resourceKey;
	}
	/// <summary>
	/// Default values for report element properties, exposed as instance members of one shared
	/// instance.
	/// </summary>
	sealed class DefaultValues2
	{
		/// <summary>
		/// Single shared instance; the class holds no state, so sharing it is harmless.
		/// </summary>
		public static readonly DefaultValues2 Singleton = new DefaultValues2();
		/// <summary>
		/// 0 means no automatic refresh interval.
		/// </summary>
		public int AutoRefreshDefault
		{
			get
			{
				return 0;
			}
		}
		public DataElementStyle DataElementStyleDefault
		{
			get
			{
				return DataElementStyle.Auto;
			}
		}
		public CheckAlignment CheckAlignment
		{
			get
			{
				return CheckAlignment.MiddleLeft;
			}
		}
		public bool AllowBlanksDefault
		{
			get
			{
				return false;
			}
		}
		public bool ReportParameterHiddenDefault
		{
			get
			{
				return false;
			}
		}
		public bool ReportParameterMultilineDefault
		{
			get
			{
				return false;
			}
		}
		/// <summary>
		/// Unlike the other parameter flags, date-only defaults to true.
		/// </summary>
		public bool ReportParameterDateOnlyDefault
		{
			get
			{
				return true;
			}
		}
		/// <summary>
		/// Parameters default to the Boolean data type.
		/// </summary>
		public ReportParameterDataType ReportParameterDataTypeDefault
		{
			get
			{
				return ReportParameterDataType.Boolean;
			}
		}
		public bool ReportParameterNullableDefault
		{
			get
			{
				return false;
			}
		}
		public ReportParameterUsedInQuery UsedInQueryDefault
		{
			get
			{
				return ReportParameterUsedInQuery.Auto;
			}
		}
		public bool MultiValueDefault
		{
			get
			{
				return false;
			}
		}
		public bool PrintOnFirstPageDefault
		{
			get
			{
				return false;
			}
		}
		public bool PrintOnLastPageDefault
		{
			get
			{
				return false;
			}
		}
		public bool TransactionDefault
		{
			get
			{
				return false;
			}
		}
		public bool IntegratedSecurityDefault
		{
			get
			{
				return false;
			}
		}
		public CaseSensitivity CaseSensitivityDefault
		{
			get
			{
				return CaseSensitivity.Auto;
			}
		}
		public KanatypeSensitivity KanatypeSensitivityDefault
		{
			get
			{
				return KanatypeSensitivity.Auto;
			}
		}
		public WidthSensitivity WidthSensitivityDefault
		{
			get
			{
				return WidthSensitivity.Auto;
			}
		}
		public AccentSensitivity AccentSensitivityDefault
		{
			get
			{
				return AccentSensitivity.Auto;
			}
		}
		/// <summary>
		/// A timeout of 0 is the default value.
		/// </summary>
		public int TimeoutDefault
		{
			get
			{
				return 0;
			}
		}
		public QueryCommandType QueryCommandTypeDefault
		{
			get
			{
				return QueryCommandType.Text;
			}
		}
		/// <summary>
		/// Reports default to one column.
		/// </summary>
		public int ColumnDefault
		{
			get
			{
				return 1;
			}
		}
		public ImageSource ImageSourceDefault
		{
			get
			{
				return ImageSource.External;
			}
		}
		public ImageSizing ImageSizingDefault
		{
			get
			{
				return ImageSizing.AutoSize;
			}
		}
		public DataElementOutput DataElementOutputDefault
		{
			get
			{
				return DataElementOutput.Auto;
			}
		}
		/// <summary>
		/// Groupings default to Output, while plain elements default to Auto.
		/// </summary>
		public DataElementOutput GroupingDataElementOutputDefault
		{
			get
			{
				return DataElementOutput.Output;
			}
		}
		public int ZIndexDefault
		{
			get
			{
				return 0;
			}
		}
		public bool CanGrowDefault
		{
			get
			{
				return false;
			}
		}
		public bool CanShrinkDefault
		{
			get
			{
				return false;
			}
		}
		public bool KeepTogetherDefault
		{
			get
			{
				return false;
			}
		}
		public SortByDirection SortByDirectionDefault
		{
			get
			{
				return SortByDirection.Ascending;
			}
		}
		public FilterOperator FilterOperatorDefault
		{
			get
			{
				return FilterOperator.Equal;
			}
		}
		/// <summary>
		/// A cell spans one column by default; RowSpanDefault is likewise 1.
		/// </summary>
		public int ColSpanDefault
		{
			get
			{
				return 1;
			}
		}
		public bool RepeatOnNewPageDefault
		{
			get
			{
				return false;
			}
		}
		public bool PageBreakAtEndDefault
		{
			get
			{
				return false;
			}
		}
		public bool PageBreakAtStartDefault
		{
			get
			{
				return false;
			}
		}
		/// <summary>
		/// Named with Default first, unlike the other members.
		/// </summary>
		public bool DefaultFillPage
		{
			get
			{
				return false;
			}
		}
		public bool FixedHeaderDefault
		{
			get
			{
				return false;
			}
		}
		public bool NewSectionDefault
		{
			get
			{
				return false;
			}
		}
		public bool RepeatToFillDefault
		{
			get
			{
				return false;
			}
		}
		public bool PrintAtBottomDefault
		{
			get
			{
				return false;
			}
		}
		public bool ShrinkToFitDefault
		{
			get
			{
				return false;
			}
		}
		public bool RepeatColumnHeadersDefault
		{
			get
			{
				return false;
			}
		}
		public bool RepeatRowHeadersDefault
		{
			get
			{
				return false;
			}
		}
		/// <summary>
		/// Defaults to true; the name has no Default suffix.
		/// </summary>
		public bool PreventOrphanedFooter
		{
			get
			{
				return true;
			}
		}
		public int FrozenRowsDefault
		{
			get
			{
				return 0;
			}
		}
		public int FrozenColumnsDefault
		{
			get
			{
				return 0;
			}
		}
		public bool FixedColumnHeadersDefault
		{
			get
			{
				return false;
			}
		}
		public bool FixedRowHeadersDefault
		{
			get
			{
				return false;
			}
		}
		public bool OmitBorderOnPageBreakDefault
		{
			get
			{
				return false;
			}
		}
		public int GroupsBeforeRowHeadersDefault
		{
			get
			{
				return 0;
			}
		}
		public KeepWithGroup KeepWithGroupDefault
		{
			get
			{
				return KeepWithGroup.None;
			}
		}
		public bool FixedDataDefault
		{
			get
			{
				return false;
			}
		}
		public BreakLocation PageBreakDefault
		{
			get
			{
				return BreakLocation.None;
			}
		}
		public int RowSpanDefault
		{
			get
			{
				return 1;
			}
		}
		/// <summary>
		/// Tablix cells default to ContentsOnly, unlike the Auto default of other elements.
		/// </summary>
		public DataElementOutput TablixCellDataElementOutputDefault
		{
			get
			{
				return DataElementOutput.ContentsOnly;
			}
		}
		public bool HideIfNoRowsDefault
		{
			get
			{
				return false;
			}
		}
		public bool SliderHiddenDefault
		{
			get
			{
				return false;
			}
		}
		public bool CanScrollDefault
		{
			get
			{
				return false;
			}
		}
		
	}
	
}
