/*
 * Reads the settings every task config shares from a string dictionary: base address, scheme,
 * path, target client and a payload logging flag. Derived configs pass the same dictionary to this
 * constructor, so these values are set before their own constructor bodies run.
 */
using System;
using System.Collections.Generic;

namespace Valtatia.PcsServicePlugins.Syrelix.Config
{
  public class TaskConfigBase
  {
    public enum Client
    { 
      Garronor = 0,
      IxmeTo = 1,
      Mivatra = 2
    }

    public Client CurrentClient { get; set; }
    public bool EnablePayloadLogging{get;set;}
    public string Scheme { get; set; }
    public string Path { get; set; }
    public string BaseUri { get; set; }

    public TaskConfigBase(Dictionary<string, string> parameters)
    {
      Initialise(parameters);
    }
    
    private void Initialise(Dictionary<string, string> parameters)
    {
      BaseUri = ParamsHelper.GetParamString(parameters, "BaseUri");
      Scheme = ParamsHelper.GetParamString(parameters, "Scheme");
      Path = ParamsHelper.GetParamString(parameters, "Path");
      // Parsing ignores case, so "mivatra" gives Mivatra; a name that is not a member makes
      // Enum.Parse throw.
      CurrentClient = (Client)Enum.Parse(typeof(Client), ParamsHelper.GetParamString(parameters, "CurrentClient"), true);
      EnablePayloadLogging = ParamsHelper.GetParamBool(parameters, "EnablePayloadLogging", false);
    }
  }
}
