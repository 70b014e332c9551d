/*
 * Holds a user name and password as a value that cannot change after construction. It counts as
 * empty only when both are null or empty.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData
{
    internal struct Credentials
    {
        public string UserName { get; private set; }
        public string Password { get; private set; }

        public Credentials(string name, string password) : this()
        {
            UserName = name;
            Password = password;
        }

        public bool AreEmpty => string.IsNullOrEmpty(UserName) && string.IsNullOrEmpty(Password);
    }
}
