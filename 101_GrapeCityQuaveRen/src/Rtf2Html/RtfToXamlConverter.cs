extern alias wpf;
using System.IO;
using System.Text;
using System.Windows;
using wpf::System.Windows.Documents;

namespace Rtf2Html
{
    /// <summary>
    /// First step of the RTF to HTML conversion: the RTF text is read into a flow document and
    /// saved again as a XAML package (a zip holding the document's XAML and its images).
    /// </summary>
    internal static class RtfToXamlConverter
    {
        public static MemoryStream RtfToXamlPackage(string rtf)
        {
            var document = new FlowDocument();
            var range = new TextRange(document.ContentStart, document.ContentEnd);
            using (var input = new MemoryStream(Encoding.UTF8.GetBytes(rtf ?? string.Empty)))
                range.Load(input, DataFormats.Rtf);
            var package = new MemoryStream();
            range.Save(package, DataFormats.XamlPackage);
            package.Position = 0;
            return package;
        }
    }
}
