using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading.Tasks;
using Valtatia.PcsService.Common;

namespace Valtatia.PcsServicePlugins.Syrelix.Database.SMS
{
    /// <summary>
    /// An SMS [State] row.
    /// </summary>
    public class DbSmsState : SqlTableRecord
    {
        public int StateID { get; set; }
        public string StateName { get; set; }

        protected override string TableName => "State";
        protected override string[] KeyColumns => new[] { "StateID" };
        protected override bool IdentityKey => true;
        protected override void SetIdentity(object objValue) => StateID = System.Convert.ToInt32(objValue);

        protected override IEnumerable<(string Column, object Value)> Values() => new (string, object)[]
        {
            ("StateID", StateID), ("StateName", StateName)
        };

        private const string SELECT = "SELECT [StateID], [StateName] FROM [State]";

        private static DbSmsState Read(System.Data.SqlClient.SqlDataReader r) => new DbSmsState
        {
                StateID = Get<int>(r, "StateID"),
                StateName = Get<string>(r, "StateName")
        };

        /// <summary>The states by name, whatever its case (the first row wins).</summary>
        public static async Task<Dictionary<string, DbSmsState>> LoadStateByNameAsync(SqlConnection conn, SqlTransaction trans = null)
        {
            var states = new Dictionary<string, DbSmsState>(StringComparer.OrdinalIgnoreCase);
            foreach (var state in await LoadAsync(SELECT + " WHERE [StateName] IS NOT NULL", Read, conn, trans))
            {
                if (!states.ContainsKey(state.StateName))
                    states.Add(state.StateName, state);
            }
            return states;
        }
    }
}
