/*
 * Immutable pair of a login and a password, fixed by the constructor and read back through two
 * getter-only properties.
 */
namespace GrapeCity.BI.Data.DataProviders
{
    public struct LoginPasswordCredentials
    {
        private readonly string login;
        private readonly string password;

        public LoginPasswordCredentials(string login, string password)
        {
            // Zeroes every field first, and the two assignments below then overwrite both of them.
            this = default(LoginPasswordCredentials);
            this.password = password;
            this.login = login;
        }

        public string Login
        {
            get
            {
                return this.login;
            }
        }

        public string Password
        {
            get
            {
                return this.password;
            }
        }
    }
}
