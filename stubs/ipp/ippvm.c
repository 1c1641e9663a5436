/* Stand-in for Intel IPP 7.1's vector math library ippvm-7.1.dll (not to be had here): the entry
 * points of 005's IppvmNative that the code calls, with IPP's C signatures, computed with the C
 * library's math at full precision whatever accuracy suffix (A11, A24, A53) the name carries. */
#include <math.h>
#include "ippstub.h"

IPPAPI(IppStatus) ippsSin_32f_A24(const Ipp32f* pSrc, Ipp32f* pDst, int len)
{
    IPP_CHECK_PTR(pSrc); IPP_CHECK_PTR(pDst); IPP_CHECK_LEN(len);
    for (int i = 0; i < len; i++) pDst[i] = (Ipp32f)sin(pSrc[i]);
    return ippStsNoErr;
}

IPPAPI(IppStatus) ippsSin_32f_A11(const Ipp32f* pSrc, Ipp32f* pDst, int len)
{
    return ippsSin_32f_A24(pSrc, pDst, len);
}

IPPAPI(IppStatus) ippsCos_32f_A24(const Ipp32f* pSrc, Ipp32f* pDst, int len)
{
    IPP_CHECK_PTR(pSrc); IPP_CHECK_PTR(pDst); IPP_CHECK_LEN(len);
    for (int i = 0; i < len; i++) pDst[i] = (Ipp32f)cos(pSrc[i]);
    return ippStsNoErr;
}

/* Unlike ipps's Div, the vector math Div divides the first source by the second. */
IPPAPI(IppStatus) ippsDiv_32f_A11(const Ipp32f* pSrc1, const Ipp32f* pSrc2, Ipp32f* pDst, int len)
{
    IPP_CHECK_PTR(pSrc1); IPP_CHECK_PTR(pSrc2); IPP_CHECK_PTR(pDst); IPP_CHECK_LEN(len);
    for (int i = 0; i < len; i++) pDst[i] = pSrc1[i] / pSrc2[i];
    return ippStsNoErr;
}

IPPAPI(IppStatus) ippsSqrt_32f_A11(const Ipp32f* pSrc, Ipp32f* pDst, int len)
{
    IPP_CHECK_PTR(pSrc); IPP_CHECK_PTR(pDst); IPP_CHECK_LEN(len);
    for (int i = 0; i < len; i++) pDst[i] = sqrtf(pSrc[i]);
    return ippStsNoErr;
}

/* exp(re + i im) = exp(re) (cos im + i sin im) */
IPPAPI(IppStatus) ippsExp_32fc_A24(const Ipp32fc* pSrc, Ipp32fc* pDst, int len)
{
    IPP_CHECK_PTR(pSrc); IPP_CHECK_PTR(pDst); IPP_CHECK_LEN(len);
    for (int i = 0; i < len; i++) {
        const double m = exp(pSrc[i].re), p = pSrc[i].im;
        pDst[i].re = (Ipp32f)(m * cos(p));
        pDst[i].im = (Ipp32f)(m * sin(p));
    }
    return ippStsNoErr;
}

/* pDst[n] = pSrc1[n] ^ pSrc2[n] */
IPPAPI(IppStatus) ippsPow_32f_A24(const Ipp32f* pSrc1, const Ipp32f* pSrc2, Ipp32f* pDst, int len)
{
    IPP_CHECK_PTR(pSrc1); IPP_CHECK_PTR(pSrc2); IPP_CHECK_PTR(pDst); IPP_CHECK_LEN(len);
    for (int i = 0; i < len; i++) pDst[i] = (Ipp32f)pow(pSrc1[i], pSrc2[i]);
    return ippStsNoErr;
}

IPPAPI(IppStatus) ippsFloor_32f(const Ipp32f* pSrc, Ipp32f* pDst, int len)
{
    IPP_CHECK_PTR(pSrc); IPP_CHECK_PTR(pDst); IPP_CHECK_LEN(len);
    for (int i = 0; i < len; i++) pDst[i] = floorf(pSrc[i]);
    return ippStsNoErr;
}

IPPAPI(IppStatus) ippsCeil_32f(const Ipp32f* pSrc, Ipp32f* pDst, int len)
{
    IPP_CHECK_PTR(pSrc); IPP_CHECK_PTR(pDst); IPP_CHECK_LEN(len);
    for (int i = 0; i < len; i++) pDst[i] = ceilf(pSrc[i]);
    return ippStsNoErr;
}

/* Splits each value into its integer part (pDst1) and fractional part (pDst2), both with the
 * value's sign. The fractional part is stored last, so when pDst1 and pDst2 are the same array (as
 * 005's sweep generator passes them) it keeps the fractional parts. */
IPPAPI(IppStatus) ippsModf_64f(const Ipp64f* pSrc, Ipp64f* pDst1, Ipp64f* pDst2, int len)
{
    IPP_CHECK_PTR(pSrc); IPP_CHECK_PTR(pDst1); IPP_CHECK_PTR(pDst2); IPP_CHECK_LEN(len);
    for (int i = 0; i < len; i++) {
        double ip;
        const double fp = modf(pSrc[i], &ip);
        pDst1[i] = ip;
        pDst2[i] = fp;
    }
    return ippStsNoErr;
}

IPPAPI(IppStatus) ippsSin_64f_A53(const Ipp64f* pSrc, Ipp64f* pDst, int len)
{
    IPP_CHECK_PTR(pSrc); IPP_CHECK_PTR(pDst); IPP_CHECK_LEN(len);
    for (int i = 0; i < len; i++) pDst[i] = sin(pSrc[i]);
    return ippStsNoErr;
}
