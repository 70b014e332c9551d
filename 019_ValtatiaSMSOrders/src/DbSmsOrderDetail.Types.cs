namespace Valtatia.SMSOrders
{
    internal partial class DbSmsOrderDetail
    {
        /// <summary>
        /// Column positions in a reader for the constructor that reads by ordinal; -1 marks a
        /// column the query did not return.
        /// </summary>
        public sealed class Ordinals
        {
            public int FieldOrderID;
            public int FieldProductID;
            public int FieldOrderItemType;
            public int FieldItemUnitPrice;
            public int FieldItemQuantity;
            public int FieldOrderItemWeight;
            public int FieldOrderItemQuantity;
            public int FieldProductPick;
            public int FieldPriceChangeReason;
            public int FieldOrderItemWeightBased;
            public int FieldInPickingList;
            public int FieldOrderItemNote;
            public int FieldOrderDetailsID;
            public int FieldOrderItemPickInfo;
            public int FieldOrderItemCost;
            public int FieldOrderItemStatusCode;
            public int FieldOrderItemReady;
            public int FieldOrderItemIsProduced;
            public int FieldOrdersDetailMinBBD;
            public int FieldOrdersDetailMaxBBD;
            public int FieldOrdersDetailBatchNo;
            public int FieldOrdersDetailLock;
            public int FieldOrdersDetailLockDate;
            public int FieldOrdersDetailLockMachine;
            public int FieldOrdersDetailLevelUpdated;
            public int FieldOrdersDetailCartonCount;
            public int FieldOrdersDetailCartonPicked;
            public int FieldOrdersDetailOnlineLineID;
            public int FieldOrdersDetailLotNo;
            public int FieldOrdersDetailQtyPicked;
            public int FieldOrdersDetailWgtPicked;
            public int FieldOrdersDetailNotePicked;
            public int FieldOrderDetailMarkProduction;
            public int FieldOrderDetailPackageSize;
            public int FieldItemQuantityOriginal;
            public int FieldOrdersDetailEANCode;
            public int FieldOrdersDetailUnitPerLayer;
            public int FieldOrdersDetailLayerPerPallet;
            public int FieldOrdersDetailItemRefNo;
            public int FieldOrdersDetailItemVendorRefNo;
            public int FieldOrdersDetailUOM;
            public int FieldOrdersDetailConsumerUnit;
            public int FieldOrderItemPieces;
            public int FieldOrdersDetailLockBy;
            public int FieldOrdersDetailProductTax;
            public int FieldExternalOrderLineID;
            public int FieldExternalLineNumber;
            public int FieldOrdersDetailCredit;
            public int FieldExternalOrderedCount;
            public int FieldOrdersDetailMetaData;
        }

        /// <summary>
        /// Counts of the rows a bulk action inserted, updated and deleted.
        /// </summary>
        public struct Changes
        {
            public int Total;
            public int Inserted;
            public int Updated;
            public int Deleted;

            public Changes(int intInserted, int intUpdated, int intDeleted)
            {
                Total = intInserted + intUpdated + intDeleted;
                Inserted = intInserted;
                Updated = intUpdated;
                Deleted = intDeleted;
            }
        }
    }
}
