/*
 * Declares the contract for logging a batch of FluentResults errors and successes and emailing a
 * plain-text summary of them.
 */
using FluentResults;
using PlantControlSystem.Service.DataContracts;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Valtatia.BusinessCentral
{
    public interface INotificationService
    {
        Task LogAndSendEmail(List<IError> lstErrors, List<ISuccess> lstSuccesses, string strEmailSubject, string strSendTo, IPluginServiceProvider pspServiceProvider, bool blnEnableSuccessMessages = false);
    }
}
