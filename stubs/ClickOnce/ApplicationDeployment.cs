// Stand-in for ClickOnce's deployment API (System.Deployment.Application), which Mono's
// System.Deployment doesn't hold; the report server's designer launcher (078) asks it whether it
// was started from its deployment address and for that address with its query. ClickOnce doesn't
// run here, so a program counts as started from its address when its first command-line argument
// is an http(s) address:
//   QuaveRen.Server.Designer.Win.exe "http://127.0.0.1:42011/designer?reportid=...&endpoint=..."
namespace System.Deployment.Application
{
    public sealed class ApplicationDeployment
    {
        ApplicationDeployment(Uri activationUri)
        {
            ActivationUri = activationUri;
        }

        /// <summary>Whether the program was started from its deployment address.</summary>
        public static bool IsNetworkDeployed => StartAddress() != null;

        /// <summary>The deployment the program was started from; refused when it wasn't started from its address.</summary>
        public static ApplicationDeployment CurrentDeployment => new ApplicationDeployment(StartAddress()
            ?? throw new InvalidDeploymentException("The application was not started from its deployment address."));

        /// <summary>The address the program was started from, with its query.</summary>
        public Uri ActivationUri { get; }

        static Uri StartAddress()
        {
            var args = Environment.GetCommandLineArgs();
            return args.Length > 1 && Uri.TryCreate(args[1], UriKind.Absolute, out var uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps) ? uri : null;
        }
    }

    public class InvalidDeploymentException : SystemException
    {
        public InvalidDeploymentException(string message)
            : base(message)
        {
        }
    }
}
