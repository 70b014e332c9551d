namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Represents a data source prompt with its old user, password, and the provided new user, password.
    /// </summary>
    public sealed class DataSourcePrompt
    {
        /// <summary>
        /// Name and Prompt are fixed when the object is built. Only User and Password can be
        /// changed afterwards, to carry the values entered for the prompt.
        /// </summary>
        private string _prompt;
        private string _user;
        private string _password;
        private string _name;

        /// <summary>
        /// Gets the name of the data source to which the prompt belongs. 
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
        }

        /// <summary>
        /// Gets the user prompt.
        /// </summary>
        public string Prompt
        {
            get
            {
                return _prompt;
            }
        }

        /// <summary>
        /// Gets/Sets the user for the data source. 
        /// </summary>
        public string User
        {
            get { return _user; }
            set { _user = value; }
        }

        /// <summary>
        /// Gets/Sets the password of the user for the data source.
        /// </summary>
        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }

        /// <summary>
        /// The constructor is internal, so only this assembly creates prompts. The arguments are
        /// stored as given, and null is not replaced.
        /// </summary>
        internal DataSourcePrompt(string prompt, string user, string password, string name)
        {
            _name = name;
            _prompt = prompt;
            _user = user;
            _password = password;
        }
    }
}
