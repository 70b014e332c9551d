using System.Net.Mail;
using System.Threading.Tasks;

namespace PlantControlSystem.Service.DataContracts
{
    /// <summary>
    /// Queues a message for the service to send.
    /// </summary>
    public interface IPluginEmailQueueService
    {
        Task Send(MailMessage mmMessage);
    }
}
