/*
 * Holds one contact person's name, phone, email and postal details as a plain mutable object that
 * a Customer can reference. Every property simply reads or writes its private field with no
 * validation, so an unset string stays null and the primary flag stays false.
 */
namespace Valtatia.PcsServicePlugins.WelvaLix.Model
{
    public class CustomerPrimarycontact
    {
        /// <summary>
        /// The identifier and its GUID form are separate strings, and nothing here keeps them in
        /// step.
        /// </summary>
        string _identifier;
        string _identifierGuid;
        string _familyName;
        string _givenNames;
        string _telephone;
        string _mobile;
        string _email;
        /// <summary>
        /// This is false on a new contact. Nothing here enforces that a customer has exactly one
        /// primary contact.
        /// </summary>
        bool _primary;
        /// <summary>
        /// There is one address line, and it is stored as given.
        /// </summary>
        string _address1;
        string _town;
        string _state;
        string _country;
        string _postalCode;
        string _fax;
        string _title;

        /// <summary>
        /// Constructor
        /// </summary>
        public CustomerPrimarycontact()
        {/*No implementation*/}

        /// <summary>
        /// This property and all the ones below it assign the incoming reference directly, with no
        /// checks.
        /// </summary>
        public string identifier
        {
            get { return _identifier; }
            set { _identifier = value; }
        }
        public string identifierGuid
        {
            get { return _identifierGuid; }
            set { _identifierGuid = value; }
        }
        public string familyName
        {
            get { return _familyName; }
            set { _familyName = value; }
        }
        public string givenNames
        {
            get { return _givenNames; }
            set { _givenNames = value; }
        }
        public string telephone
        {
            get { return _telephone; }
            set { _telephone = value; }
        }
        public string mobile
        {
            get { return _mobile; }
            set { _mobile = value; }
        }
        public string email
        {
            get { return _email; }
            set { _email = value; }
        }
        public bool primary
        {
            get { return _primary; }
            set { _primary = value; }
        }
        public string address1
        {
            get { return _address1; }
            set { _address1 = value; }
        }
        public string town
        {
            get { return _town; }
            set { _town = value; }
        }
        public string state
        {
            get { return _state; }
            set { _state = value; }
        }
        public string country
        {
            get { return _country; }
            set { _country = value; }
        }
        public string postalCode
        {
            get { return _postalCode; }
            set { _postalCode = value; }
        }
        public string fax
        {
            get { return _fax; }
            set { _fax = value; }
        }
        public string title
        {
            get { return _title; }
            set { _title = value; }
        }
    }
}
