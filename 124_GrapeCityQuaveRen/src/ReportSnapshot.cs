/*
 * Wraps a ReportDataSnapshot together with the report template, subreport definitions, parameters
 * and an evaluation message, and persists it through SnapshotSerializer. UpdateReportTemplate,
 * ForSubReport, UpdateEvalMessage and ResetAggregateTree each return a new instance built by the
 * private copy constructor, with one member replaced through an object initializer. Save drops the
 * aggregate tree unless interactive, then stores an RSA SHA-512 signature of the evaluation
 * message plus a fixed suffix in Signature before serializing. Verify checks that signature
 * against the public key, so it succeeds only while EvaluationMessage matches the text that was
 * signed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;
using GrapeCity.QuaveRen.Rendering.DataProcessing.Persistence;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;

namespace GrapeCity.QuaveRen
{
    /// <summary>
    /// イメージ生成できるデータのスナップショット
    /// </summary>
    public sealed class ReportSnapshot
    {
        /// <summary>
        /// Generate sign
        /// </summary>
        private const string Key = "<RSAKeyValue>YOUR_PRIVATE_RSA_KEY</RSAKeyValue>";

        /// <summary>
        /// Verify sign
        /// </summary>
        private const string PublicKey = "<RSAKeyValue><Modulus>5aLpF9h8i5eJ3OpyeceIH6SEsqOq0T8BWT9M/m/2MiWVSz5denIifztRIxHmNLXTOkoDuKM38u1wM7UuT2ucm7nA7BW/xERozUskrjPbiOjPETU+HKyUSCq14yx8DU4557iOHk5fBuJsTms1pm+MkURyty1CJUHS9IhAr6Fp2QU=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

        /// <summary>
        /// The sign string.
        /// </summary>
        private const string SignString = "m6a1WPXRK8Wjrf7a";

        /// <summary>
        /// レポートのRDL
        /// </summary>
        public string Template
        {
            get;
            private set;
        }

        /// <summary>
        /// サブレポートの定義
        /// </summary>
        public SubreportsInfo Subreports { get; }

        /// <summary>
        /// レポートパラメータ
        /// </summary>
        public Dictionary<string, List<ReportParameterInfo<Variant>>> Parameters
        {
            get;
            private set;
        }

        /// <summary>
        /// イメージ生成できるデータのスナップショット
        /// </summary>
        public ReportDataSnapshot Data
        {
            get;
            private set;
        }

        /// <summary>
        /// レポートの評価メッセージ
        /// </summary>
        public string EvaluationMessage
        {
            get;
            set;
        }

        /// <summary>
        /// レポートのサイン
        /// </summary>
        public string Signature
        {
            get;
            private set;
        }

        /// <summary>
        /// Whether the snapshot is a subreport
        /// </summary>
        internal bool IsSubReport
        {
            get;
            private set;
        }

        /// <summary>
        /// イメージ生成できるデータのスナップショットを初期化します。
        /// </summary>
        public ReportSnapshot(ReportDataSnapshot data, string template = null, SubreportsInfo subreports = null, string evaluationMessage = null, string signature = null, Dictionary<string, List<ReportParameterInfo<object>>> parameters = null)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            this.Data = data;
            this.Template = template;
            // A new SubreportsInfo is always created, so Subreports is never null; when no
            // subreports are given, its Definitions and Map are null.
            this.Subreports = new SubreportsInfo(subreports?.Definitions, subreports?.Map);
            this.EvaluationMessage = evaluationMessage;
            this.Signature = signature;
            // Each parameter keeps its label, and its value is wrapped with Variant.FromObject;
            // for example, a "Region" entry holding ("East", 1) becomes one item labelled "East"
            // that holds a Variant of 1. A null argument gives an empty dictionary.
            this.Parameters = parameters?.ToDictionary(x => x.Key, x => x.Value.Select(v => new ReportParameterInfo<Variant>(v.Label, Variant.FromObject(v.Value))).ToList()) ?? new Dictionary<string, List<ReportParameterInfo<Variant>>>();
        }

        /// <summary>
        /// Shares the Data object and the Definitions array with the source, but copies each Map
        /// dictionary and each parameter list, so adding entries to a copy does not change the
        /// source.
        /// </summary>
        private ReportSnapshot(ReportSnapshot current)
        {
            this.Data = current.Data;
            this.Template = current.Template;
            // A null Map stays null; otherwise each per-parent dictionary is copied key by key.
            this.Subreports = new SubreportsInfo(current.Subreports.Definitions, current.Subreports.Map?.Select(item => item.ToDictionary(kv => kv.Key, kv => kv.Value)).ToArray());
            this.IsSubReport = current.IsSubReport;
            this.EvaluationMessage = current.EvaluationMessage;
            this.Signature = current.Signature;
            this.Parameters = new Dictionary<string, List<ReportParameterInfo<Variant>>>();
            foreach (var key in current.Parameters.Keys)
            {
                // Only the list is new; the ReportParameterInfo items, which have no setters, are
                // shared with the source.
                this.Parameters[key] = new List<ReportParameterInfo<Variant>>(current.Parameters[key]);
            }
        }

        /// <summary>
        /// データを読み込みます。
        /// </summary>
        /// <param name="input">読み込み元ストリーム</param>
        /// <returns>イメージ生成できるデータのスナップショット</returns>
        public static ReportSnapshot Load(System.IO.Stream input)
        {
            return SnapshotSerializer.Load<ReportSnapshot>(input);
        }

        /// <summary>
        /// データを保存します。
        /// </summary>
        /// <param name="output">保存先ストリーム</param>
        /// <param name="isInteractive">T:参照あり、F:参照なし</param>
        public void Save(System.IO.Stream output, bool isInteractive = false)
        {
            // When interactive, or when there is no aggregate tree, current is this instance
            // itself, so the Sign call below overwrites this object's Signature.
            var current = isInteractive ? this : this.ResetAggregateTree();
            // Signing happens right before writing, so the saved Signature matches the
            // EvaluationMessage at save time.
            current.Sign();
            SnapshotSerializer.Save(output, current);
        }

        /// <summary>
        /// 編集したレポートテンプレートを保持したスナップショットを生成する
        /// </summary>
        /// <param name="report">編集したレポートテンプレート</param>
        /// <param name="resourceLocator">イメージ、コードモジュールの場所を示すロケータ</param>
        /// <returns>編集したレポートテンプレートを保持したスナップショット</returns>
        public ReportSnapshot UpdateReportTemplate(Report report, ResourceLocator resourceLocator)
        {
            if (report == null)
            {
                throw new ArgumentNullException(nameof(report));
            }

            // Serializes the edited report to XML in memory; the using blocks dispose the writers
            // before sb is read, which flushes any pending XmlWriter output.
            var sb = new StringBuilder();
            using (var writer = new StringWriter(sb))
            using (var xmlWriter = XmlWriter.Create(writer))
            {
                var filter = new PersistenceFilter(ReportComponentFactory.Instance, report, resourceLocator, null, true);
                filter.SerializeRoot(report, xmlWriter);
            }

            // Everything else, including Signature, is copied; the template is not part of the
            // signed text, so Verify is unaffected by this change.
            return new ReportSnapshot(this)
            {
                Template = sb.ToString()
            };
        }

        /// <summary>
        /// Copy flagged as a subreport; IsSubReport has no public setter, so this is the way to set
        /// it from outside.
        /// </summary>
        public ReportSnapshot ForSubReport()
        {
            return new ReportSnapshot(this)
            {
                IsSubReport = true
            };
        }

        /// <summary>
        /// 一時データを破棄したものを取得します。
        /// </summary>
        internal ReportSnapshot ResetAggregateTree()
        {
            // Nothing to drop, so the same instance is returned.
            if (this.Data.AggregateTree == null)
            {
                return this;
            }

            // Replaces Data with a copy whose aggregate tree is null; that copy still shares the
            // finalizer list.
            return new ReportSnapshot(this)
            {
                Data = this.Data.ResetAggregateTree()
            };
        }

        /// <summary>
        /// Update evaluate message for snapshot.
        /// </summary>
        /// <param name="message">The evaluation message.</param>
        /// <returns>The new snapshot instance.</returns>
        public ReportSnapshot UpdateEvalMessage(string message)
        {
            // The old Signature is copied unchanged, so Verify on the result fails if the message
            // differs, until Save signs it again.
            return new ReportSnapshot(this)
            {
                EvaluationMessage = message
            };
        }

        /// <summary>
        /// Converts the text to UTF-8 bytes, loads the key pair from XML, signs with the SHA-512
        /// OID and returns the signature as Base64.
        /// </summary>
        private static string GetSign(string data)
        {
            var encode = new UTF8Encoding();
            var chData = encode.GetBytes(data);
            byte[] signData;
            using (var rsa = new RSACryptoServiceProvider())
            {
                try
                {
                    // Load the key information to the RSA object
                    try
                    {
                        rsa.FromXmlString(Key);
                    }
                    catch (PlatformNotSupportedException)
                    {
                        // Where FromXmlString throws PlatformNotSupportedException, key loading is
                        // handed to Platform.FromXmlStringFallback.
                        Platform.FromXmlStringFallback(rsa, Key);
                    }

                    signData = rsa.SignData(chData, CryptoConfig.MapNameToOID("SHA512"));
                }
                finally
                {
                    // Keeps the loaded key out of the CSP key container once the provider is
                    // disposed.
                    rsa.PersistKeyInCsp = false;
                }
            }

            //Convert the signed result to sting
            return Convert.ToBase64String(signData);
        }

        private static bool VerifySign(string data, string sign)
        {
            // A snapshot that was never signed fails verification without any cryptographic work.
            if (string.IsNullOrEmpty(sign))
            {
                return false;
            }

            // A signature that is not valid Base64 makes Convert.FromBase64String throw
            // FormatException, which is not caught here and reaches the caller of Verify.
            using (var rsa = new RSACryptoServiceProvider())
            {
                try
                {
                    // Convert the original string to byte
                    var chData = Encoding.UTF8.GetBytes(data);

                    // Convert the signed result to byte
                    var assignData = Convert.FromBase64String(sign);

                    // Load the public key string
                    rsa.FromXmlString(PublicKey);

                    var md5 = new SHA512Managed();
                    md5.ComputeHash(assignData);

                    // Load the signedResult and hash through Verify function
                    return rsa.VerifyData(chData, CryptoConfig.MapNameToOID("SHA512"), assignData);
                }
                finally
                {
                    rsa.PersistKeyInCsp = false;
                }
            }
        }

        private void Sign()
        {
            // A null EvaluationMessage concatenates as empty, so only the suffix is signed; for
            // the message "abc", the signed text is "abc" followed by the suffix.
            this.Signature = GetSign(this.EvaluationMessage + SignString);
        }

        /// <summary>
        /// Check whether the report snapshot has changed.
        /// </summary>
        /// <returns>True for not changed, false for changed.</returns>
        public bool Verify()
        {
            // Rebuilds the same text that Sign used, so the result is true only for a signature
            // made by the matching private key over the current message.
            return VerifySign(this.EvaluationMessage + SignString, this.Signature);
        }
    }
}
