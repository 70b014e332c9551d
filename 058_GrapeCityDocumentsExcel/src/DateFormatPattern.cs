/*
 * Date and time pattern codes numbered implicitly from 0, so reordering changes every later value.
 */
namespace GrapeCity.Documents.Excel
{
    internal enum DateFormatPattern
    {
        /// <summary>
        /// BEGIN is 0 and therefore the default value.
        /// </summary>
        BEGIN,
        N,
        NL,
        NS,
        NN,
        D_Nd,
        DX_NN,
        D_NNd,
        DX_NY,
        D_M,
        DX_MN,
        DX_NM,
        DX_MD,
        DX_MY,
        DX_YM,
        D_NMd,
        D_NMs,
        D_NNs,
        D_MNs,
        D_MNc,
        D_Y,
        D_YM,
        D_YMd,
        T_N,
        T_Nt,
        T_NN,
        T_NNt,
        T_NNN,
        DX_NMY,
        DX_NNN,
        DX_YMN,
        DX_MDC,
        TX_N,
        TX_NN,
        TX_NNN,
        /// <summary>
        /// END is 35 and ERROR is 36; the members after them continue from 37.
        /// </summary>
        END,
        ERROR,
        JP_ERA_e,
        JP_ERA,
        CN_TT,
        EA_N,
        EA_Y,
        EA_H,
        EA_M,
        EA_YM,
        EA_HM,
        EA_MD,
        EA_YMD,
        EA_HMS
    }
}
