using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Data.SqlClient;
using Valtatia.SMSOrders.Data;
using Valtatia.SMSOrders;
using Valtatia.SMSOrders.Receiver_Spotless;
using SMSOrder = Valtatia.SMSOrders.Data.SMSOrder;
using SMSOrderItem = Valtatia.SMSOrders.Data.SMSOrderItem;
using System.Security.Cryptography;

namespace Valtatia.SMSOrders
{
	public partial class SMSImport
	{
		/// <summary>
		/// Updates in SMS with the data provided from outside
		/// </summary>
		public static async Task UpdateAsync(SqlConnection scSmsConnection, SqlTransaction stSmsTransaction, SqlConnection scPcsConnection, SqlTransaction stPcsTransaction, SMSOrder soOrder, bool blnIgnoreInactiveProducts)
		{
			await Task.Run(() => UpdateIgnoreMissing(scSmsConnection, stSmsTransaction, scPcsConnection, stPcsTransaction, soOrder, blnIgnoreInactiveProducts));
		}

		/// <summary>
		/// Updates in SMS with the data provided from outside
		/// </summary>
		public static ImportResult UpdateIgnoreMissing(SqlConnection scSmsConnection, SqlTransaction stSmsTransaction, SqlConnection scPcsConnection, SqlTransaction stPcsTransaction, SMSOrder soOrder, bool blnIgnoreInactiveProducts)
		{
			return UpdateInternal(scSmsConnection, stSmsTransaction, scPcsConnection, stPcsTransaction, soOrder, blnIgnoreInactiveProducts, true, null, false);
		}

		/// <summary>
		/// Updates in SMS with the data provided from outside
		/// </summary>
		public static async Task<ImportResult> UpdateIgnoreMissingAsync(SqlConnection scSmsConnection, SqlTransaction stSmsTransaction, SqlConnection scPcsConnection, SqlTransaction stPcsTransaction, SMSOrder soOrder, bool blnIgnoreInactiveProducts)
		{
			return await Task.Run(() => UpdateInternal(scSmsConnection, stSmsTransaction, scPcsConnection, stPcsTransaction, soOrder, blnIgnoreInactiveProducts, true, null, false));
		}

		#region Spotless

		/// <summary>
		/// Imports the specified sms order in Spotless system. Must be in Active status in order for the processing to start.
		/// </summary>
		public static int ImportSpotlessRemote(string strUrl, string strPassword, SMSOrder soOrder, string strRequestPayloadID, string strSpotlessBranchID, string strMincomAxis)
		{
			try
			{
				int orderID;

				var soSpotlessOrder = soOrder.ToReceiverSpotless();

				// A new binding and endpoint are built per call from strUrl, so each import opens
				// and closes its own channel.
				var receiver = new SpotlessReceiveSoapClient(new System.ServiceModel.BasicHttpBinding(), new System.ServiceModel.EndpointAddress(strUrl));
				receiver.Open();
				try
				{
					// The challenge and its nonce must come from this same open channel; Receive
					// sends the nonce back so the server can match it to the challenge it issued.
					var challenge = receiver.GetChallenge();
					// The password itself is never sent, only a hash of challenge plus password,
					// so the auth string is valid for this challenge alone.
					var strAuth = GenerateAuth(challenge.Challenge1, strPassword);

					var uploadResult = receiver.Receive(challenge.Nonce, strAuth, soSpotlessOrder, strRequestPayloadID, strSpotlessBranchID, strMincomAxis);

					if (!uploadResult.Successful)
					{
						//Handle experienced errors and rethrow them for the outside caller to handle as well
						switch (uploadResult.ErrorType)
						{
							case UploadErrorEnum.GeneralFailure:
								throw new SMSImportException(uploadResult.ErrorMessage, soOrder);
							case UploadErrorEnum.AuthenticationFailure:
								throw new SMSImportException("Failed to authenticate client for remote upload.", soOrder);
							case UploadErrorEnum.CustomerNotFound:
								throw new SMSImportCustomerNotFoundException(soOrder);
							case UploadErrorEnum.ProductNotFound:
								// Collects the order lines whose products the receiver reported as
								// missing, so the caller gets the offending lines rather than just
								// codes.
								var listProductsNotFound = new List<SMSOrderItem>();
								foreach (SMSOrderItem soi in soOrder.OrderItems)
								{
									// Lines with a product code are matched by that code; lines
									// without one are matched by "ID:" followed by the product ID,
									// e.g. product 42 is reported as "ID:42".
									if (!string.IsNullOrEmpty(soi.ProductCode))
									{
										// The Contains check keeps a line from being added twice
										// when it appears more than once in OrderItems.
										if (!listProductsNotFound.Contains(soi) && uploadResult.FailedProducts.Contains(soi.ProductCode))
											listProductsNotFound.Add(soi);
									}
									else
									{
										if (!listProductsNotFound.Contains(soi) && uploadResult.FailedProducts.Contains("ID:" + soi.ProductID))
											listProductsNotFound.Add(soi);
									}
								}
								throw new SMSImportProductsNotFoundException(soOrder, listProductsNotFound);
							case UploadErrorEnum.PayloadAlreadyProcessed:
								throw new SMSImportException("Payload has already been processed.", soOrder);
							default:
								throw new SMSImportException(uploadResult.ErrorMessage, soOrder);
						}
					}
					else
					{
						orderID = uploadResult.OrderID;
					}
				}
				finally
				{
					// Closed in finally so the channel is released whether Receive succeeded or an
					// exception was thrown above.
					receiver.Close();
				}

				return orderID;
			}
			catch (SMSImportCustomerNotFoundException ex)
			{
				throw;
			}
			catch(SMSImportProductsNotFoundException ex)
			{
				throw;
			}
			catch(SMSImportException ex)
			{
				throw;
			}
			catch(Exception ex)
			{
				// Any other failure, such as a communication error, is wrapped with the order
				// attached, so callers only need to handle SMSImportException and its subtypes;
				// the original stack is not kept.
				throw new SMSImportException(ex.Message, soOrder);
			}
		}

		/// <summary>
		/// Imports the specified sms order in Spotless system. Must be in Active status in order for the processing to start.
		/// </summary>
		public static async Task<int> ImportSpotlessRemoteAsync(string strUrl, string strPassword, SMSOrder soOrder, string strRequestPayloadID, string strSpotlessBranchID, string strMincomAxis)
		{
			return await Task.Run(() => ImportSpotlessRemote(strUrl, strPassword, soOrder, strRequestPayloadID, strSpotlessBranchID, strMincomAxis));
		}

		/// <summary>
		/// Imports the specified sms order in Spotless system. Must be in Active status in order for the processing to start.
		/// </summary>
		public static int ImportSpotless(SqlConnection scSmsConnection, SqlConnection scPcsConnection, SMSOrder soOrder, string strRequestPayloadID, string strSpotlessBranchID, string strMincomAxis)
		{
			int orderID;

			// Both transactions are opened here and either both commit or both roll back, so the
			// two databases stay in step for this order.
			using (SqlTransaction trnSMS = scSmsConnection.BeginTransaction())
			using (SqlTransaction trnPCS = scPcsConnection.BeginTransaction())
			{
				try
				{
					orderID = SMSImport.ImportSpotless(scSmsConnection, trnSMS, scPcsConnection, trnPCS, soOrder, strRequestPayloadID, strSpotlessBranchID, strMincomAxis);
					// PCS commits before SMS; if the SMS commit then fails, the catch skips the
					// PCS transaction that is already committed and rolls back only what is still
					// open.
					trnPCS.Commit();
					trnSMS.Commit();
				}
				catch (Exception ex)
				{
					if (trnPCS.Connection != null)
						trnPCS.Rollback();
					if (trnSMS.Connection != null)
						trnSMS.Rollback();

					throw;
				}
			}

			return orderID;
		}

		/// <summary>
		/// Imports the specified sms order in Spotless system. Must be in Active status in order for the processing to start.
		/// </summary>
		public static async Task<int> ImportSpotlessAsync(SqlConnection scSmsConnection, SqlConnection scPcsConnection, SMSOrder soOrder, string strRequestPayloadID, string strSpotlessBranchID, string strMincomAxis)
		{
			return await Task.Run(() => SMSImport.ImportSpotless(scSmsConnection, scPcsConnection, soOrder, strRequestPayloadID, strSpotlessBranchID, strMincomAxis));
		}

		/// <summary>
		/// Imports the specified sms order in Spotless system. Must be in Active status in order for the processing to start.
		/// </summary>
		public static int ImportSpotless(SqlConnection scSmsConnection, SqlConnection scPcsConnection, SMSOrder soOrder, string strRequestPayloadID, string strSpotlessBranchID, string strMincomAxis, bool blnIgnoreInactiveProducts)
		{
			int orderID;

			using (SqlTransaction trnSMS = scSmsConnection.BeginTransaction())
			using (SqlTransaction trnPCS = scPcsConnection.BeginTransaction())
			{
				try
				{
					orderID = SMSImport.ImportSpotless(scSmsConnection, trnSMS, scPcsConnection, trnPCS, soOrder, strRequestPayloadID, strSpotlessBranchID, strMincomAxis, blnIgnoreInactiveProducts);
					trnPCS.Commit();
					trnSMS.Commit();
				}
				catch (Exception ex)
				{
					if (trnPCS.Connection != null)
						trnPCS.Rollback();
					if (trnSMS.Connection != null)
						trnSMS.Rollback();

					throw;
				}
			}

			return orderID;
		}

		/// <summary>
		/// Imports the specified sms order in Spotless system. Must be in Active status in order for the processing to start.
		/// </summary>
		public static async Task<int> ImportSpotlessAsync(SqlConnection scSmsConnection, SqlConnection scPcsConnection, SMSOrder soOrder, string strRequestPayloadID, string strSpotlessBranchID, string strMincomAxis, bool blnIgnoreInactiveProducts)
		{
			return await Task.Run(() => SMSImport.ImportSpotless(scSmsConnection, scPcsConnection, soOrder, strRequestPayloadID, strSpotlessBranchID, strMincomAxis, blnIgnoreInactiveProducts));
		}

		/// <summary>
		/// Imports the specified sms order in Spotless system. Must be in Active status in order for the processing to start.
		/// </summary>
		public static int ImportSpotless(SqlConnection scSmsConnection, SqlTransaction stSmsTransaction, SqlConnection scPcsConnection, SqlTransaction stPcsTransaction, SMSOrder soOrder, string strRequestPayloadID, string strSpotlessBranchID, string strMincomAxis)
		{
			//Check whether we already processed the payload
			var dbOrder = DbSmsSpotlessProcessedOrder.LoadByPayloadID(strRequestPayloadID, scSmsConnection, stSmsTransaction);
			// The payload ID is the duplicate guard: a payload already recorded is refused before
			// any data is written.
			if (dbOrder != null)
				throw new SMSImportPayloadAlreadyProcessedException(soOrder);

			//UOM-SmsID, used by ImportInternal
			var dictSpotlessUOM = DbSmsSpotlessUnitOfMeasure.LoadSpotlessToSmsDictionaryUpper(scSmsConnection, stSmsTransaction);

			// Here inactive products are never ignored; use the overload with
			// blnIgnoreInactiveProducts to control that.
			var orderID = SMSImport.ImportInternal(scSmsConnection, stSmsTransaction, scPcsConnection, stPcsTransaction, soOrder, false, false, dictSpotlessUOM).OrderID;

			//Save the lines of the order
			foreach (var soi in soOrder.OrderItems)
			{
				var spoi = new DbSmsSpotlessProcessedOrderItem();
				spoi.OrderID = orderID;
				spoi.ProductID = soi.ProductID;
				spoi.LineNumber = soi.SpotlessLineNum.ToString();

				spoi.Save(scSmsConnection, stSmsTransaction);
			}

			//Save the raw representation
			var pod = new DbSmsSpotlessProcessedOrder();
			pod.PayloadID = strRequestPayloadID;
			pod.OrderID = orderID;
			pod.BuyerOrderID = soOrder.OrderNumber;
			pod.SpotlessBranchID = strSpotlessBranchID;
			pod.MincomAxis = strMincomAxis;

			pod.Save(scSmsConnection, stSmsTransaction);

			return orderID;
		}

		/// <summary>
		/// Imports the specified sms order in Spotless system. Must be in Active status in order for the processing to start.
		/// </summary>
		public static async Task<int> ImportSpotlessAsync(SqlConnection scSmsConnection, SqlTransaction stSmsTransaction, SqlConnection scPcsConnection, SqlTransaction stPcsTransaction, SMSOrder soOrder, string strRequestPayloadID, string strSpotlessBranchID, string strMincomAxis)
		{
			return await Task.Run(() => SMSImport.ImportSpotless(scSmsConnection, stSmsTransaction, scPcsConnection, stPcsTransaction, soOrder, strRequestPayloadID, strSpotlessBranchID, strMincomAxis));
		}

		/// <summary>
		/// Imports the specified sms order in Spotless system. Must be in Active status in order for the processing to start.
		/// </summary>
		public static int ImportSpotless(SqlConnection scSmsConnection, SqlTransaction stSmsTransaction, SqlConnection scPcsConnection, SqlTransaction stPcsTransaction, SMSOrder soOrder, string strRequestPayloadID, string strSpotlessBranchID, string strMincomAxis, bool blnIgnoreInactiveProducts)
		{
			//Check whether we already processed the payload
			var dbOrder = DbSmsSpotlessProcessedOrder.LoadByPayloadID(strRequestPayloadID, scSmsConnection, stSmsTransaction);
			if (dbOrder != null)
				throw new SMSImportPayloadAlreadyProcessedException(soOrder);

			//UOM-SmsID, used by ImportInternal
			var dictSpotlessUOM = DbSmsSpotlessUnitOfMeasure.LoadSpotlessToSmsDictionaryUpper(scSmsConnection, stSmsTransaction);

			// Same steps as the overload above, but passes blnIgnoreInactiveProducts through to
			// ImportInternal.
			var orderID = SMSImport.ImportInternal(scSmsConnection, stSmsTransaction, scPcsConnection, stPcsTransaction, soOrder, blnIgnoreInactiveProducts, false, dictSpotlessUOM).OrderID;

			//Save the lines of the order
			foreach (var soi in soOrder.OrderItems)
			{
				var spoi = new DbSmsSpotlessProcessedOrderItem();
				spoi.OrderID = orderID;
				spoi.ProductID = soi.ProductID;
				spoi.LineNumber = soi.SpotlessLineNum.ToString();

				spoi.Save(scSmsConnection, stSmsTransaction);
			}

			//Save the raw representation
			var pod = new DbSmsSpotlessProcessedOrder();
			pod.PayloadID = strRequestPayloadID;
			pod.OrderID = orderID;
			pod.BuyerOrderID = soOrder.OrderNumber;
			pod.SpotlessBranchID = strSpotlessBranchID;
			pod.MincomAxis = strMincomAxis;

			pod.Save(scSmsConnection, stSmsTransaction);

			return orderID;
		}

		/// <summary>
		/// Imports the specified sms order in Spotless system. Must be in Active status in order for the processing to start.
		/// </summary>
		public static async Task<int> ImportSpotlessAsync(SqlConnection scSmsConnection, SqlTransaction stSmsTransaction, SqlConnection scPcsConnection, SqlTransaction stPcsTransaction, SMSOrder soOrder, string strRequestPayloadID, string strSpotlessBranchID, string strMincomAxis, bool blnIgnoreInactiveProducts)
		{
			return await Task.Run(() => SMSImport.ImportSpotless(scSmsConnection, stSmsTransaction, scPcsConnection, stPcsTransaction, soOrder, strRequestPayloadID, strSpotlessBranchID, strMincomAxis, blnIgnoreInactiveProducts));
		}
		#endregion

		/// <summary>
		/// Builds the response to the receiver's challenge: SHA-256 over the UTF-8 bytes of
		/// challenge followed by password, written as uppercase hex.
		/// </summary>
		private static string GenerateAuth(string strChallenge, string strPassword)
		{
			Encoding include = Encoding.UTF8;
			var byteArray = include.GetBytes(strChallenge + strPassword);

			byte[] hashValue;

			using (SHA256Managed Hash = new SHA256Managed())
			{
				hashValue = Hash.ComputeHash(byteArray);
			}

			var sb = new StringBuilder();
			// Each byte becomes two uppercase hex digits, so the 32-byte hash always yields a
			// 64-character string; the receiver compares it with its own value and the casing must
			// match.
			for (int i = 0; i <= hashValue.Length - 1; i++)
			{
				sb.AppendFormat("{0:X2}", hashValue[i]);
			}

			return sb.ToString();
		}

		/// <summary>
		/// Loads an order from the SMS db
		/// </summary>
		public static SMSOrder LoadOrder(int intOrderID, SqlConnection scSmsConnection, SqlTransaction stSmsTransaction = null)
		{
			SMSOrder soSmsOrder = null;

			// accounting accuracy digits config
			var dbConfigDefaultAccountingAccuracyDigits = DbSmsConfig.LoadByID("DefaultAccountingAccuracyDigits", scSmsConnection, stSmsTransaction);
			int? intDefaultAccountingAccuracyDigits = null;
			int intAccuracyDigits;
			if (dbConfigDefaultAccountingAccuracyDigits != null && int.TryParse(dbConfigDefaultAccountingAccuracyDigits.fldConfigValue, out intAccuracyDigits))
				intDefaultAccountingAccuracyDigits = intAccuracyDigits;

			//Load all products anyway to decrease reconing
			var dProducts = DbSmsProduct.GetLookup(scSmsConnection, stSmsTransaction);

			var lSpotlessProcessedOrderItems = DbSmsSpotlessProcessedOrderItem.LoadByOrderID(intOrderID, scSmsConnection, stSmsTransaction);
			// Processed items are grouped by product ID so ToSmsOrder can find the receiver line
			// numbers for each product; the cast relies on ToLookup returning a Lookup instance.
			var lkSpotlessProcessedOrderItems = (Lookup<int, DbSmsSpotlessProcessedOrderItem>)lSpotlessProcessedOrderItems.ToLookup(spoi => spoi.ProductID);

			// Returns null when no order has this ID; the processed items above are still loaded
			// in that case.
			var dbOrder = DbSmsOrder.LoadByID(intOrderID, scSmsConnection, stSmsTransaction);
			//Exit if no order is found
			if (dbOrder != null)
			{
				var dbOrderDelivery = DbSmsOrderDelivery.LoadByOrderID(dbOrder.OrderID, scSmsConnection, stSmsTransaction);
				var lDbOrderDetails = DbSmsOrderDetail.LoadByOrderID(dbOrder.OrderID, scSmsConnection, stSmsTransaction);
				soSmsOrder = dbOrder.ToSmsOrder(dbOrderDelivery, lDbOrderDetails, lkSpotlessProcessedOrderItems, intDefaultAccountingAccuracyDigits, dProducts);
			}

			return soSmsOrder;
		}

		/// <summary>
		/// Loads an order from the SMS db
		/// </summary>
		public static async Task<SMSOrder> LoadOrderAsync(int intOrderID, SqlConnection scSmsConnection, SqlTransaction stSmsTransaction = null)
		{
			return await Task.Run(() => SMSImport.LoadOrder(intOrderID, scSmsConnection, stSmsTransaction));
		}

		/// <summary>
		/// Searches for orders in the database
		/// </summary>
		public static List<SMSOrder> SearchOrders(SqlConnection scSmsConnection, SqlTransaction stSmsTransaction, DateTime? dOrderedDate = null, DateTime? dCheckoutDate = null, int? intCustomerID = null, string strOrderNotes = null, string strOrderSource = null, string strOrderCreationSource = null)
		{
			var lOrders = new List<SMSOrder>();

			// load accounting accuracy to decrease any possible recon
			var dbConfigDefaultAccountingAccuracyDigits = DbSmsConfig.LoadByID("DefaultAccountingAccuracyDigits", scSmsConnection, stSmsTransaction);
			int? intDefaultAccountingAccuracyDigits = null;
			int intAccuracyDigits;
			if (dbConfigDefaultAccountingAccuracyDigits != null && int.TryParse(dbConfigDefaultAccountingAccuracyDigits.fldConfigValue, out intAccuracyDigits))
				intDefaultAccountingAccuracyDigits = intAccuracyDigits;

			//Load all products anyway to decrease reconing
			var dProducts = DbSmsProduct.GetLookup(scSmsConnection, stSmsTransaction);

			// For each matching order the delivery, details and processed items are loaded
			// separately, so the query count grows with the number of results.
			foreach (var dbOrder in DbSmsOrder.Search(dOrderedDate, dCheckoutDate, intCustomerID, strOrderNotes, strOrderSource, strOrderCreationSource, scSmsConnection, stSmsTransaction))
			{
				var dbOrderDelivery = DbSmsOrderDelivery.LoadByOrderID(dbOrder.OrderID, scSmsConnection, stSmsTransaction);
				var lDbOrderDetails = DbSmsOrderDetail.LoadByOrderID(dbOrder.OrderID, scSmsConnection, stSmsTransaction);

				var lSpotlessProcessedOrderItems = DbSmsSpotlessProcessedOrderItem.LoadByOrderID(dbOrder.OrderID, scSmsConnection, stSmsTransaction);
				var lkSpotlessProcessedOrderItems = (Lookup<int, DbSmsSpotlessProcessedOrderItem>)lSpotlessProcessedOrderItems.ToLookup(spoi => spoi.ProductID);

				lOrders.Add(dbOrder.ToSmsOrder(dbOrderDelivery, lDbOrderDetails, lkSpotlessProcessedOrderItems, intDefaultAccountingAccuracyDigits, dProducts));
			}

			return lOrders;
		}

		/// <summary>
		/// Searches for orders in the database
		/// </summary>
		public static async Task<List<SMSOrder>> SearchOrdersAsync(SqlConnection scSmsConnection, SqlTransaction stSmsTransaction, DateTime? dOrderedDate = null, DateTime? dCheckoutDate = null, int? intCustomerID = null, string strOrderNotes = null, string strOrderSource = null, string strOrderCreationSource = null)
		{
			return await Task.Run(() => SMSImport.SearchOrders(scSmsConnection, stSmsTransaction, dOrderedDate, dCheckoutDate, intCustomerID, strOrderNotes, strOrderSource, strOrderCreationSource));
		}

		/// <summary>
		/// Performs the product resolution for the provided order.
		/// </summary>
		public static List<SMSOrderFailedItem> ResolveProducts(SqlConnection scSmsConnection, SqlTransaction stSmsTransaction, SqlConnection scPcsConnection, SqlTransaction stPcsTransaction, SMSOrder soOrder, bool blnIgnoreInactiveProducts)
		{
			try
			{
				// The resolver is given both connections and their transactions so it reads
				// through the same transactions as the caller.
				var prodResolver = ProductResolver.Create(scPcsConnection, stPcsTransaction, scSmsConnection, stSmsTransaction);
				// Returns the lines that could not be resolved; callers can use this to check an
				// order before importing it.
				return prodResolver.ResolveProducts(soOrder, blnIgnoreInactiveProducts);
			}
			catch (SMSImportCustomerNotFoundException ex)
			{
				throw;
			}
			catch (SMSImportProductsNotFoundException)
			{
				throw;
			}
			catch (SMSImportPayloadAlreadyProcessedException)
			{
				throw;
			}
			catch (SMSImportException ex)
			{
				throw;
			}
			catch (Exception ex)
			{
				// Unexpected errors are wrapped with the order attached, matching how the remote
				// import reports failures.
				throw new SMSImportException(ex.Message, soOrder);
			}
		}

		/// <summary>
		/// Performs the product resolution for the provided order.
		/// </summary>
		public static async Task<List<SMSOrderFailedItem>> ResolveProductsAsync(SqlConnection scSmsConnection, SqlTransaction stSmsTransaction, SqlConnection scPcsConnection, SqlTransaction stPcsTransaction, SMSOrder soOrder, bool blnIgnoreInactiveProducts)
		{
			return await Task.Run(() => SMSImport.ResolveProducts(scSmsConnection, stSmsTransaction, scPcsConnection, stPcsTransaction, soOrder, blnIgnoreInactiveProducts));
		}
	}
}
