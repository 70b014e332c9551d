using Ns.Common.Interface.Model.Base;

namespace Ns.Common.Interface.Model;

public class DispItemSetModel : DispItemSetBaseModel
{
}
