/*
 * Represents an object identifier as a dot-separated string with an optional display name, and
 * groups fixed instances in nested static classes. Equality, hashing and the == and != operators
 * all compare only ID. Two separately built instances with the same dotted string therefore match,
 * whatever their Name. The hash set of extensions at the end depends on this to find entries by
 * value.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Pdf.Security
{
    public class OID : IEquatable<OID>
    {
        /// <summary>
        /// ID is the only field used for equality and hashing. It is assigned once in the
        /// constructor and never changes, so an instance's hash stays stable while it sits in a
        /// set.
        /// </summary>
        public readonly string ID; // OID as string, separated by dots
        /// <summary>
        /// Name stays null when the one-argument constructor is used, as it is for every entry in
        /// PKCS7 and X509Extensions2.
        /// </summary>
        public readonly string Name; // human-readable name (optional)

        public OID(string id)
        {
            ID = id;
        }

        /// <summary>
        /// Chains to the one-argument constructor so ID is assigned in one place, then sets the
        /// name.
        /// </summary>
        public OID(string id, string name) : this(id)
        {
            Name = name;
        }

        public bool Equals(OID other)
        {
            return ID == other.ID;
        }

        public override string ToString()
        {
            return ID;
        }

        public override bool Equals(object obj)
        {
            OID other = obj as OID;
            return other != null && ID == other.ID;
        }

        public override int GetHashCode()
        {
            return ID.GetHashCode();
        }

        /// <summary>
        /// Null-aware comparison behind both operators: two nulls are equal, exactly one null is
        /// unequal, and otherwise the IDs are compared.
        /// </summary>
        public static bool AreEqual(OID v1, OID v2)
        {
            // The code uses is null rather than == null because == is overloaded on this type.
            // Using == here would call back into AreEqual and recurse without end.
            bool null1 = v1 is null;
            bool null2 = v2 is null;

            if (null1 && null2)
            {
                return true;
            }
            else if (null1 || null2)
            {
                return false;
            }

            return v1.Equals(v2);
        }
        
        /// <summary>
        /// Because this operator is overloaded, == on two OID variables compares their IDs, not
        /// their references.
        /// </summary>
        public static bool operator ==(OID v1, OID v2)
        {
            return AreEqual(v1, v2);
        }

        public static bool operator !=(OID v1, OID v2)
        {
            return !AreEqual(v1, v2);
        }
        
        /// <summary>
        /// PKCS #7 OIDs.
        /// </summary>
        public static class PKCS7
        {
            public static readonly OID PKCS7_DATA = new OID("1.2.840.113549.1.7.1");
            public static readonly OID PKCS7_SIGNED_DATA = new OID("1.2.840.113549.1.7.2");
            public static readonly OID CONTENT_TYPE = new OID("1.2.840.113549.1.9.3");
            public static readonly OID MESSAGE_DIGEST = new OID("1.2.840.113549.1.9.4");
            public static readonly OID SIGNING_TIME = new OID("1.2.840.113549.1.9.5");
            public static readonly OID ADBE_REVOCATION = new OID("1.2.840.113583.1.1.8");
            public static readonly OID TSA = new OID("1.2.840.113583.1.1.9.1");
            public static readonly OID OCSP = new OID("1.3.6.1.5.5.7.48.1");
            public static readonly OID AA_SIGNING_CERTIFICATE_V1 = new OID("1.2.840.113549.1.9.16.2.12");
            public static readonly OID AA_SIGNING_CERTIFICATE_V2 = new OID("1.2.840.113549.1.9.16.2.47");
            public static readonly OID TIME_STAMP_TOKEN = new OID("1.2.840.113549.1.9.16.2.14");
        }

        /// <summary>
        /// PKCS #1 asymmetric algorithm OIDs.
        /// </summary>
        public static class EncryptionAlgorithms
        {
            /// <summary>
            /// Entries in this class and in HashAlgorithms carry a Name beside the ID. The name
            /// plays no part in equality, so an unnamed OID with the same ID still compares equal.
            /// </summary>
            public static readonly OID RSA = new OID("1.2.840.113549.1.1.1", "RSA");
            public static readonly OID DSA = new OID("1.2.840.10040.4.1", "DSA");
            public static readonly OID ECDSA = new OID("1.2.840.10045.2.1", "ECDSA");
        }

        /// <summary>
        /// PKCS #7 hash algorithm OIDs.
        /// </summary>
        public static class HashAlgorithms
        {
            public static readonly OID MD2 = new OID("1.2.840.113549.2.2", "MD2");
            public static readonly OID MD5 = new OID("1.2.840.113549.2.5", "MD5");
            public static readonly OID SHA1 = new OID("1.3.14.3.2.26", "SHA1");
            public static readonly OID SHA224 = new OID("2.16.840.1.101.3.4.2.4", "SHA224");
            public static readonly OID SHA256 = new OID("2.16.840.1.101.3.4.2.1", "SHA256");
            public static readonly OID SHA384 = new OID("2.16.840.1.101.3.4.2.2", "SHA384");
            public static readonly OID SHA512 = new OID("2.16.840.1.101.3.4.2.3", "SHA512");
            public static readonly OID RIPEMD128 = new OID("1.3.36.3.2.2", "RIPEMD128");
            public static readonly OID RIPEMD160 = new OID("1.3.36.3.2.1", "RIPEMD160");
            public static readonly OID RIPEMD256 = new OID("1.3.36.3.2.3", "RIPEMD256");
            public static readonly OID GOST3411 = new OID("1.2.643.2.2.9", "GOST3411");
        }

        /// <summary>
        /// X.509 extension OIDs.
        /// </summary>
        internal static class X509Extensions2
        {
            public static readonly OID AuthorityKeyIdentifier = new OID("2.5.29.35");
            public static readonly OID SubjectKeyIdentifier = new OID("2.5.29.14");
            public static readonly OID KeyUsage = new OID("2.5.29.15");
            public static readonly OID CertificatePolicies = new OID("2.5.29.32");
            public static readonly OID PolicyMappings = new OID("2.5.29.33");
            public static readonly OID SubjectAltName = new OID("2.5.29.17");
            public static readonly OID IssuerAltName = new OID("2.5.29.18");
            public static readonly OID SubjectDirectoryAttributes = new OID("2.5.29.9");
            public static readonly OID BasicConstraints = new OID("2.5.29.19");
            public static readonly OID NameConstraints = new OID("2.5.29.30");
            public static readonly OID PolicyConstraints = new OID("2.5.29.36");
            public static readonly OID ExtendedKeyUsage = new OID("2.5.29.37");
            public static readonly OID CrlDistributionPoints = new OID("2.5.29.31");
            public static readonly OID InhibitAnyPolicy = new OID("2.5.29.54");
            public static readonly OID FreshestCrl = new OID("2.5.29.46");
            public static readonly OID AuthorityInfoAccess = new OID("1.3.6.1.5.5.7.1.1");
            public static readonly OID SubjectInfoAccess = new OID("1.3.6.1.5.5.7.1.11");
            public static readonly OID TimeStamping = new OID("1.3.6.1.5.5.7.3.8");
            public static readonly OID OcspNoCheck = new OID("1.3.6.1.5.5.7.48.1.5");

            /// <summary>
            /// Holds 12 of the extension OIDs above. AuthorityKeyIdentifier, SubjectKeyIdentifier,
            /// SubjectDirectoryAttributes, FreshestCrl, AuthorityInfoAccess, SubjectInfoAccess and
            /// TimeStamping are defined but left out. Contains goes through the ID-based Equals and
            /// GetHashCode, so any instance carrying one of the included dotted strings is found.
            /// </summary>
            public static readonly HashSet<OID> SupportedExtensions = new HashSet<OID>
            {
                KeyUsage,
                CertificatePolicies,
                PolicyMappings,
                SubjectAltName,
                IssuerAltName,
                BasicConstraints,
                NameConstraints,
                PolicyConstraints,
                ExtendedKeyUsage,
                CrlDistributionPoints,
                InhibitAnyPolicy,
                OcspNoCheck
            };
        }
    }
}
