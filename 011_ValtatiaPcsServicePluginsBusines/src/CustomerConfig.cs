/*
 * Holds the settings for a customer task, read once from a string-to-string parameter dictionary
 * when the object is built. The settings are an endpoint, an optional query string, a default
 * customer type and two default integer IDs. The same dictionary goes to TaskConfigBase first, and
 * then each property is filled through ParamsHelper. After construction the values are plain
 * get/set storage with no checks.
 */
using System.Collections.Generic;
using System.Linq;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class CustomerConfig : TaskConfigBase
    {
        #region Properties

        private string _CustomersEndPoint;
        private string _CustomersQueryString;
        private string _DefaultCustomerType;
        private int _DefaultSuburbID;
        private int _DefaultStateID;

        public string CustomersEndPoint
        {
            get
            {
                return _CustomersEndPoint;
            }
            set
            {
                _CustomersEndPoint = value;
            }
        }

        public string CustomersQueryString
        {
            get
            {
                return _CustomersQueryString;
            }
            set
            {
                _CustomersQueryString = value;
            }
        }

        public string DefaultCustomerType
        {
            get
            {
                return _DefaultCustomerType;
            }
            set
            {
                _DefaultCustomerType = value;
            }
        }

        public int DefaultSuburbID
        {
            get
            {
                return _DefaultSuburbID;
            }
            set
            {
                _DefaultSuburbID = value;
            }
        }
        public int DefaultStateID
        {
            get
            {
                return _DefaultStateID;
            }
            set
            {
                _DefaultStateID = value;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// The base constructor runs before this body, so base settings are read before these keys.
        /// Keys are looked up exactly as written here, such as "CustomersEndpoint" with a
        /// lower-case p, which differs from the property name.
        /// </summary>
        public CustomerConfig(Dictionary<string, string> parameters) : base(parameters)
        {
            //All configs will be read from parameters
            CustomersEndPoint = ParamsHelper.GetParamString(parameters, "CustomersEndpoint");
            // This is the only key read through the optional helper, and it passes string.Empty as
            // the fallback value.
            CustomersQueryString = ParamsHelper.GetOptionalParamString(parameters, "CustomersQueryString", string.Empty);
            DefaultCustomerType = ParamsHelper.GetParamString(parameters, "DefaultCustomerType");

            DefaultSuburbID = ParamsHelper.GetParamInt(parameters, "DefaultSuburbID");
            DefaultStateID = ParamsHelper.GetParamInt(parameters, "DefaultStateID");
        }

        #endregion
    }
}
