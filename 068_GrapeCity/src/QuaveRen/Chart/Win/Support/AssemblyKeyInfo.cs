/*
 * Strong-name identity constants: the full public key as a hex string and its short token, which
 * is the same string used in AssemblyReferences.
 */
namespace GrapeCity.QuaveRen.Chart.Win.Support {
    internal static class AssemblyKeyInfo {
        public const string PublicKeyToken = "cc4967777c49a3ff";
        public const string PublicKey = "0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";
    }
}
