/*
 * Plain data holders for the data layer: TableInfo describes a table or procedure by binding,
 * type, description, friendly name and restriction flag, ProcedureInfo adds parameters, and
 * ProcedureParameterInfo marks each parameter's support.
 */
using System.Collections.Generic;
using QuaveRen.DataModel.SemanticModeling.RelationalModel.Definition;

namespace QuaveRen.Server.RestApi.Data
{
    public class TableInfo
    {
        public string Binding { get; set; }

        public TableType Type { get; set; }

        public string Description { get; set; }

        public string FriendlyName;

        public bool IsRestricted { get; set; }
    }

    internal sealed class ProcedureInfo : TableInfo
    {
        /// <summary>
        /// Created with the object, so Parameters is never null, and callers add items to it in
        /// place.
        /// </summary>
        private readonly IList<ProcedureParameterInfo> _parameters = new List<ProcedureParameterInfo>();

        public IList<ProcedureParameterInfo> Parameters => _parameters;
    }

    internal sealed class ProcedureParameterInfo
    {
        public string Name { get; set; }

        public System.Type DataType { get; set; }

        public bool HasDefault { get; set; }

        public bool IsSupported { get; set; }
    }
}
