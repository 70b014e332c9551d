/*
 * Wraps a read-only list of category sets; ChartDataSet creates one lazily to back its Categories
 * property.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
  internal class CategoryList
  {
    private IReadOnlyList<CategoryDataSet> categories;

    public IReadOnlyList<CategoryDataSet> Categories {
      get {
        return this.categories;
      }
      set {
        this.categories = value;
      }
    }
  }
}
