/*
 * Loads product data from the plant control database into in-memory lookups and uses them to
 * resolve a product from a product code or a scanned barcode. A caller first calls LoadAsync on an
 * empty instance, which reads every table once and returns a new populated instance carrying the
 * chosen search-method flags. FindProduct then only reads those lookups, trying each enabled
 * search in a fixed order and returning the first hit. Scanned barcodes are normalised by
 * ExtractBarcode before being parsed as numbers.
 */
using Valtatia.Barcoding.Parsing;
using Valtatia.PcsServicePlugins.Syrelix.Database.PCS;
using Valtatia.PcsServicePlugins.Syrelix.Enums;
using Valtatia.PcsServicePlugins.Syrelix.Lookups;
using PlantControlSystem.Service.DataContracts;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.Syrelix.Services
{
	public class ProductLookupService : IProductLookupService
	{
		public Lookup<string, DbPcsProduct> ProductByCode { get; private set; }

		public Lookup<string, DbPcsProductAdditional> ProductAdditionalByCode { get; private set; }

		/// <summary>
		/// Only products with a non-blank customer code are indexed here; see LoadAsync.
		/// </summary>
		public Lookup<string, DbPcsProduct> ProductByCustCode { get; private set; }

		public Lookup<long, DbPcsProduct> ProductByBarcode { get; private set; }

		public Lookup<long, DbPcsProduct> ProductByAdditionalBarcode { get; private set; }

		public Lookup<ProductExpiryKey, DbPcsProductExpiry> ProductBestBeforeOffset { get; private set; }

		/// <summary>
		/// Flags value tested bitwise by IsSearchMethodEnabled; only instances built by LoadAsync
		/// carry a caller-chosen value.
		/// </summary>
		public ProductSearchMethod ProductSearchMethod { get; private set; } = ProductSearchMethod.All;

		/// <summary>
		/// An empty instance, only for calling LoadAsync, which returns a new loaded instance.
		/// </summary>
		public ProductLookupService()
		{
		}

		/// <summary>
		/// Used only by LoadAsync, which passes in lookups it has just built.
		/// </summary>
		private ProductLookupService(Lookup<string, DbPcsProduct> productByCode,
			Lookup<string, DbPcsProductAdditional> productAdditionalByCode,
			Lookup<string, DbPcsProduct> productByCustCode,
			Lookup<long, DbPcsProduct> productByBarcode,
			Lookup<long, DbPcsProduct> productByAdditionalBarcode,
			Lookup<ProductExpiryKey, DbPcsProductExpiry> productBestBeforeOffset,
			ProductSearchMethod productSearchMethod)
		{
			ProductByCode = productByCode;
			ProductAdditionalByCode = productAdditionalByCode;
			ProductByCustCode = productByCustCode;
			ProductByBarcode = productByBarcode;
			ProductByAdditionalBarcode = productByAdditionalBarcode;
			ProductBestBeforeOffset = productBestBeforeOffset;
			ProductSearchMethod = productSearchMethod;
		}

		/// <summary>
		/// Tries code, customer code, barcode, then additional barcode, and each step runs only if
		/// the previous ones found nothing. A missing key in a Lookup gives an empty sequence, so
		/// FirstOrDefault returns null rather than throwing. With duplicate keys, the first row in
		/// load order wins.
		/// </summary>
		public DbPcsProduct FindProduct(string productCode, string barcode)
		{
			DbPcsProduct product = null;
			if (productCode != null)
			{
				if (product == null && IsSearchMethodEnabled(ProductSearchMethod.Code))
				{
					product = ProductByCode[productCode].FirstOrDefault();
				}
				if (product == null && IsSearchMethodEnabled(ProductSearchMethod.CustCode))
				{
					product = ProductByCustCode[productCode].FirstOrDefault();
				}
			}
			if (barcode != null)
			{
				// The barcode is normalised and parsed once, and the result is shared by both
				// barcode searches.
				barcode = ExtractBarcode(barcode);
				bool barcodeParsed = long.TryParse(barcode, out long barcodeValue);
				if (product == null && barcodeParsed && IsSearchMethodEnabled(ProductSearchMethod.Barcode))
				{
					// A non-numeric barcode, or the empty string that ExtractBarcode returns for an
					// empty input, skips the barcode searches.
					product = ProductByBarcode[barcodeValue].FirstOrDefault();
				}
				if (product == null && barcodeParsed && IsSearchMethodEnabled(ProductSearchMethod.AdditionalBarcodes))
				{
					product = ProductByAdditionalBarcode[barcodeValue].FirstOrDefault();
				}
			}

			return product;
		}

		/// <summary>
		/// Returns the empty string for null or empty input and otherwise shortens or unpacks the
		/// scan by its length and prefix. The result may still be non-numeric, in which case
		/// FindProduct's TryParse fails.
		/// </summary>
		public string ExtractBarcode(string barcode)
		{
			EAN128 ean128 = null;

			if (string.IsNullOrEmpty(barcode))
			{
				return string.Empty;
			}

			switch (barcode.Length)
			{
				// Drops the final character, e.g. "12345670" becomes "1234567"; a 13-character
				// input likewise keeps its first 12.
				case 8:
					return barcode.Substring(0, 7);
				case 13:
					return barcode.Substring(0, 12);
			}

			// Any other length under 16 is passed through unchanged.
			if (barcode.Length < 16)
			{
				return barcode;
			}

			// For 16 or more characters starting with "01", returns the 12 characters from index
			// 3, skipping the two prefix characters and the one after them.
			if (barcode.StartsWith("01"))
			{
				return barcode.Substring(3, 12);
			}

			try
			{
				// Any parse exception is swallowed, so an unparseable scan, or one without a GTIN,
				// is returned as received.
				ean128 = new EAN128(barcode, false);
				if (ean128.HasGTIN)
				{
					barcode = ean128.GTIN.Substring(1, 12);
				}
			}
			catch
			{ }

			return barcode;
		}

		private bool IsSearchMethodEnabled(ProductSearchMethod test)
		{
			// True only when every bit of test is set, so a combined value passed as test needs
			// all its parts enabled.
			return (ProductSearchMethod & test) == test;
		}

		/// <summary>
		/// Uses no state of the current instance. All reads share one connection and one
		/// transaction, and the returned instance is independent of this one.
		/// </summary>
		public async Task<ProductLookupService> LoadAsync(ProductSearchMethod searchMethod, IPluginDatabaseService pluginDatabaseService)
		{
			using SqlConnection connection = new SqlConnection(pluginDatabaseService.PcsConnectionString);
			await connection.OpenAsync();
			using SqlTransaction transaction = connection.BeginTransaction();

			List<DbPcsProduct> products = await DbPcsProduct.LoadAllAsync(connection, transaction);
			List<DbPcsProductAdditional> productAdditionals = await DbPcsProductAdditional.LoadAllAsync(connection, transaction);
			// Alternative barcodes are grouped by product code so they can be joined to products
			// below.
			Lookup<string, DbPcsProductBarcode> productBarcodesByCode = (Lookup<string, DbPcsProductBarcode>)(await DbPcsProductBarcode.LoadAllAsync(connection, transaction)).ToLookup(pb => pb.fldProductCode);

			Lookup<string, DbPcsProduct> productByCode = (Lookup<string, DbPcsProduct>)products.ToLookup(p => p.fldProductCode);
			Lookup<string, DbPcsProductAdditional> productAdditionalByCode = (Lookup<string, DbPcsProductAdditional>)productAdditionals.ToLookup(x => x.ProductCode);
			// Blank or whitespace customer codes are excluded, so they never match in FindProduct.
			Lookup<string, DbPcsProduct> productByCustCode = (Lookup<string, DbPcsProduct>)products.Where(p => !string.IsNullOrWhiteSpace(p.fldProductCustCode)).ToLookup(p => p.fldProductCustCode);
			Lookup<long, DbPcsProduct> productByBarcode = (Lookup<long, DbPcsProduct>)products.ToLookup(pbr => pbr.fldProductEANBarcode);
			// Each alternative barcode row becomes a barcode-to-product pair; rows whose product
			// code matches no loaded product produce no pair.
			Lookup<long, DbPcsProduct> productByAdditionalBarcode = (Lookup<long, DbPcsProduct>)ProductAdditionalBarcodes(products, productBarcodesByCode).ToLookup(pbr => pbr.Barcode, pbr => pbr.Product);

			Lookup<ProductExpiryKey, DbPcsProductExpiry> productBestBeforeOffset = (Lookup<ProductExpiryKey, DbPcsProductExpiry>)(await DbPcsProductExpiry.LoadAllAsync(connection, transaction)).ToLookup(pe => new ProductExpiryKey(pe));

			return new ProductLookupService(productByCode, productAdditionalByCode, productByCustCode, productByBarcode, productByAdditionalBarcode, productBestBeforeOffset, searchMethod);
		}

		/// <summary>
		/// A lazy iterator, fully enumerated by the ToLookup call in LoadAsync, yielding one pair
		/// per alternative barcode of each product.
		/// </summary>
		private IEnumerable<ProductBarcodeResult> ProductAdditionalBarcodes(List<DbPcsProduct> products, Lookup<string, DbPcsProductBarcode> productBarcodesByCode)
		{
			foreach (DbPcsProduct product in products)
			{
				foreach (DbPcsProductBarcode pb in productBarcodesByCode[product.fldProductCode])
				{
					yield return new ProductBarcodeResult(pb.fldProductAltBarcodes, product);
				}
			}
		}

		/// <summary>
		/// Pairs an alternative barcode with its product so ToLookup can key on one and store the
		/// other.
		/// </summary>
		private struct ProductBarcodeResult
		{
			public readonly long Barcode;
			public readonly DbPcsProduct Product;

			public ProductBarcodeResult(long barcode, DbPcsProduct product)
			{
				Barcode = barcode;
				Product = product;
			}
		}
	}
}
