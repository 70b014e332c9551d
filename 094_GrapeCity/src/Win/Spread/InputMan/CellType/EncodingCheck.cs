/*
 * Validates that a control's text survives a round trip through a chosen encoding. The encoding is
 * set by code page through the public EncodingCodePage property, which falls back to UTF-16 for
 * zero, negative or unsupported code pages. Validate encodes the text as UTF-16 and converts those
 * bytes to the chosen encoding. It then decodes them back and compares the result with the
 * original character by character, and empty text passes.
 */
using GrapeCity.Win.Spread.InputMan.CellType.Design;
using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// エンコードのチェックを実行するバリデータです。
    /// </summary>
    internal class EncodingCheck : Validator<Control>.ValidateItem
    {
        public EncodingCheck()
        {
        }

        /// <summary>
        /// Defaults to UTF-16, in which case the round trip converts the text to its own encoding.
        /// </summary>
        private System.Text.Encoding _encoding = System.Text.Encoding.Unicode;

        /// <summary>
        /// チェックに使用するエンコードです。
        /// </summary> 
        [SRDescription("Validator.ValidateItem.EncodingCheck.Encoding")]
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(EncodingConverter))]
        private System.Text.Encoding Encoding
        {
            get
            {
                return this._encoding;
            }
            set
            {
                if (value == null)
                {
                    // Null is rejected here, and the field starts non-null, so _encoding is never
                    // null.
                    throw new NullReferenceException();
                }

                this._encoding = value;
            }
        }

        /// <summary>
        /// チェックに使用するエンコードのコードページです。
        /// </summary>
        [SRDescription("Validator.ValidateItem.EncodingCheck.Encoding")]
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(EncodingCodePageConverter))]
        public int EncodingCodePage
        {
            get
            {
                return this.Encoding.CodePage;
            }

            set
            {
                try
                {
                    if (value <= 0)
                    {
                        this.Encoding = System.Text.Encoding.Unicode;
                    }
                    else
                    {
                        // GetEncoding throws for a code page the system does not support; the
                        // catch below then selects UTF-16.
                        this.Encoding = System.Text.Encoding.GetEncoding(value);
                    }
                }
                catch (System.Exception)
                {
                    this.Encoding = System.Text.Encoding.Unicode;
                }
            }
        }

        protected override bool Validate()
        {
            this.CheckTarget();

            if (!string.IsNullOrEmpty(this.Target.Text))
            {
                byte[] Byte_Org = System.Text.Encoding.Unicode.GetBytes(this.Target.Text);
                // Characters the target encoding cannot represent are replaced by its fallback.
                // Example: with code page 20127 (ASCII), "café" comes back as "caf?" and fails at
                // index 3.
                byte[] Byte_Encoded = System.Text.Encoding.Convert(
                    System.Text.Encoding.Unicode, this.Encoding, Byte_Org);
                string Str_Chk = new string(Encoding.GetChars(Byte_Encoded));

                for (int i = 0; i < this.Target.Text.Length; i++)
                {
                    if (this.Target.Text[i] != Str_Chk[i])
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        internal override String GetDefaultInvalidMessage()
        {
            return SR.GetString("EncodingCheck.DefaultInvalidMessage");
        }

        /// <summary>
        /// The designer finds the Reset and ShouldSerialize methods by name. Both pairs serialize
        /// only a non-UTF-16 encoding and reset to UTF-16.
        /// </summary>
        private void ResetEncoding()
        {
            this.Encoding = System.Text.Encoding.Unicode;
        }

        private bool ShouldSerializeEncoding()
        {
            return !System.Text.Encoding.Unicode.Equals(this.Encoding);
        }

        private void ResetEncodingCodePage()
        {
            this.Encoding = System.Text.Encoding.Unicode;
        }

        private bool ShouldSerializeEncodingCodePage()
        {
            return !System.Text.Encoding.Unicode.Equals(this.Encoding);
        }
    }
}
