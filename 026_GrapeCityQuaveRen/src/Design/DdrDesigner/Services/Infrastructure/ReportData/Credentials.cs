/*
 * Pairs a user name with a password that only the constructor sets. AreEmpty is true only when
 * both are null or empty.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData
{
    internal struct Credentials
    {
        public string UserName { get; private set; }

        public string Password { get; private set; }

        public Credentials(string name, string password)
            : this()
        {
            UserName =   name;
            Password = password;
        }

        public bool AreEmpty { get { return string.IsNullOrEmpty(UserName) && string.IsNullOrEmpty(Password); } }
    }
}
