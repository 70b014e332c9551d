/*
 * Keeps a row's outline level and its hidden and collapsed flags, allocating their storage only on
 * the first set. Until then the getters return 0 and false without allocating, so a row left at
 * defaults costs one null reference.
 */
namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal class RowInfo2
    {
        private RowInfoData _data;

        private RowInfoData dyn => _data ?? (_data = new RowInfoData());

        public int OutLevel
        {
            get => _data?.OutLevel ?? 0;
            set => dyn.OutLevel = value;
        }

        public bool Hidden
        {
            get => _data?.Hidden ?? false;
            set => dyn.Hidden = value;
        }

        public bool Collapsed
        {
            get => _data?.Collapsed ?? false;
            set => dyn.Collapsed = value;
        }

        private class RowInfoData
        {
            public int OutLevel { get; set; }

            public bool Hidden { get; set; }

            public bool Collapsed { get; set; }
        }
    }
}
