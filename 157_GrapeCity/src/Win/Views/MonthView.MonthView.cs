using GrapeCity.Win.Calendar;
using System.Windows.Forms;
using GrapeCity.Win.Drawing;
using GrapeCity.Win.Layouts;
using GrapeCity.Win.Windows;
using GrapeCity.Win.Utility;

namespace GrapeCity.Win.Views
{
    internal partial class MonthView : BaseView
    {
    }
}
