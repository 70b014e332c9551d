/*
 * Holds a connection string as a model property whose setter stores it through the ActiveModel
 * base's SetProperty, passing a lambda that names the property.
 */
using GrapeCity.Viewer.Common.Model;
using System.Linq.Expressions;

namespace GrapeCity.QuaveRen.Design.Win.Internal;

internal class ConnectionStringModel2 : ActiveModel
{
    private string _conectionString;
    public string ConnectionString
    {
        get
        {
            return _conectionString;
        }
        set
        {
            SetProperty(() => ConnectionString, ref _conectionString, value);
        }
    }
}
