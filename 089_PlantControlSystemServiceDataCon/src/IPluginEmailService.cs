using System.Net.Mail;
using System.Threading.Tasks;

namespace PlantControlSystem.Service.DataContracts
{
    /// <summary>
    /// Sends a message through the service's mail settings.
    /// </summary>
    public interface IPluginEmailService
    {
        Task Send(MailMessage mmMessage);
    }
}
