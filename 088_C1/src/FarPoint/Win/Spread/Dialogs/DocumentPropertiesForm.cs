using System.Windows.Forms;
using FarPoint.Win.Spread.Dialogs;
using GrapeCity.Spreadsheet;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The workbook's summary properties (title, subject, author, manager, company, category, keywords, comments,
    /// hyperlink base) in text boxes; OK writes them back to the workbook's built-in document properties.
    /// </summary>
    public class DocumentPropertiesForm : DialogForm
    {
        private readonly DocumentProperties properties;
        private readonly TextBox title, subject, creator, manager, company, category, keywords, description, hyperlinkBase;

        public DocumentPropertiesForm(IWorkbook workbook) : base("DocumentProperties")
        {
            properties = (DocumentProperties)workbook.BuiltinDocumentProperties;
            title = AddField("Title", new TextBox { Text = properties.Title });
            subject = AddField("Subject", new TextBox { Text = properties.Subject });
            creator = AddField("Author", new TextBox { Text = properties.Creator });
            manager = AddField("Manager", new TextBox { Text = properties.Manager });
            company = AddField("Company", new TextBox { Text = properties.Company });
            category = AddField("Category", new TextBox { Text = properties.Category });
            keywords = AddField("Keywords", new TextBox { Text = properties.GetKeywords() });
            description = AddField("Comments", new TextBox { Text = properties.Description, Multiline = true, Height = 60 });
            hyperlinkBase = AddField("HyperlinkBase", new TextBox { Text = properties.HyperlinkBase });
        }

        protected override bool Apply()
        {
            properties.Title = title.Text;
            properties.Subject = subject.Text;
            properties.Creator = creator.Text;
            properties.Manager = manager.Text;
            properties.Company = company.Text;
            properties.Category = category.Text;
            properties.SetKeywords(keywords.Text);
            properties.Description = description.Text;
            properties.HyperlinkBase = hyperlinkBase.Text;
            return true;
        }
    }
}
