/*
 * Gives a flat set of properties over three lazily created holders: Reference and Texts share one
 * ReferenceData, Series goes to a SeriesList, and Categories goes to a CategoryList. Each getter
 * reads through a null-conditional, so it yields null until a setter has created that holder.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
  internal class ChartDataSet
  {
    private ReferenceData referenceData;
    private SeriesList seriesList;
    private CategoryList categoryList;

    public IntegerValue Reference {
      get {
        return this.referenceData?.Reference;
      }
      set {
        // Reference and Texts share this holder, so setting either one creates it for both.
        if (this.referenceData == null)
        {
          this.referenceData = new ReferenceData();
        }
        this.referenceData.Reference = value;
      }
    }

    public TextItemList Texts {
      get {
        return this.referenceData?.TextItems;
      }
      set {
        if (this.referenceData == null)
        {
          this.referenceData = new ReferenceData();
        }
        this.referenceData.TextItems = value;
      }
    }

    public IReadOnlyList<ValueSeriesSet> Series {
      get {
        return this.seriesList?.Series;
      }
      set {
        if (this.seriesList == null)
        {
          this.seriesList = new SeriesList();
        }
        this.seriesList.Series = value;
      }
    }

    public IReadOnlyList<CategoryDataSet> Categories {
      get {
        return this.categoryList?.Categories;
      }
      set {
        if (this.categoryList == null)
        {
          this.categoryList = new CategoryList();
        }
        this.categoryList.Categories = value;
      }
    }

  }
}
