/*
 * Loads order-detail rows from SQL Server asynchronously. The single-row and list loaders both
 * build each object from the reader's current row through a reader-taking constructor. The
 * order-ID lookup builds a filtered select, runs it through the list loader, then loads each
 * item's product on the same connection and transaction.
 */
using System;  
using System.Data; 
using System.Data.SqlClient;
using System.ComponentModel;
using Microsoft.VisualBasic.CompilerServices;
using System.Collections.Generic;

namespace Valtatia.PcsServicePlugins.MiteRo.BusinessCentral
{
    public partial class DbSmsOrdersDetails : INotifyPropertyChanged
    {

public static async System.Threading.Tasks.Task<DbSmsOrdersDetails> LoadFromCommandAsync(SqlCommand command)
  {
    
    
    
            using (var reader = await command.ExecuteReaderAsync())
            {
                try
                {
                   // Only the first row is used; any further rows are ignored, and null means no
                   // match.
                   if ((await reader.ReadAsync())) 
                   {
                    return new DbSmsOrdersDetails(reader);
                   } 
                   else 
                   {
                    return null;
                   }
                }
                finally
                {
                    // 确保 reader 被关闭（即使发生异常）
                    reader.Close();
                }
            }
            // reader 会在这里自动被 Dispose()（无论是否发生异常）

        }

public static async System.Threading.Tasks.Task<List<DbSmsOrdersDetails>> LoadFromCommandListAsync(SqlCommand command)
  {
    
    
       var results = new List<DbSmsOrdersDetails>();
       
           using (var reader = await command.ExecuteReaderAsync()) 
           {
            try
            {
            while (await reader.ReadAsync()) 
            {
                results.Add(new DbSmsOrdersDetails(reader));
            }
            }
            finally
            {
                reader.Close();
            }
           }
            // An empty list, not null, is returned when no rows match.
            return results;

        }

public static async System.Threading.Tasks.Task<List<DbSmsOrdersDetails>> LoadByOrderIDAsync(int OrderID, SqlConnection OptionalConnection = null, SqlTransaction OptionalTransaction = null)
  {
    
    
    
    using (SqlCommand cmd = CreateSelect(new string[]{"OrderID = @OrderID"}, null, null, OptionalConnection, OptionalTransaction))
    {
    
    // The filter text refers to @OrderID, so the value must be bound here before the command runs.
    cmd.Parameters.Add("@OrderID", SqlDbType.Int).Value = OrderID;
    
    var resultList = await LoadFromCommandListAsync(cmd);
    // 手动添加 Product 属性赋值
    foreach (var item in resultList)
    {
        // Runs after the list reader is closed, so the shared connection is free for these
        // queries; this costs one extra query per detail row, awaited one after another.
        item.Product = await DbSmsProduct.LoadByIDAsync(item.ProductID, OptionalConnection, OptionalTransaction);
    }
    return resultList;
    }
}
  }
}
