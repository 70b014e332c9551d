/*
 * Checks whether a CSV path exists and opens it as a readable Stream.
 */
using System.IO;

namespace GrapeCity.QuaveRen.Design.Controls.CsvDataSourceEditor.ViewModels
{
  internal interface ICsvResourceProvider
  {
    bool IsExists(string path);
    Stream OpenRead(string path);
  }
}
