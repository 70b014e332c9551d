/*
 * Builds a trellis layout from a layout encoding option. It splits the option's field text into
 * column and row field definitions and resolves each against the field dictionary.
 */
using DataVisualization.options;
using System.Collections.Generic;

namespace DataVisualization.models
{
    internal class _TrellisLayoutDefinition : _LayoutDefinition
	{
        private static string ___name = "Trellis";


		private List<_FieldDefinition> ___rowFieldDefinitions;

		private List<_FieldDefinition> ___columnFieldDefinitions;

        public _TrellisLayoutDefinition(List<_FieldDefinition> rowFieldDefinitions, List<_FieldDefinition> columnFieldDefinitions) 
		{

			___rowFieldDefinitions = rowFieldDefinitions;

			___columnFieldDefinitions = columnFieldDefinitions;
		}

		public static _TrellisLayoutDefinition _parse(ILayoutEncodingOption option, Dictionary<string,_FieldInfo> fields)
		{
			// Only options whose type is exactly "Trellis" are handled; any other yields null.
			if (option.type == ___name) 
			{
				// The first comma-separated segment lists column fields and the second lists row
				// fields, each nested with ">". For example, "Region>Country,Year" gives columns
				// Region then Country and the row Year. Segments past the second are ignored.
				string[] fieldsOption = StringExtends.Split(option.field , ",");

				List<_FieldDefinition> columnFieldDefinitions = new List<_FieldDefinition>();

				if (fieldsOption.Length > 0) 
				{
					string[] columnFields = StringExtends.Split( fieldsOption[0] , ">");

					foreach (var columnField in columnFields) 
					{
						_FieldDefinition fieldDefinition = _FieldDefinition._parse(columnField, fields);
						// Names that _FieldDefinition._parse rejects are dropped.
						if (fieldDefinition != null) 
						{
							columnFieldDefinitions.Add( fieldDefinition );
						}
					}
				}

				List<_FieldDefinition> rowFieldDefinitions = new List<_FieldDefinition>();
				if (fieldsOption.Length > 1) 
				{
					string[] rowFields = StringExtends.Split( fieldsOption[1],">");
					foreach (var rowField in rowFields) 
					{
						_FieldDefinition fieldDefinition = _FieldDefinition._parse(rowField, fields);
						if (fieldDefinition != null) 
						{
							rowFieldDefinitions.Add( fieldDefinition );
						}
					}
				}

				// Returns null when neither side resolved any field, so a parsed layout has at
				// least one definition.
				if (columnFieldDefinitions.Count > 0 || rowFieldDefinitions.Count > 0) 
				{
					return new _TrellisLayoutDefinition(rowFieldDefinitions, columnFieldDefinitions) ;
				}
			}

			return null ;
		}

        public override string _type()
		{
			return ___name;
		}

        public List<_FieldDefinition> _rowFieldDefinitions()
		{
			return ___rowFieldDefinitions ;
		}

        public List<_FieldDefinition> _columnFieldDefinitions()
		{
			return ___columnFieldDefinitions ;
		}
	}
}
