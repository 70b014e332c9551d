/*
 * A License that only returns the key given to its constructor and releases nothing on Dispose.
 */
using System;
using System.ComponentModel;

internal class RuntimeLicense : License
{
    String _key;

    public RuntimeLicense(String key)
    {
        this._key = key;
    }

    public override String LicenseKey
    {
        get { return this._key; }
    }

    public override void Dispose()
    {
    }
}
