/*
 * Defines a FluentResults Success that carries a reason, so warnings appear among Successes.
 */
using FluentResults;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General;

public class Warning(string strReason) : Success(strReason);
