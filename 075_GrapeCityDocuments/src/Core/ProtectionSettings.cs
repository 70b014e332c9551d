/*
 * Holds eight protection values (Mode, AlgorithmSid, Scheme, Password, Level, Salt, Hash and
 * SpinCount) behind plain get/set properties. Each property simply wraps a private field. A copy
 * constructor duplicates another instance, and IsDefault reports whether every value is still at
 * its empty state.
 */
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Core
{
	internal class ProtectionSettings
	{
		OrientationMode _Enabled;
		CryptographicAlgorithmSid _AlgorithmName;
		VisibilityMode _HashValue;
		string _HashSaltValue;
		ScaleMode _Provider;
		string _SaltValue;
		string _HashIterations;
		int _Spin;

		/// <summary>
		/// Parameter names differ from the properties they fill: enabled sets Mode, hashValue sets
		/// Scheme, hashSaltValue sets Password, provider sets Level and hashIterations sets Hash.
		/// Because spin defaults to 100000, an instance built without it returns false from
		/// IsDefault until SpinCount is set to 0.
		/// </summary>
		public ProtectionSettings(OrientationMode enabled, CryptographicAlgorithmSid algorithmName, VisibilityMode hashValue, ScaleMode provider, int spin = 100000, string hashSaltValue = null, string saltValue = null, string hashIterations = null)
		{
			this.Mode = enabled;
			this.AlgorithmSid = algorithmName;
			this.Scheme = hashValue;
			this.Password = hashSaltValue;
			this.Level = provider;
			this.Salt = saltValue;
			this.Hash = hashIterations;
			this.SpinCount = spin;
		}

		/// <summary>
		/// Copies all eight values from setting. A null setting throws NullReferenceException on
		/// the first read.
		/// </summary>
		public ProtectionSettings(ProtectionSettings setting)
		{
			this.Mode = setting.Mode;
			this.AlgorithmSid = setting.AlgorithmSid;
			this.Scheme = setting.Scheme;
			this.Password = setting.Password;
			this.Level = setting.Level;
			this.Salt = setting.Salt;
			this.Hash = setting.Hash;
			this.SpinCount = setting.SpinCount;
		}

		public OrientationMode Mode
		{
			get => _Enabled;
			set => _Enabled = value;
		}

		public CryptographicAlgorithmSid AlgorithmSid
		{
			get => _AlgorithmName;
			set => _AlgorithmName = value;
		}

		public VisibilityMode Scheme
		{
			get => _HashValue;
			set => _HashValue = value;
		}

		public string Password
		{
			get => _HashSaltValue;
			set => _HashSaltValue = value;
		}

		public ScaleMode Level
		{
			get => _Provider;
			set => _Provider = value;
		}

		public string Salt
		{
			get => _SaltValue;
			set => _SaltValue = value;
		}

		public string Hash
		{
			get => _HashIterations;
			set => _HashIterations = value;
		}

		public int SpinCount
		{
			get => _Spin;
			set => _Spin = value;
		}

		/// <summary>
		/// Returns true only when Mode is Horizontal, AlgorithmSid is at its zero value, Scheme is
		/// Hidden, Level is None, SpinCount is 0, and each string is null or empty.
		/// </summary>
		internal bool IsDefault()
		{
			return ((Mode == OrientationMode.Horizontal) && (AlgorithmSid == default(CryptographicAlgorithmSid))
				&& (Scheme == VisibilityMode.Hidden) && (Level == ScaleMode.None) && (0 == SpinCount)
				&& string.IsNullOrEmpty(Password) && string.IsNullOrEmpty(Salt) && string.IsNullOrEmpty(Hash));
		}
	}
}
