using System.Collections.Generic;
using Infragistics.Documents.Excel.Serialization.Excel2007;

namespace Infragistics.Documents.Excel.Serialization
{
    internal sealed partial class WorkbookSaveManagerExcel2007
    {
        /// <summary>The writers of the conditional formats of the worksheets that have some.</summary>
        internal Dictionary<Worksheet, ConditionalFormattingSerializer> _cfSerializers;

        // Made with the styles part's lists: the rules' dxfs are added to Dxfs here, before the
        // styles part is written.
        private void InitializeConditionalFormats()
        {
            foreach (Worksheet worksheet in this.worksheets)
            {
                if (worksheet.ConditionalFormats.Count == 0)
                    continue;

                if (this._cfSerializers == null)
                    this._cfSerializers = new Dictionary<Worksheet, ConditionalFormattingSerializer>();
                this._cfSerializers.Add(worksheet, new ConditionalFormattingSerializer(this, worksheet));
            }
        }
    }
}
