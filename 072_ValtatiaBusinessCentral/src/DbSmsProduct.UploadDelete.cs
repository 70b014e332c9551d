namespace Valtatia.BusinessCentral
{
    public partial class DbSmsProduct
    {
        /// <summary>
        /// The delete twin of UploadMergeRecordsToTempAsync: copies the records' keys into #Source,
        /// which CreateDeleteSourceTempTableAsync made on this connection and transaction.
        /// </summary>
        protected static async System.Threading.Tasks.Task UploadDeleteRecordsToTempAsync(DbSmsProduct[] atRecords, System.Data.SqlClient.SqlConnection scConnection, System.Data.SqlClient.SqlTransaction stTransaction)
        {
            using (var dt = CreateBulkDeleteTable())
            {
                foreach (var hcRecord in atRecords)
                {
                    var dr = dt.NewRow();
                    hcRecord.SetRowDelete(dr);
                    dt.Rows.Add(dr);
                }

                using (var cmBulk = new System.Data.SqlClient.SqlBulkCopy(scConnection, System.Data.SqlClient.SqlBulkCopyOptions.Default, stTransaction))
                {
                    cmBulk.DestinationTableName = "#Source";
                    foreach (System.Data.DataColumn dc in dt.Columns)
                        cmBulk.ColumnMappings.Add(new System.Data.SqlClient.SqlBulkCopyColumnMapping(dc.ColumnName, dc.ColumnName));
                    await cmBulk.WriteToServerAsync(dt).ConfigureAwait(false);
                }
            }
        }
    }
}
