/*
 * Gives integer-indexed access to the numbered PriceLvlN properties of the product and fills the
 * static column metadata. The static constructor sets the escaped select column list, parallel
 * arrays of string lengths and decimal precisions, and named per-column limits. It then builds the
 * level-to-property map that the indexer reads. Reads and writes through the indexer reach the
 * matching PriceLvlN property by reflection, so they go through that property's own getter and
 * setter.
 */
using Valtatia.SMSOrders;
namespace Valtatia.SMSOrders
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Reflection;
#pragma warning disable 0169
    // ReSharper disable All
    internal partial class DbSmsProduct : INotifyPropertyChanged
    {
		/// <summary>
		/// IndexerName makes the compiled indexer property PriceLvl instead of the default Item,
		/// which is the name other .NET languages and reflection see.
		/// </summary>
		[System.Runtime.CompilerServices.IndexerName("PriceLvl")]
		public decimal? this[int intLevel]
		{
			// For example, this[3] looks up key 3 and reads PriceLvl3. A level with no matching
			// property, such as 0, is not a key, so the dictionary lookup throws
			// KeyNotFoundException.
			get { return (decimal?)ms_dicPriceLvl[intLevel].GetValue(this);  }
			// Writes use the same map, so an unknown level throws here just as it does on read.
			set { ms_dicPriceLvl[intLevel].SetValue(this,value);}
		}

		static DbSmsProduct()
		{
			// Column order matters: the two int? arrays below hold one entry per column in this
			// same order.
			EscapedSelectFields = new string[]
			{
				"[ProductID]", "[ProductPLUCode]", "[ProductTypeID]", "[ProductDescription]", "[ProductPackagingID]", "[ProductPrice]",
				"[PriceLvl1]", "[PriceLvl2]", "[PriceLvl3]", "[PriceLvl4]", "[PriceLvl5]", "[PriceLvl6]", "[PriceLvl7]", "[PriceLvl8]", "[PriceLvl9]", "[PriceLvl10]",
				"[PriceLvl11]", "[PriceLvl12]", "[PriceLvl13]", "[PriceLvl14]", "[PriceLvl15]", "[PriceLvl16]", "[PriceLvl17]", "[PriceLvl18]", "[PriceLvl19]", "[PriceLvl20]",
				"[ProductInactive]", "[ProductWeightBased]", "[ProductEANBarcode]", "[CyhperType]", "[CompanyTypeID]", "[ProductAccountingCode]", "[ProductTax]",
				"[ProductLocationID]", "[ProductWeight]", "[ProductTypeOrder]", "[SpecieCode]", "[ProductAreaID]", "[ProductGroupID]", "[ProductCost]",
				"[ProductOrderWarn]", "[ProductCustomText1]", "[ProductCustomText2]", "[ProductCustomerCode]", "[ProductIsSynch]", "[PackSizeID]",
				"[ProductLastSyncBL]", "[ProductLastSyncBN]", "[ProductLastSyncFS]", "[ProductBrandName]", "[UnitOfMeasureID]", "[ProductCurrentQTY]",
				"[ProductCurrentWeight]", "[PriceLvl21]", "[PriceLvl22]", "[PriceLvl23]", "[PriceLvl24]", "[PriceLvl25]", "[PriceLvl26]", "[PriceLvl27]",
				"[PriceLvl28]", "[PriceLvl29]", "[PriceLvl30]", "[ProductCustomText3]", "[ProductCustomText4]", "[ProductCustomText5]",
				"[ProductReplacementCode1]", "[ProductReplacementCode2]", "[ProductMinPrice]", "[ProductGLCode]", "[ProductCategoryID]",
				"[ProductFeightCost]", "[ProductExcludeOrderSearch]", "[ProductAveWeight]", "[IsEnableCarton]", "[ProductMarkProduction]",
				"[ProductOnCost]", "[ProductOnHold]", "[ProductMaxPrice]", "[IntegrationSystemProductID]", "[ProductWebDescription]",
				"[CUACategory]", "[CUASubCategory]", "[ProductExcludePriceReset]", "[IntegrationSystemProductSource]", "[ProductDefaultQuantity]"
			};

			// Length entries line up by position, so index 29 is [CyhperType] with length 20; null
			// means no length is recorded.
			FieldLengths = new int?[]
			{
				null, 50, null, null, null, null, null, null, null, null,
				null, null, null, null, null, null, null, null, null, null,
				null, null, null, null, null, null, null, null, null, 20,
				null, 50, null, null, null, 50, null, null, null, 18,
				null, null, null, 20, null, null, null, null, null, 50,
				null, null, null, null, null, null, null, null, null, null,
				null, null, null, null, null, null, 16, 16, 18, 50,
				null, 18, null, null, null, null, null, null, null, 500,
				null, 50, 50, null, 50, 18
			};

			// Precision entries line up the same way: index 39 is [ProductCost] with precision 4.
			FieldPrecisions = new int?[]
			{
				null, null, null, null, null, null, null, null, null, null,
				null, null, null, null, null, null, null, null, null, null,
				null, null, null, null, null, null, null, null, null, null,
				null, null, null, null, null, null, null, null, null, 4,
				null, null, null, null, null, null, null, null, null, null,
				null, null, null, null, null, null, null, null, null, null,
				null, null, null, null, null, null, null, null, 4, null,
				null, 4, null, null, null, null, null, null, null, null,
				null, null, null, null, null, 4
			};

			// These named values repeat entries from the arrays above, so changing a column's size
			// means updating both places.
			FieldLength_ProductPLUCode = 50;
			FieldLength_CyhperType = 20;
			FieldLength_ProductAccountingCode = 50;
			FieldLength_ProductTypeOrder = 50;
			FieldLength_ProductCost = 18;
			FieldPrecision_ProductCost = 4;
			FieldLength_ProductCustomerCode = 20;
			FieldLength_ProductBrandName = 50;
			FieldLength_ProductReplacementCode1 = 16;
			FieldLength_ProductReplacementCode2 = 16;
			FieldLength_ProductMinPrice = 18;
			FieldPrecision_ProductMinPrice = 4;
			FieldLength_ProductGLCode = 50;
			FieldLength_ProductFeightCost = 18;
			FieldPrecision_ProductFeightCost = 4;
			FieldLength_IntegrationSystemProductID = 500;
			FieldLength_CUACategory = 50;
			FieldLength_CUASubCategory = 50;
			FieldLength_IntegrationSystemProductSource = 50;
			FieldLength_ProductDefaultQuantity = 18;
			FieldPrecision_ProductDefaultQuantity = 4;

			// Built once per type, so every indexer call reuses the same map instead of reflecting
			// again.
			ms_dicPriceLvl = GetPriceLvlPropDic();
		}

		private static Dictionary<int, System.Reflection.PropertyInfo> GetPriceLvlPropDic()
		{
			Dictionary<int, System.Reflection.PropertyInfo> dicPriceLvl = new Dictionary<int, System.Reflection.PropertyInfo>();
			int i;

			// Only public instance properties are scanned, so a non-public PriceLvl property never
			// gets a key.
			System.Reflection.PropertyInfo[] props = typeof(DbSmsProduct).GetProperties(System.Reflection.BindingFlags.Public | BindingFlags.Instance);
			foreach (System.Reflection.PropertyInfo info in props)
			{
				// The prefix check ignores case. Length > 8 ensures there is a suffix to parse.
				// "PriceLvl12" gives Substring(8) "12" and key 12, while a name whose suffix is
				// not a number is skipped.
				if (info.Name.Length > 8 && info.Name.ToLower().StartsWith("pricelvl") && int.TryParse(info.Name.Substring(8), out i))
				{
					// Assigning by index means two names that parse to the same number overwrite
					// each other instead of throwing.
					dicPriceLvl[i] = info;
				}

			}

			return dicPriceLvl;
		}
    }
}
