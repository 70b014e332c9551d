/*
 * Holds identifying details of one instance, fixed at construction because every setter is
 * private, and flattens them into one comma-separated line. Machine and user names are replaced by
 * Crypto.Hash results rather than stored as given.
 */
using System;
using GrapeCity.Common.SA3;

internal class InstanceInfo
{
    private string _instanceName;
    private Guid _instanceId;
    private string _machineName;
    private string _userName;
    private string _osVersion;
    private string _extraData;

    public string InstanceName
    {
        get { return this._instanceName; }
        private set { this._instanceName = value; }
    }

    public Guid InstanceId
    {
        get { return this._instanceId; }
        private set { this._instanceId = value; }
    }

    public string MachineName
    {
        get { return this._machineName; }
        private set { this._machineName = value; }
    }

    public string UserName
    {
        get { return this._userName; }
        private set { this._userName = value; }
    }

    public string OsVersion
    {
        get { return this._osVersion; }
        private set { this._osVersion = value; }
    }

    public string ExtraData
    {
        get { return this._extraData; }
        private set { this._extraData = value; }
    }

    public InstanceInfo(string instanceName, Guid instanceId, string machineName, string userName, string osVersion, string extraData = "")
    {
        this.InstanceName = instanceName;
        this.InstanceId = instanceId;
        this.MachineName = machineName;
        this.UserName = userName;
        this.OsVersion = osVersion;
        this.ExtraData = extraData;
    }

    public string Serialize()
    {
        string osVersion = this.OsVersion;
        if (osVersion != null)
        {
            // Shortens the Windows OS description prefix before encoding, so "Microsoft Windows NT
            // x" becomes "Win x".
            osVersion = osVersion.Replace("Microsoft Windows NT", "Win");
        }
        // Invariant formatting keeps the line independent of the current culture. The field order
        // is name, id bytes, machine hash, user hash, OS, extra data.
        return FormattableString.Invariant($"{Crypto.ToBase64(this.InstanceName)},{Crypto.ToBase64(this.InstanceId.ToByteArray())},{Crypto.Hash(this.MachineName, 8)},{Crypto.Hash(this.UserName, 8)},{Crypto.ToBase64(osVersion)},{Crypto.ToBase64(this.ExtraData)}");
    }
}
