using System;
using System.Security.Cryptography;
using System.Text;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using GrapeCity.QuaveRen.Core.Export.Word.Settings;

namespace GrapeCity.QuaveRen.Core.Export.Word
{
	/// <summary>
	/// The part a self-updating table of contents needs (written from its caller). The macro
	/// project itself is not in the sources: the document asks Word to update its fields, the
	/// table of contents among them, when it is opened.
	/// </summary>
	internal static class VbaMacroEmbedder
	{
		public static void Write(WordprocessingDocument package, WordExportSettings wordSettings)
		{
			if (!wordSettings.TOCAutoUpdate)
				return;
			var settings = GetSettings(package);
			settings.AddChild(new UpdateFieldsOnOpen { Val = true });
		}

		internal static DocumentFormat.OpenXml.Wordprocessing.Settings GetSettings(WordprocessingDocument package)
		{
			var part = package.MainDocumentPart.DocumentSettingsPart ?? package.MainDocumentPart.AddNewPart<DocumentSettingsPart>();
			return part.Settings ?? (part.Settings = new DocumentFormat.OpenXml.Wordprocessing.Settings());
		}
	}

	/// <summary>
	/// The document settings the security settings ask for (written from its caller): a write
	/// password, kept as its salted SHA-512 hash, and the read-only recommendation. The open
	/// password encrypts the whole package afterwards (the rendering extension does that).
	/// </summary>
	internal static class CustomDocXProperties
	{
		private const int SpinCount = 100000;

		public static void Write(WordprocessingDocument package, WordExportSettings wordSettings)
		{
			var security = wordSettings.SecuritySettings;
			if (security == null || (string.IsNullOrEmpty(security.WritePassword) && !security.ReadOnlyRecommended))
				return;
			var protection = new WriteProtection();
			if (security.ReadOnlyRecommended)
				protection.Recommended = OnOffValue.FromBoolean(true);
			if (!string.IsNullOrEmpty(security.WritePassword))
			{
				var salt = new byte[16];
				using (var random = RandomNumberGenerator.Create())
					random.GetBytes(salt);
				protection.AlgorithmName = "SHA-512";
				protection.SpinCount = SpinCount;
				protection.SaltValue = Convert.ToBase64String(salt);
				protection.HashValue = Convert.ToBase64String(HashPassword(security.WritePassword, salt, SpinCount));
			}
			VbaMacroEmbedder.GetSettings(package).PrependChild(protection);
		}

		/// <summary>
		/// The password hash of ISO/IEC 29500: the hash of the salt and the UTF-16 password, then
		/// rehashed with the iteration number appended, spinCount times.
		/// </summary>
		internal static byte[] HashPassword(string password, byte[] salt, int spinCount)
		{
			using (var sha = SHA512.Create())
			{
				var passwordBytes = Encoding.Unicode.GetBytes(password);
				var buffer = new byte[salt.Length + passwordBytes.Length];
				Buffer.BlockCopy(salt, 0, buffer, 0, salt.Length);
				Buffer.BlockCopy(passwordBytes, 0, buffer, salt.Length, passwordBytes.Length);
				var hash = sha.ComputeHash(buffer);
				var round = new byte[hash.Length + 4];
				for (int i = 0; i < spinCount; i++)
				{
					Buffer.BlockCopy(hash, 0, round, 0, hash.Length);
					Buffer.BlockCopy(BitConverter.GetBytes(i), 0, round, hash.Length, 4);
					hash = sha.ComputeHash(round);
				}
				return hash;
			}
		}
	}
}
