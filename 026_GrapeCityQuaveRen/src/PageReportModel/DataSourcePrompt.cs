namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// DataSourcePrompt repesent the user entered datasource information
    /// </summary>
    public sealed class DataSourcePrompt
    {
        /// <summary>
        /// Name and Prompt are read-only after construction; User and Password hold what the user
        /// typed in.
        /// </summary>
        private string _prompt;
        private string _user;
        private string _password;
        private string _name;

        public string Name
        {
            get { return _name; }
        }
        /// <summary>
        /// The prompt string for the datasource
        /// </summary>
        public string Prompt
        {
            get { return _prompt; }
        }
        /// <summary>
        /// The user entered user name
        /// </summary>
        public string User
        {
            get { return _user; }
            set { _user = value; }
        }
        /// <summary>
        /// The user entered password
        /// </summary>
        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }
        
        /// <summary>
        /// Internal constructor: only this assembly creates prompts.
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
