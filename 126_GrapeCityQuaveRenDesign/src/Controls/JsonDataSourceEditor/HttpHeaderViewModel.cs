/*
 * Holds one HTTP header's name and value for data binding; each setter stores the new value, then
 * raises a property-change notification through the ViewModel base.
 */
using GrapeCity.QuaveRen.Design.Win.Internal;


namespace GrapeCity.QuaveRen.Design.Controls.JsonDataSourceEditor
{
    internal class HttpHeaderViewModel : ViewModel
    {
        private string _name;
        private string _value;

        public string Name
        {
            get => _name;

            set
            {
                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        public string Value
        {
            get => _value;

            set
            {
                _value = value;
                OnPropertyChanged(nameof(Value));
            }
        }
    }
}
