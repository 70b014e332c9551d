/*
 * Holds the product-license check and the helpers around it. LicenseValidator listens for changes
 * on a LicenseInfo, then splits the license key at a marker, decodes the rest through
 * KeyTransform, and parses it into a LicenseInfo2 with a LicensePayload. It then verifies a
 * signature over the prefix, marker and payload JSON, and reports validity plus a lazily built
 * LicenseDetails through a callback. Asn1Element reads and writes tag-length-value trees.
 * StringHelpers, ValueCache and ReflectionExtensions are general string, caching and
 * type-inspection utilities.
 */
using System.Linq;

namespace GrapeCity.Documents.OpenType {
    /// <summary>
    /// Static string utilities. Several are extension methods, so they are called on a string or
    /// sequence instance.
    /// </summary>
    internal static class StringHelpers {
        public const string CrLf = "\r\n";

        public const string Empty = "";
        public const char CarriageReturn = '\r';
        public const char LineFeed = '\n';
        public const char Tab = '\t';

        /// <summary>
        /// Each Format overload packs its arguments into an array and routes through FormatCore, so
        /// the null check on the format string sits in one place.
        /// </summary>
        public static string Format(this string format, System.IFormatProvider provider, object arg0) {
            return FormatCore(format, provider, new object[] { arg0 });
        }

        public static string Format(this string format, System.IFormatProvider provider, object arg0, object arg1) {
            return FormatCore(format, provider, new object[] { arg0, arg1 });
        }

        public static string Format(this string format, System.IFormatProvider provider, object arg0, object arg1, object arg2) {
            return StringHelpers.FormatCore(format, provider, new object[] { arg0, arg1, arg2 });
        }

        public static string Format(this string format, System.IFormatProvider provider, object arg0, object arg1, object arg2, object arg3) {
            return StringHelpers.FormatCore(format, provider, new object[] { arg0, arg1, arg2, arg3 });
        }

        /// <summary>
        /// Rejects a null format with ArgumentNullException before string.Format formats the
        /// arguments using the given provider.
        /// </summary>
        private static string FormatCore(this string format, System.IFormatProvider provider, params object[] args) {
            ArgumentChecks.ThrowIfNull(format, "format");
            return string.Format(provider, format, args);
        }

        /// <summary>
        /// Returns true for null, for empty, and when every character satisfies char.IsWhiteSpace.
        /// The first non-whitespace character ends the scan with false.
        /// </summary>
        public static bool IsNullOrWhiteSpace(string s) {
            if (s == null) {
                return true;
            }

            if (s.Length == 0) {
                return true;
            }

            for (int i = 0; i < s.Length; i++) {
                if (!char.IsWhiteSpace(s[i])) {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The writer appends into a StringBuilder pre-sized to capacity and formats with the
        /// invariant culture, so numbers written to it do not depend on the current thread culture.
        /// </summary>
        public static System.IO.StringWriter CreateStringWriter(int capacity) {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(capacity);
            System.IO.StringWriter sw = new System.IO.StringWriter(sb, System.Globalization.CultureInfo.InvariantCulture);
            return sw;
        }

        /// <summary>
        /// Writes exactly six chars, a backslash, 'u' and four hex digits from the most significant
        /// nibble down, so buffer needs length 6 or more. For example, 'A' (0x41) yields the
        /// nibbles 0, 0, 4, 1.
        /// </summary>
        public static void WriteUnicodeEscape(char c, char[] buffer) {
            buffer[0] = '\\';
            buffer[1] = 'u';
            buffer[2] = HexHelper.ToHexChar(c >> 12 & 15);
            buffer[3] = HexHelper.ToHexChar(c >> 8 & 15);
            buffer[4] = HexHelper.ToHexChar(c >> 4 & 15);
            buffer[5] = HexHelper.ToHexChar(c & 15);
        }

        /// <summary>
        /// Finds the one item whose selected string equals value. Case is ignored unless that gives
        /// several hits.
        /// </summary>
        public static T FindSingle<T>(this System.Collections.Generic.IEnumerable<T> source, System.Func<T, string> valueSelector, string value) {
            if (source == null) {
                throw new System.ArgumentNullException("source");
            }

            if (valueSelector == null) {
                throw new System.ArgumentNullException("valueSelector");
            }

            // The case-insensitive query is lazy. Count() and SingleOrDefault() each enumerate
            // source, so valueSelector runs again on each pass.
            var ignoreCaseMatches = source.Where(delegate(T item) { return string.Equals(valueSelector(item), value, System.StringComparison.OrdinalIgnoreCase); });
            // Zero matches return default(T), and one match returns that item.
            if (ignoreCaseMatches.Count() <= 1) {
                return ignoreCaseMatches.SingleOrDefault();
            }

            // With several case-insensitive hits, only an exact ordinal match decides. For items
            // "Name" and "name" and value "name", the result is "name". SingleOrDefault throws if
            // more than one exact match exists.
            var exactMatches = source.Where(delegate(T item) { return string.Equals(valueSelector(item), value, System.StringComparison.Ordinal); });
            return exactMatches.SingleOrDefault();
        }

        /// <summary>
        /// Lowercases the leading run of capitals but leaves the last capital of a run that is
        /// followed by a lowercase letter. "URLValue" becomes "urlValue", "Name" becomes "name",
        /// "ID" becomes "id". Strings not starting with an uppercase letter come back unchanged.
        /// </summary>
        public static string ToCamelCase(string s) {
            if (string.IsNullOrEmpty(s)) {
                return s;
            }

            if (!char.IsUpper(s[0])) {
                return s;
            }

            // Works on a copy of the characters. The original string stays unchanged, and a new
            // string is built at the end.
            char[] chars = s.ToCharArray();
            for (int i = 0; i < chars.Length; i++) {
                // A lowercase second character means only the first letter belonged to the capital
                // run.
                if (i == 1 && !char.IsUpper(chars[i])) {
                    break;
                }

                bool hasNext = i + 1 < chars.Length;
                // From index 1 on, a capital followed by a non-capital starts the next word, so it
                // is kept. The last character has no next one and is always lowered once reached.
                if (i > 0 & hasNext && !char.IsUpper(chars[i + 1])) {
                    break;
                }

                char lower = char.ToLowerInvariant(chars[i]);
                chars[i] = lower;
            }

            return new string(chars);
        }

        /// <summary>
        /// Tracks what the previous character of ToSnakeCase was, which decides whether an
        /// underscore goes before the next one.
        /// </summary>
        internal enum CaseState : int {
            None = 0,
            Lower = 1,
            Upper = 2,
            Space = 3
        }

        /// <summary>
        /// Lowercases and inserts underscores at word starts. "HelloWorld" becomes "hello_world",
        /// "XMLParser" becomes "xml_parser", "a b" becomes "a_b". Spaces are never copied, and
        /// leading spaces are dropped.
        /// </summary>
        public static string ToSnakeCase(string s) {
            if (string.IsNullOrEmpty(s)) {
                return s;
            }

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            CaseState state = CaseState.None;
            for (int i = 0; i < s.Length; i++) {
                // A space only changes state. Its underscore is written later, in front of the
                // next letter, and only if something came before it.
                if (s[i] == ' ') {
                    if (state != CaseState.None) {
                        state = CaseState.Space;
                    }
                }
                else if (char.IsUpper(s[i])) {
                    // After a capital, a new word starts only at the last capital before a
                    // lowercase letter. In "XMLParser", 'P' is that capital, because the next
                    // character 'a' is not uppercase.
                    switch (state) {
                    case CaseState.Upper:
                        bool hasNext = i + 1 < s.Length;
                        if (i > 0 & hasNext) {
                            char next = s[i + 1];
                            if (!char.IsUpper(next) && next != '_') {
                                sb.Append('_');
                            }
                        }

                        break;
                    case CaseState.Lower:
                    // Coming from lowercase or a space, a capital always starts a new word.
                    case CaseState.Space:
                        sb.Append('_');
                        break;
                    }

                    char lower = char.ToLowerInvariant(s[i]);
                    sb.Append(lower);
                    state = CaseState.Upper;
                }
                else if (s[i] == '_') {
                    sb.Append('_');
                    state = CaseState.None;
                }
                else {
                    // A pending space becomes the separator before a non-capital character.
                    if (state == CaseState.Space) {
                        sb.Append('_');
                    }

                    sb.Append(s[i]);
                    state = CaseState.Lower;
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// The two ranges are the UTF-16 high (leading) and low (trailing) surrogate blocks.
        /// </summary>
        public static bool IsHighSurrogate(char c) {
            return c >= '\uD800' && c <= '\uDBFF';
        }

        public static bool IsLowSurrogate(char c) {
            return c >= '\uDC00' && c <= '\uDFFF';
        }

        /// <summary>
        /// Expects a non-null string. An empty string gives false instead of an index error.
        /// </summary>
        public static bool StartsWithChar(this string s, char c) {
            return s.Length > 0 && s[0] == c;
        }

        public static bool EndsWithChar(this string s, char c) {
            return s.Length > 0 && s[s.Length - 1] == c;
        }

        /// <summary>
        /// Returns the slice of s from start, of length characters, without leading and trailing
        /// whitespace. The whole slice must lie inside s, or ArgumentOutOfRangeException is thrown.
        /// </summary>
        public static string TrimRange(this string s, int start, int length) {
            if (s == null) {
                throw new System.ArgumentNullException();
            }

            if (start < 0) {
                throw new System.ArgumentOutOfRangeException("start");
            }

            if (length < 0) {
                throw new System.ArgumentOutOfRangeException("length");
            }

            // end is inclusive. For "  ab  " with start 0 and length 6, end is 5. The loops move
            // start to 2 and end to 3, giving "ab".
            int end = start + length - 1;
            if (end >= s.Length) {
                throw new System.ArgumentOutOfRangeException("length");
            }

            // Stops one short of end. An all-whitespace slice like "   " leaves start at 2, and
            // the next loop then moves end below start.
            while (start < end && char.IsWhiteSpace(s[start])) {
                start++;
            }

            while (end >= start && char.IsWhiteSpace(s[end])) {
                end--;
            }

            // When end has dropped below start, whether from an empty or an all-whitespace slice,
            // the length is 0 and the result is "".
            return s.Substring(start, end - start + 1);
        }
    }

    /// <summary>
    /// Caches values made by a factory, one per key. Lookups read the dictionary without locking,
    /// while additions happen under a lock.
    /// </summary>
    internal class ValueCache<TKey, TValue> {
        /// <summary>
        /// Never changed in place after construction. AddValue publishes a new dictionary reference
        /// instead, so a reader holds a dictionary that is not being modified.
        /// </summary>
        private System.Collections.Generic.Dictionary<TKey, TValue> cache;
        private readonly System.Func<TKey, TValue> factory;
        private readonly object syncRoot = new object();

        public ValueCache (System.Func<TKey, TValue> factory) {
            if (factory == null) {
                throw new System.ArgumentNullException();
            }

            this.factory = factory;
            cache = new System.Collections.Generic.Dictionary<TKey, TValue>();
        }

        /// <summary>
        /// A hit returns the cached value. A miss goes to AddValue, which may still find the key
        /// set by another thread.
        /// </summary>
        public TValue GetOrAdd(TKey key) {
            TValue value;
            if (!cache.TryGetValue(key, out value)) {
                return this.AddValue(key);
            }

            return value;
        }

        private TValue AddValue(TKey key) {
            // The factory runs outside the lock, so concurrent misses on one key can each call it.
            // Only the first value stored is kept and returned.
            TValue value = this.factory(key);
            lock (syncRoot) {
                if (cache == null) {
                    cache = new System.Collections.Generic.Dictionary<TKey, TValue>();
                    cache[key] = value;
                }
                else {
                    TValue existing;
                    // Another caller stored this key first. That value wins, and the one just
                    // produced is discarded.
                    if (cache.TryGetValue(key, out existing)) {
                        return existing;
                    }

                    // Copy, add, then swap the reference. Lock-free readers of GetOrAdd never
                    // observe a dictionary mid-insert.
                    System.Collections.Generic.Dictionary<TKey, TValue> copy = new System.Collections.Generic.Dictionary<TKey, TValue>((System.Collections.Generic.IDictionary<TKey, TValue>)cache);
                    copy[key] = value;
                    cache = copy;
                }

                return value;
            }
        }
    }

    /// <summary>
    /// Thin reflection helpers. Most forward to the matching TypeInfo property obtained through
    /// IntrospectionExtensions.GetTypeInfo.
    /// </summary>
    internal static class ReflectionExtensions {
        public static System.Reflection.MethodInfo GetDelegateMethod(this System.Delegate d) {
            return System.Reflection.RuntimeReflectionExtensions.GetMethodInfo(d);
        }

        public static System.Reflection.MemberTypes GetMemberType(this System.Reflection.MemberInfo member) {
            return member.MemberType;
        }

        public static bool HasGenericParameters(this System.Type type) {
            return System.Reflection.IntrospectionExtensions.GetTypeInfo(type).ContainsGenericParameters;
        }

        public static bool IsInterfaceType(this System.Type type) {
            return System.Reflection.IntrospectionExtensions.GetTypeInfo(type).IsInterface;
        }

        public static bool IsGenericInstance(this System.Type type) {
            return System.Reflection.IntrospectionExtensions.GetTypeInfo(type).IsGenericType;
        }

        public static bool IsGenericDefinition(this System.Type type) {
            return System.Reflection.IntrospectionExtensions.GetTypeInfo(type).IsGenericTypeDefinition;
        }

        public static System.Type GetBaseType(this System.Type type) {
            return System.Reflection.IntrospectionExtensions.GetTypeInfo(type).BaseType;
        }

        public static System.Reflection.Assembly GetAssembly(this System.Type type) {
            return System.Reflection.IntrospectionExtensions.GetTypeInfo(type).Assembly;
        }

        public static bool IsEnumType(this System.Type type) {
            return System.Reflection.IntrospectionExtensions.GetTypeInfo(type).IsEnum;
        }

        public static bool IsClassType(this System.Type type) {
            return System.Reflection.IntrospectionExtensions.GetTypeInfo(type).IsClass;
        }

        public static bool IsSealedType(this System.Type type) {
            return System.Reflection.IntrospectionExtensions.GetTypeInfo(type).IsSealed;
        }

        public static bool IsAbstractType(this System.Type type) {
            return System.Reflection.IntrospectionExtensions.GetTypeInfo(type).IsAbstract;
        }

        /// <summary>
        /// Reports TypeInfo.IsVisible, which also depends on the visibility of enclosing types for
        /// nested types.
        /// </summary>
        public static bool IsPublicType(this System.Type type) {
            return System.Reflection.IntrospectionExtensions.GetTypeInfo(type).IsVisible;
        }

        public static bool IsStructType(this System.Type type) {
            return System.Reflection.IntrospectionExtensions.GetTypeInfo(type).IsValueType;
        }

        public static bool IsPrimitiveType(this System.Type type) {
            return System.Reflection.IntrospectionExtensions.GetTypeInfo(type).IsPrimitive;
        }

        /// <summary>
        /// First walks the type and its base classes, matching the full name ordinally, and sets
        /// found to the matching class. Failing that, it can compare the simple Name of the type's
        /// interfaces. In that case, found is set to type itself.
        /// </summary>
        public static bool TryFindTypeByName(this System.Type type, string name, bool includeInterfaces, out System.Type found) {
            for (System.Type current = type; current != null; current = GetBaseType(current)) {
                if (string.Equals(current.FullName, name, System.StringComparison.Ordinal)) {
                    found = current;
                    return true;
                }
            }

            if (includeInterfaces) {
                // GetInterfaces returns every interface the type implements, inherited ones
                // included, so a single pass covers the hierarchy.
                foreach (System.Type interfaceType in type.GetInterfaces()) {
                    if (string.Equals(interfaceType.Name, name, System.StringComparison.Ordinal)) {
                        found = type;
                        return true;
                    }
                }
            }

            found = null;
            return false;
        }

        /// <summary>
        /// Same search as TryFindTypeByName, with the found type thrown away.
        /// </summary>
        public static bool HasTypeNamed(this System.Type type, string name, bool includeInterfaces) {
            System.Type found;
            return TryFindTypeByName(type, name, includeInterfaces, out found);
        }

        /// <summary>
        /// Walks the class chain and, for each interface, also recurses into the interfaces that
        /// interface extends. The first reference-equal match returns true.
        /// </summary>
        public static bool ImplementsInterface(this System.Type type, System.Type interfaceType) {
            for (System.Type current = type; current != null; current = GetBaseType(current)) {
                System.Collections.Generic.IEnumerable<System.Type> interfaces = current.GetInterfaces();
                foreach (System.Type candidate in interfaces) {
                    if (candidate == interfaceType || candidate != null && ImplementsInterface(candidate, interfaceType)) {
                        return true;
                    }
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Shared null guard. It throws ArgumentNullException carrying the given parameter name.
    /// </summary>
    internal static class ArgumentChecks {
        public static void ThrowIfNull(object value, string paramName) {
            if (value == null) {
                throw new System.ArgumentNullException(paramName);
            }
        }
    }

    /// <summary>
    /// Validates the license on each change of the LicenseInfo it watches. The outcome is reported
    /// only through the callback given at construction.
    /// </summary>
    internal class LicenseValidator {
        private readonly LicenseInfo info;
        /// <summary>
        /// Both factories take a single char. The validator always asks transformFactory for 'c'
        /// and verifierFactory for 's'.
        /// </summary>
        private readonly System.Func<char, KeyTransform> transformFactory;
        private readonly System.Func<char, SignatureVerifier> verifierFactory;
        /// <summary>
        /// Receives whether the license is valid and a delegate that builds the details only when
        /// invoked.
        /// </summary>
        private readonly System.Action<bool, System.Func<LicenseDetails>> callback;

        public LicenseValidator(LicenseInfo info, System.Func<char, KeyTransform> transformFactory, System.Func<char, SignatureVerifier> verifierFactory, System.Action<bool, System.Func<LicenseDetails>> callback) {
            this.info = info;
            // Subscribes at construction. From then on, every Changed event on info triggers
            // OnLicenseChanged.
            this.info.Changed += this.OnLicenseChanged;
            this.transformFactory = transformFactory;
            this.verifierFactory = verifierFactory;
            this.callback = callback;
        }

        /// <summary>
        /// Succeeds only for a non-null cached license with a key, a payload, and an entry whose
        /// Host equals the product name. The cache is static, so it is shared by all validators.
        /// </summary>
        private bool TryGetCached(out LicenseInfo2 license) {
            return cache.TryGetValue(info.ProductName, out license) && license != null && !string.IsNullOrEmpty(license.LicenseKey) && license.Payload != null && license.Payload.Entries.Any(this.MatchesProduct);
        }

        /// <summary>
        /// Maps a parsed license onto a ValidationResult. Name is the entry value for this product,
        /// Product is the key prefix, and Features defaults to an empty array.
        /// </summary>
        private LicenseDetails BuildResult(LicenseInfo2 license) {
            string value = license.GetFeatureValue(info.ProductName);
            string prefix = license.Prefix;
            // With no payload, the status is None. Otherwise the subscription flag chooses between
            // Subscription and Perpetual.
            LicenseStatus status = license.Payload == null ? LicenseStatus.None : license.Payload.IsSubscription ? LicenseStatus.Subscription : LicenseStatus.Perpetual;
            bool expired;
            int? days = license.GetRemainingDays(out expired);
            ValidationResult result = new ValidationResult { Name = value, Product = prefix, Status = status, IsExpired = expired, DaysRemaining = days, Features = license.Features ?? new string[0] };
            // IsTrial stays null unless the payload carries a trial flag, keeping "not stated"
            // apart from false.
            if (license.Payload != null && license.Payload.Trial.HasValue) {
                result.IsTrial = license.Payload.Trial;
            }

            return result;
        }

        /// <summary>
        /// Runs only on a cache miss. Parse errors from ParseLicense are not caught here and reach
        /// the code that raised Changed.
        /// </summary>
        private void OnLicenseChanged(object sender, System.EventArgs e) {
            LicenseInfo2 license;
            if (!this.TryGetCached(out license)) {
                // The marker that splits the key is the Tag of the 'c' transform. With the default
                // tag, that is "#A0".
                license = this.ParseLicense(info.LicenseKey, transformFactory('c').Tag);
                SignatureVerifier verifier = verifierFactory('s');
                // The signed text is prefix, marker and payload JSON joined with no separators,
                // using an empty string when there is no payload. It is checked against the
                // license's LicenseKey.
                if (verifier.Verify(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}{2}", license.Prefix, license.Marker, license.Payload == null ? "" : LicenseJson.ToJson(license.Payload)), license.LicenseKey)) {
                    // Called only after the signature check passes. A failed check produces no
                    // callback at all.
                    callback(this.IsValid(license.Payload), () => this.BuildResult(license));
                }
            }
        }

        /// <summary>
        /// Splits the key at the first case-insensitive occurrence of marker. For "ABC#A0xyz", the
        /// prefix is "ABC" and "xyz" is decoded and parsed as JSON.
        /// </summary>
        private LicenseInfo2 ParseLicense(string key, string marker) {
            if (string.IsNullOrEmpty(key)) {
                throw new LicenseException(LicenseMessages.InvalidKeyMessage);
            }

            // An empty key, or a key without the marker, both raise LicenseException with the same
            // message.
            int index = key.IndexOf(marker, System.StringComparison.OrdinalIgnoreCase);
            if (index == -1) {
                throw new LicenseException(LicenseMessages.InvalidKeyMessage);
            }

            string prefix = key.Substring(0, index);
            // Everything after the marker is the encoded body. The prefix and the marker are kept
            // on the result, because the signature check needs them.
            string encoded = key.Substring(index + marker.Length);
            KeyTransform transform = transformFactory('c');
            string decoded = transform.Decode(encoded);
            LicenseInfo2 license = LicenseJson.FromJson(decoded);
            license.Marker = marker;
            license.Prefix = prefix;
            return license;
        }

        /// <summary>
        /// Checks run in order, and the first failure returns false. The payload must exist and
        /// name this product, must not be expired or a trial, and must match the host when domain
        /// lists are present.
        /// </summary>
        private bool IsValid(LicensePayload payload) {
            if (payload == null) {
                return false;
            }

            if (payload.Entries == null) {
                return false;
            }

            if (!payload.Entries.Any(this.IsForProduct)) {
                return false;
            }

            if (payload.Expiration.HasValue) {
                // Compares with today's local date. An expiration of today gives 0 days and fails,
                // while tomorrow gives 1 and passes.
                int days = (payload.Expiration.Value - System.DateTime.Now.Date).Days;
                if (days <= 0) {
                    return false;
                }
            }

            // An explicit trial flag of true makes the license invalid here. A missing flag counts
            // as false.
            if (payload.Trial.GetValueOrDefault(false)) {
                return false;
            }

            if (!string.IsNullOrEmpty(payload.AllowedDomains) || !string.IsNullOrEmpty(payload.ExcludedDomains)) {
                // Subdomains are accepted only when the payload has no trial flag at all.
                if (!MatchesDomain(info.HostName, payload.AllowedDomains, payload.ExcludedDomains, !payload.Trial.HasValue)) {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Compares the host against the comma-separated allowed list. An empty host passes at
        /// once. With an empty allowed list, the method returns false.
        /// </summary>
        private static bool MatchesDomain(string host, string allowedDomains, string excludedDomains, bool includeSubdomains) {
            if (string.IsNullOrEmpty(host)) {
                return true;
            }

            if (!string.IsNullOrEmpty(allowedDomains)) {
                // Entries are split on commas with empty pieces dropped, but they are not trimmed.
                // A space after a comma stays part of the next entry.
                foreach (string entry in allowedDomains.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries)) {
                    string domain = entry;
                    bool isWildcard = false;
                    if (domain.StartsWith("*.", System.StringComparison.Ordinal)) {
                        isWildcard = true;
                    }

                    domain = isWildcard ? domain.Substring(2) : domain;
                    // The whole-name comparison is case-sensitive, while the suffix checks below
                    // ignore case.
                    if (host == domain) {
                        return true;
                    }

                    // For entry "*.b", host "a.b" matches through the ".b" suffix. The leading dot
                    // in the suffix keeps "ab" from matching.
                    if (isWildcard && host.EndsWith("." + domain, System.StringComparison.OrdinalIgnoreCase)) {
                        return true;
                    }

                    // The same suffix test also admits subdomains of plain entries when
                    // includeSubdomains is set.
                    if (includeSubdomains && host.EndsWith("." + domain, System.StringComparison.OrdinalIgnoreCase)) {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Keyed by product name and read by TryGetCached. It is shared across all LicenseValidator
        /// instances.
        /// </summary>
        private static readonly System.Collections.Concurrent.ConcurrentDictionary<string, LicenseInfo2> cache = new System.Collections.Concurrent.ConcurrentDictionary<string, LicenseInfo2>();

        /// <summary>
        /// The concrete LicenseDetails handed to the callback. It is a plain property bag that
        /// BuildResult fills in.
        /// </summary>
        private class ValidationResult : LicenseDetails {
            private string product;

            public string Product {
                get { return this.product; }
                set { this.product = value; }
            }

            private string[] features;

            public string[] Features {
                get { return this.features; }
                set { this.features = value; }
            }

            private LicenseStatus status;

            public LicenseStatus Status {
                get { return this.status; }
                set { this.status = value; }
            }

            private bool isExpired;

            public bool IsExpired {
                get { return this.isExpired; }
                set { this.isExpired = value; }
            }

            private int? daysRemaining;

            public int? DaysRemaining {
                get { return this.daysRemaining; }
                set { this.daysRemaining = value; }
            }

            private string name;

            public string Name {
                get { return this.name; }
                set { this.name = value; }
            }

            private bool? isTrial;

            public bool? IsTrial {
                get { return this.isTrial; }
                set { this.isTrial = value; }
            }
        }

        /// <summary>
        /// MatchesProduct and IsForProduct both test the entry's Host for ordinal equality with the
        /// product name.
        /// </summary>
        private bool MatchesProduct(LicenseEntry entry) {
            return entry.Host == info.ProductName;
        }

        private bool IsForProduct(LicenseEntry entry) {
            return entry.Host == info.ProductName;
        }
    }

    /// <summary>
    /// A license parsed from a key. Marker and Prefix are set by ParseLicense after JSON parsing,
    /// and the payload holds the signed data.
    /// </summary>
    internal class LicenseInfo2 {
        private string marker;

        public string Marker {
            get { return marker; }
            set { marker = value; }
        }

        private string prefix;

        public string Prefix {
            get { return prefix; }
            set { prefix = value; }
        }

        private string[] features;

        public string[] Features {
            get { return this.features; }
            set { this.features = value; }
        }

        private int flags;

        public int Flags {
            get { return this.flags; }
            set { this.flags = value; }
        }

        private string licenseKey;

        public string LicenseKey {
            get { return this.licenseKey; }
            set { this.licenseKey = value; }
        }

        private LicensePayload payload;

        public LicensePayload Payload {
            get { return this.payload; }
            set { this.payload = value; }
        }

        /// <summary>
        /// Returns the value of the first entry whose Host equals productName. It returns an empty
        /// string when there is no payload or no such entry.
        /// </summary>
        internal string GetFeatureValue(string productName) {
            if (this.Payload == null) {
                return string.Empty;
            }

            var entry = this.Payload.Entries.FirstOrDefault(delegate(LicenseEntry item) { return item.Host == productName; });
            if (entry == null) {
                return string.Empty;
            }

            return entry.Value;
        }

        /// <summary>
        /// Returns the days left until expiration, measured from today's local date, and sets
        /// expired when that count is 0 or less. With no payload, it reports expired with 0 days.
        /// With no expiration, it reports not expired and null, meaning unlimited.
        /// </summary>
        internal int? GetRemainingDays(out bool expired) {
            if (this.Payload == null) {
                expired = true;
                return 0;
            }

            if (this.Payload.Expiration.HasValue) {
                int days = (this.Payload.Expiration.Value - System.DateTime.Now.Date).Days;
                expired = days <= 0;
                return days;
            }

            expired = false;
            return null;
        }
    }

    /// <summary>
    /// Data carried in the license body. Most setters are internal, so only code in this assembly
    /// fills the payload.
    /// </summary>
    internal class LicensePayload {
        private string licensee;

        public string Licensee {
            get { return this.licensee; }
            internal set { this.licensee = value; }
        }

        private bool isSubscription;

        public bool IsSubscription {
            get { return this.isSubscription; }
            internal set { this.isSubscription = value; }
        }

        private string company;

        public string Company {
            get { return this.company; }
            internal set { this.company = value; }
        }

        private string product;

        public string Product {
            get { return this.product; }
            internal set { this.product = value; }
        }

        private string edition;

        public string Edition {
            get { return this.edition; }
            internal set { this.edition = value; }
        }

        private string allowedDomains;

        public string AllowedDomains {
            get { return this.allowedDomains; }
            internal set { this.allowedDomains = value; }
        }

        private string excludedDomains;

        public string ExcludedDomains {
            get { return this.excludedDomains; }
            internal set { this.excludedDomains = value; }
        }

        private System.DateTime? expiration;

        public System.DateTime? Expiration {
            get { return this.expiration; }
            internal set { this.expiration = value; }
        }

        private System.DateTime issuedOn;

        public System.DateTime IssuedOn {
            get { return this.issuedOn; }
            internal set { this.issuedOn = value; }
        }

        private LicenseEntry[] entries;

        public LicenseEntry[] Entries {
            get { return this.entries; }
            internal set { this.entries = value; }
        }

        /// <summary>
        /// Starting with an empty array keeps the Any and FirstOrDefault calls on Entries from
        /// meeting null on a freshly made payload.
        /// </summary>
        public LicensePayload() {
            this.Entries = new LicenseEntry[0];
        }

        private bool? trial;

        /// <summary>
        /// Three-valued. Null means no trial flag, which IsValid and MatchesDomain treat
        /// differently from an explicit false.
        /// </summary>
        public bool? Trial {
            get { return this.trial; }
            set { this.trial = value; }
        }
    }

    /// <summary>
    /// One name/value pair in the payload. Host is matched against the product name, and Value
    /// becomes the result's Name.
    /// </summary>
    internal class LicenseEntry {
        private string value;

        public string Value {
            get { return this.value; }
            set { this.value = value; }
        }

        private string host;

        public string Host {
            get { return this.host; }
            set { this.host = value; }
        }
    }

    /// <summary>
    /// Thrown by ParseLicense for keys that cannot be split.
    /// </summary>
    internal class LicenseException : System.Exception {
        public LicenseException(string message) : base (message) {
        }
    }

    /// <summary>
    /// A tag-length-value node in BER style. Bit 0x20 of the tag marks a constructed element whose
    /// value is a sequence of child elements.
    /// </summary>
    internal class Asn1Element {
        public Asn1Element(byte tag) : this(tag, (byte[])null) {
        }

        public Asn1Element(byte tag, byte[] value) {
            this.tag = tag;
            this.value = value;
        }

        /// <summary>
        /// Parses one element from data starting at index 0. data[1] below 128 is the length
        /// itself. Above 128, its low bits give how many big-endian length bytes follow: 0x82 0x01
        /// 0x2C means 300. The value 128 (indefinite length) is rejected.
        /// </summary>
        public Asn1Element(byte[] data) {
            tag = data[0];
            int lengthBytes = 0;
            int length = data[1];
            if (length > 128) {
                lengthBytes = length - 128;
                length = 0;
                for (int i = 0; i < lengthBytes; i++) {
                    length *= 256;
                    length += data[i + 2];
                }
            }
            else if (length == 128) {
                throw new System.NotSupportedException("Undefined length encoding.");
            }

            value = new byte[length];
            System.Buffer.BlockCopy(data, 2 + lengthBytes, value, 0, length);
            // For constructed tags, the copied value is parsed further into child elements,
            // starting at offset 0.
            if ((tag & 32) == 32) {
                int position = 0;
                this.ParseChildren(value, ref position, value.Length);
            }
        }

        private byte tag;

        /// <summary>
        /// Number of child elements. It is 0 until Add has stored at least one.
        /// </summary>
        public int Count {
            get {
                if (elements == null) {
                    return 0;
                }

                return elements.Count;
            }
        }

        private byte[] value;
        private System.Collections.ArrayList elements;

        /// <summary>
        /// A null argument is ignored. The argument is returned either way, so calls can be
        /// chained.
        /// </summary>
        public Asn1Element Add(Asn1Element asn1) {
            if (asn1 != null) {
                if (elements == null) {
                    elements = new System.Collections.ArrayList();
                }

                elements.Add(asn1);
            }

            return asn1;
        }

        /// <summary>
        /// Serializes the tag, then the length, then the content. Children are encoded recursively
        /// and concatenated. Without children, the stored value is used. Without either, the result
        /// is just the tag and a zero length byte.
        /// </summary>
        public byte[] Encode() {
            byte[] content = null;
            if (this.Count > 0) {
                int total = 0;
                System.Collections.ArrayList parts = new System.Collections.ArrayList();
                foreach (Asn1Element element in elements) {
                    byte[] encoded = element.Encode();
                    parts.Add(encoded);
                    total += encoded.Length;
                }

                content = new byte[total];
                int offset = 0;
                // The second pass copies each child's bytes in order, using the sizes collected in
                // the first pass.
                for (int k = 0; k < elements.Count; k++) {
                    byte[] part = (byte[])parts[k];
                    System.Buffer.BlockCopy(part, 0, content, offset, part.Length);
                    offset += part.Length;
                }
            }
            else if (value != null) {
                content = value;
            }

            byte[] result;
            int lengthByte = 0;
            if (content != null) {
                int length = content.Length;
                // Lengths up to 127 fit in the length byte itself. Longer ones use 0x81 to 0x84
                // followed by 1 to 4 big-endian bytes. 200 bytes encodes as 0x81 0xC8, and 300
                // bytes as 0x82 0x01 0x2C.
                if (length > 127) {
                    if (length <= 255) {
                        result = new byte[3 + length];
                        System.Buffer.BlockCopy(content, 0, result, 3, length);
                        lengthByte = 129;
                        result[2] = (byte)length;
                    }
                    else if (length <= 65535) {
                        result = new byte[4 + length];
                        System.Buffer.BlockCopy(content, 0, result, 4, length);
                        lengthByte = 130;
                        result[2] = (byte)(length >> 8);
                        result[3] = (byte)length;
                    }
                    else if (length <= 16777215) {
                        result = new byte[5 + length];
                        System.Buffer.BlockCopy(content, 0, result, 5, length);
                        lengthByte = 131;
                        result[2] = (byte)(length >> 16);
                        result[3] = (byte)(length >> 8);
                        result[4] = (byte)length;
                    }
                    else {
                        result = new byte[6 + length];
                        System.Buffer.BlockCopy(content, 0, result, 6, length);
                        lengthByte = 132;
                        result[2] = (byte)(length >> 24);
                        result[3] = (byte)(length >> 16);
                        result[4] = (byte)(length >> 8);
                        result[5] = (byte)length;
                    }
                }
                else {
                    result = new byte[2 + length];
                    System.Buffer.BlockCopy(content, 0, result, 2, length);
                    lengthByte = length;
                }

                // Encoding has a side effect. An element built only from children keeps the
                // concatenated child bytes as its value.
                if (value == null) {
                    value = content;
                }
            }
            else {
                result = new byte[2];
            }

            result[0] = tag;
            result[1] = (byte)lengthByte;
            return result;
        }

        /// <summary>
        /// Reads consecutive elements between position and end, adding each as a child. Nested
        /// constructed elements are parsed into the child they belong to, using a separate cursor.
        /// </summary>
        private void ParseChildren(byte[] data, ref int position, int end) {
            // The loop needs at least two bytes left, one tag and one length, before reading
            // another element.
            while (position < end - 1) {
                byte elementTag;
                int elementLength;
                byte[] elementValue;
                this.ReadElement(data, ref position, out elementTag, out elementLength, out elementValue);
                // An element with tag 0 is not added, and position stays just after its header.
                if (elementTag != 0) {
                    Asn1Element child = Add(new Asn1Element(elementTag, elementValue));
                    if ((elementTag & 32) == 32) {
                        int childPosition = position;
                        child.ParseChildren(data, ref childPosition, childPosition + elementLength);
                    }

                    // ReadElement leaves position at the start of the content. Skipping
                    // elementLength moves to the next sibling.
                    position = position + elementLength;
                }
            }
        }

        /// <summary>
        /// Reads the tag and the length, and copies the content. Afterwards, position points at the
        /// first content byte and has not moved past it.
        /// </summary>
        private void ReadElement(byte[] data, ref int position, out byte elementTag, out int length, out byte[] content) {
            elementTag = data[position++];
            length = data[position++];
            // High bit set means long form, and the low 7 bits count the big-endian length bytes.
            // A byte of exactly 128 gives zero length bytes, so the length is 0.
            if ((length & 128) == 128) {
                int lengthBytes = length & 127;
                length = 0;
                for (int i = 0; i < lengthBytes; i++) {
                    length = length * 256 + data[position++];
                }
            }

            content = new byte[length];
            System.Buffer.BlockCopy(data, position, content, 0, length);
        }
    }

    /// <summary>
    /// Carries the marker tag used to find the split point in a license key. Encoding and decoding
    /// are delegated to the static KeyCodec.
    /// </summary>
    internal class KeyTransform {
        private readonly string source;
        private readonly string tag;

        /// <summary>
        /// The stored tag always gains a leading "#". The default "A0" becomes "#A0".
        /// </summary>
        public KeyTransform(string source, string tag = "A0") {
            this.source = source;
            this.tag = "#" + tag;
        }

        protected string Source => source;
        public string Tag => tag;

        /// <summary>
        /// Encode and Decode do not use this instance's source or tag. They call KeyCodec directly.
        /// </summary>
        public string Encode(string text) {
            return KeyCodec.Encode(text);
        }

        public string Decode(string text) {
            return KeyCodec.Decode(text);
        }
    }
}
