/* Stand-in for Intel IPP 7.1's signal-processing library ipps-7.1.dll (not to be had here): the
 * entry points that 005's IppLibrary declares, with IPP's C signatures and semantics, computed in
 * plain C: vector arithmetic, statistics, conversions, thresholds, signal generation, up/down
 * sampling and IIR filtering. Convolution and the real DFT are in ippsdft.c. */
#include <math.h>
#include <stdlib.h>
#include <string.h>
#include <limits.h>
#include "ippstub.h"

/* ---- Vector arithmetic ---- */

IPPAPI(IppStatus) ippsAdd_32f(const Ipp32f* pSrc1, const Ipp32f* pSrc2, Ipp32f* pDst, int len)
{
    IPP_CHECK_PTR(pSrc1); IPP_CHECK_PTR(pSrc2); IPP_CHECK_PTR(pDst); IPP_CHECK_LEN(len);
    for (int i = 0; i < len; i++) pDst[i] = pSrc1[i] + pSrc2[i];
    return ippStsNoErr;
}

IPPAPI(IppStatus) ippsAdd_32f_I(const Ipp32f* pSrc, Ipp32f* pSrcDst, int len)
{
    IPP_CHECK_PTR(pSrc); IPP_CHECK_PTR(pSrcDst); IPP_CHECK_LEN(len);
    for (int i = 0; i < len; i++) pSrcDst[i] += pSrc[i];
    return ippStsNoErr;
}

IPPAPI(IppStatus) ippsAdd_32fc(const Ipp32fc* pSrc1, const Ipp32fc* pSrc2, Ipp32fc* pDst, int len)
{
    IPP_CHECK_PTR(pSrc1); IPP_CHECK_PTR(pSrc2); IPP_CHECK_PTR(pDst); IPP_CHECK_LEN(len);
    for (int i = 0; i < len; i++) { pDst[i].re = pSrc1[i].re + pSrc2[i].re; pDst[i].im = pSrc1[i].im + pSrc2[i].im; }
    return ippStsNoErr;
}

IPPAPI(IppStatus) ippsAdd_32fc_I(const Ipp32fc* pSrc, Ipp32fc* pSrcDst, int len)
{
    IPP_CHECK_PTR(pSrc); IPP_CHECK_PTR(pSrcDst); IPP_CHECK_LEN(len);
    for (int i = 0; i < len; i++) { pSrcDst[i].re += pSrc[i].re; pSrcDst[i].im += pSrc[i].im; }
    return ippStsNoErr;
}

IPPAPI(IppStatus) ippsAddC_32f_I(Ipp32f val, Ipp32f* pSrcDst, int len)
{
    IPP_CHECK_PTR(pSrcDst); IPP_CHECK_LEN(len);
    for (int i = 0; i < len; i++) pSrcDst[i] += val;
    return ippStsNoErr;
}

/* pSrcDst[n] = pSrcDst[n] + pSrc[n] * val */
IPPAPI(IppStatus) ippsAddProductC_32f(const Ipp32f* pSrc, Ipp32f val, Ipp32f* pSrcDst, int len)
{
    IPP_CHECK_PTR(pSrc); IPP_CHECK_PTR(pSrcDst); IPP_CHECK_LEN(len);
    for (int i = 0; i < len; i++) pSrcDst[i] += pSrc[i] * val;
    return ippStsNoErr;
}

/* IPP subtracts the first operand from the second: pDst[n] = pSrc2[n] - pSrc1[n]. */
IPPAPI(IppStatus) ippsSub_32f(const Ipp32f* pSrc1, const Ipp32f* pSrc2, Ipp32f* pDst, int len)
{
    IPP_CHECK_PTR(pSrc1); IPP_CHECK_PTR(pSrc2); IPP_CHECK_PTR(pDst); IPP_CHECK_LEN(len);
    for (int i = 0; i < len; i++) pDst[i] = pSrc2[i] - pSrc1[i];
    return ippStsNoErr;
}

IPPAPI(IppStatus) ippsSub_32f_I(const Ipp32f* pSrc, Ipp32f* pSrcDst, int len)
{
    IPP_CHECK_PTR(pSrc); IPP_CHECK_PTR(pSrcDst); IPP_CHECK_LEN(len);
    for (int i = 0; i < len; i++) pSrcDst[i] -= pSrc[i];
    return ippStsNoErr;
}

IPPAPI(IppStatus) ippsSubC_32f(const Ipp32f* pSrc, Ipp32f val, Ipp32f* pDst, int len)
{
    IPP_CHECK_PTR(pSrc); IPP_CHECK_PTR(pDst); IPP_CHECK_LEN(len);
    for (int i = 0; i < len; i++) pDst[i] = pSrc[i] - val;
    return ippStsNoErr;
}

/* pSrcDst[n] = val - pSrcDst[n] */
IPPAPI(IppStatus) ippsSubCRev_32f_I(Ipp32f val, Ipp32f* pSrcDst, int len)
{
    IPP_CHECK_PTR(pSrcDst); IPP_CHECK_LEN(len);
    for (int i = 0; i < len; i++) pSrcDst[i] = val - pSrcDst[i];
    return ippStsNoErr;
}

IPPAPI(IppStatus) ippsSubC_64f_I(Ipp64f val, Ipp64f* pSrcDst, int len)
{
    IPP_CHECK_PTR(pSrcDst); IPP_CHECK_LEN(len);
    for (int i = 0; i < len; i++) pSrcDst[i] -= val;
    return ippStsNoErr;
}

IPPAPI(IppStatus) ippsMul_32f_I(const Ipp32f* pSrc, Ipp32f* pSrcDst, int len)
{
    IPP_CHECK_PTR(pSrc); IPP_CHECK_PTR(pSrcDst); IPP_CHECK_LEN(len);
    for (int i = 0; i < len; i++) pSrcDst[i] *= pSrc[i];
    return ippStsNoErr;
}

static Ipp32fc cmul(Ipp32fc a, Ipp32fc b)
{
    Ipp32fc r;
    r.re = a.re * b.re - a.im * b.im;
    r.im = a.re * b.im + a.im * b.re;
    return r;
}

IPPAPI(IppStatus) ippsMul_32fc_I(const Ipp32fc* pSrc, Ipp32fc* pSrcDst, int len)
{
    IPP_CHECK_PTR(pSrc); IPP_CHECK_PTR(pSrcDst); IPP_CHECK_LEN(len);
    for (int i = 0; i < len; i++) pSrcDst[i] = cmul(pSrcDst[i], pSrc[i]);
    return ippStsNoErr;
}

IPPAPI(IppStatus) ippsMul_32fc(const Ipp32fc* pSrc1, const Ipp32fc* pSrc2, Ipp32fc* pDst, int len)
{
    IPP_CHECK_PTR(pSrc1); IPP_CHECK_PTR(pSrc2); IPP_CHECK_PTR(pDst); IPP_CHECK_LEN(len);
    for (int i = 0; i < len; i++) pDst[i] = cmul(pSrc1[i], pSrc2[i]);
    return ippStsNoErr;
}

IPPAPI(IppStatus) ippsMulC_32f_I(Ipp32f val, Ipp32f* pSrcDst, int len)
{
    IPP_CHECK_PTR(pSrcDst); IPP_CHECK_LEN(len);
    for (int i = 0; i < len; i++) pSrcDst[i] *= val;
    return ippStsNoErr;
}

IPPAPI(IppStatus) ippsMulC_32f(const Ipp32f* pSrc, Ipp32f val, Ipp32f* pDst, int len)
{
    IPP_CHECK_PTR(pSrc); IPP_CHECK_PTR(pDst); IPP_CHECK_LEN(len);
    for (int i = 0; i < len; i++) pDst[i] = pSrc[i] * val;
    return ippStsNoErr;
}

IPPAPI(IppStatus) ippsMulC_32fc(const Ipp32fc* pSrc, Ipp32fc val, Ipp32fc* pDst, int len)
{
    IPP_CHECK_PTR(pSrc); IPP_CHECK_PTR(pDst); IPP_CHECK_LEN(len);
    for (int i = 0; i < len; i++) pDst[i] = cmul(pSrc[i], val);
    return ippStsNoErr;
}

IPPAPI(IppStatus) ippsMulC_64f_I(Ipp64f val, Ipp64f* pSrcDst, int len)
{
    IPP_CHECK_PTR(pSrcDst); IPP_CHECK_LEN(len);
    for (int i = 0; i < len; i++) pSrcDst[i] *= val;
    return ippStsNoErr;
}

IPPAPI(IppStatus) ippsMulC_64f(const Ipp64f* pSrc, Ipp64f val, Ipp64f* pDst, int len)
{
    IPP_CHECK_PTR(pSrc); IPP_CHECK_PTR(pDst); IPP_CHECK_LEN(len);
    for (int i = 0; i < len; i++) pDst[i] = pSrc[i] * val;
    return ippStsNoErr;
}

/* pSrcDst[n] = pSrcDst[n] / pSrc[n]; a zero divisor gives the IEEE result and the warning. */
IPPAPI(IppStatus) ippsDiv_32f_I(const Ipp32f* pSrc, Ipp32f* pSrcDst, int len)
{
    IppStatus st = ippStsNoErr;
    IPP_CHECK_PTR(pSrc); IPP_CHECK_PTR(pSrcDst); IPP_CHECK_LEN(len);
    for (int i = 0; i < len; i++) {
        if (pSrc[i] == 0.0f) st = ippStsDivByZero;
        pSrcDst[i] = pSrcDst[i] / pSrc[i];
    }
    return st;
}

IPPAPI(IppStatus) ippsDiv_32fc_I(const Ipp32fc* pSrc, Ipp32fc* pSrcDst, int len)
{
    IppStatus st = ippStsNoErr;
    IPP_CHECK_PTR(pSrc); IPP_CHECK_PTR(pSrcDst); IPP_CHECK_LEN(len);
    for (int i = 0; i < len; i++) {
        double br = pSrc[i].re, bi = pSrc[i].im, ar = pSrcDst[i].re, ai = pSrcDst[i].im;
        double d = br * br + bi * bi;
        if (d == 0.0) st = ippStsDivByZero;
        pSrcDst[i].re = (Ipp32f)((ar * br + ai * bi) / d);
        pSrcDst[i].im = (Ipp32f)((ai * br - ar * bi) / d);
    }
    return st;
}

IPPAPI(IppStatus) ippsDivC_32f_I(Ipp32f val, Ipp32f* pSrcDst, int len)
{
    IPP_CHECK_PTR(pSrcDst); IPP_CHECK_LEN(len);
    if (val == 0.0f) return ippStsDivByZeroErr;
    for (int i = 0; i < len; i++) pSrcDst[i] /= val;
    return ippStsNoErr;
}

IPPAPI(IppStatus) ippsDivC_32f(const Ipp32f* pSrc, Ipp32f val, Ipp32f* pDst, int len)
{
    IPP_CHECK_PTR(pSrc); IPP_CHECK_PTR(pDst); IPP_CHECK_LEN(len);
    if (val == 0.0f) return ippStsDivByZeroErr;
    for (int i = 0; i < len; i++) pDst[i] = pSrc[i] / val;
    return ippStsNoErr;
}

IPPAPI(IppStatus) ippsDivC_64f_I(Ipp64f val, Ipp64f* pSrcDst, int len)
{
    IPP_CHECK_PTR(pSrcDst); IPP_CHECK_LEN(len);
    if (val == 0.0) return ippStsDivByZeroErr;
    for (int i = 0; i < len; i++) pSrcDst[i] /= val;
    return ippStsNoErr;
}

/* pSrcDst[n] = val / pSrcDst[n] */
IPPAPI(IppStatus) ippsDivCRev_32f_I(Ipp32f val, Ipp32f* pSrcDst, int len)
{
    IPP_CHECK_PTR(pSrcDst); IPP_CHECK_LEN(len);
    for (int i = 0; i < len; i++) pSrcDst[i] = val / pSrcDst[i];
    return ippStsNoErr;
}

/* ---- Powers, roots, logarithms ---- */

IPPAPI(IppStatus) ippsSqr_32f(const Ipp32f* pSrc, Ipp32f* pDst, int len)
{
    IPP_CHECK_PTR(pSrc); IPP_CHECK_PTR(pDst); IPP_CHECK_LEN(len);
    for (int i = 0; i < len; i++) pDst[i] = pSrc[i] * pSrc[i];
    return ippStsNoErr;
}

IPPAPI(IppStatus) ippsSqr_32f_I(Ipp32f* pSrcDst, int len)
{
    return ippsSqr_32f(pSrcDst, pSrcDst, len);
}

/* A negative element gives NaN and the warning ippStsSqrtNegArg. */
IPPAPI(IppStatus) ippsSqrt_32f(const Ipp32f* pSrc, Ipp32f* pDst, int len)
{
    IppStatus st = ippStsNoErr;
    IPP_CHECK_PTR(pSrc); IPP_CHECK_PTR(pDst); IPP_CHECK_LEN(len);
    for (int i = 0; i < len; i++) {
        if (pSrc[i] < 0.0f) st = ippStsSqrtNegArg;
        pDst[i] = sqrtf(pSrc[i]);
    }
    return st;
}

IPPAPI(IppStatus) ippsSqrt_32f_I(Ipp32f* pSrcDst, int len)
{
    return ippsSqrt_32f(pSrcDst, pSrcDst, len);
}

/* Zero gives -Inf and ippStsLnZeroArg, a negative element NaN and ippStsLnNegArg. */
IPPAPI(IppStatus) ippsLn_32f_I(Ipp32f* pSrcDst, int len)
{
    IppStatus st = ippStsNoErr;
    IPP_CHECK_PTR(pSrcDst); IPP_CHECK_LEN(len);
    for (int i = 0; i < len; i++) {
        if (pSrcDst[i] < 0.0f) st = ippStsLnNegArg;
        else if (pSrcDst[i] == 0.0f && st == ippStsNoErr) st = ippStsLnZeroArg;
        pSrcDst[i] = logf(pSrcDst[i]);
    }
    return st;
}

IPPAPI(IppStatus) ippsExp_32f_I(Ipp32f* pSrcDst, int len)
{
    IPP_CHECK_PTR(pSrcDst); IPP_CHECK_LEN(len);
    for (int i = 0; i < len; i++) pSrcDst[i] = expf(pSrcDst[i]);
    return ippStsNoErr;
}

IPPAPI(IppStatus) ippsExp_64f_I(Ipp64f* pSrcDst, int len)
{
    IPP_CHECK_PTR(pSrcDst); IPP_CHECK_LEN(len);
    for (int i = 0; i < len; i++) pSrcDst[i] = exp(pSrcDst[i]);
    return ippStsNoErr;
}

/* ---- Initialisation, copies, ramps ---- */

IPPAPI(IppStatus) ippsSet_32f(Ipp32f val, Ipp32f* pDst, int len)
{
    IPP_CHECK_PTR(pDst); IPP_CHECK_LEN(len);
    for (int i = 0; i < len; i++) pDst[i] = val;
    return ippStsNoErr;
}

IPPAPI(IppStatus) ippsSet_32fc(Ipp32fc val, Ipp32fc* pDst, int len)
{
    IPP_CHECK_PTR(pDst); IPP_CHECK_LEN(len);
    for (int i = 0; i < len; i++) pDst[i] = val;
    return ippStsNoErr;
}

IPPAPI(IppStatus) ippsSet_32s(Ipp32s val, Ipp32s* pDst, int len)
{
    IPP_CHECK_PTR(pDst); IPP_CHECK_LEN(len);
    for (int i = 0; i < len; i++) pDst[i] = val;
    return ippStsNoErr;
}

IPPAPI(IppStatus) ippsZero_32f(Ipp32f* pDst, int len)
{
    return ippsSet_32f(0.0f, pDst, len);
}

IPPAPI(IppStatus) ippsZero_32fc(Ipp32fc* pDst, int len)
{
    IPP_CHECK_PTR(pDst); IPP_CHECK_LEN(len);
    memset(pDst, 0, sizeof(Ipp32fc) * (size_t)len);
    return ippStsNoErr;
}

IPPAPI(IppStatus) ippsCopy_32f(const Ipp32f* pSrc, Ipp32f* pDst, int len)
{
    IPP_CHECK_PTR(pSrc); IPP_CHECK_PTR(pDst); IPP_CHECK_LEN(len);
    memmove(pDst, pSrc, sizeof(Ipp32f) * (size_t)len);
    return ippStsNoErr;
}

/* pDst[n] = pSrc[len - 1 - n] */
IPPAPI(IppStatus) ippsFlip_32f(const Ipp32f* pSrc, Ipp32f* pDst, int len)
{
    IPP_CHECK_PTR(pSrc); IPP_CHECK_PTR(pDst); IPP_CHECK_LEN(len);
    if (pSrc == pDst) {
        for (int i = 0, j = len - 1; i < j; i++, j--) { Ipp32f t = pDst[i]; pDst[i] = pDst[j]; pDst[j] = t; }
    } else {
        for (int i = 0; i < len; i++) pDst[i] = pSrc[len - 1 - i];
    }
    return ippStsNoErr;
}

IPPAPI(IppStatus) ippsFlip_32f_I(Ipp32f* pSrcDst, int len)
{
    return ippsFlip_32f(pSrcDst, pSrcDst, len);
}

/* pDst[n] = offset + slope * n. IPP 7.1 declares offset and slope as Ipp64f; 005's declarations
 * pass them as float, and this export takes them as they are passed. */
IPPAPI(IppStatus) ippsVectorSlope_32f(Ipp32f* pDst, int len, Ipp32f offset, Ipp32f slope)
{
    IPP_CHECK_PTR(pDst); IPP_CHECK_LEN(len);
    for (int i = 0; i < len; i++) pDst[i] = (Ipp32f)((double)offset + (double)slope * i);
    return ippStsNoErr;
}

IPPAPI(IppStatus) ippsVectorSlope_64f(Ipp64f* pDst, int len, Ipp64f offset, Ipp64f slope)
{
    IPP_CHECK_PTR(pDst); IPP_CHECK_LEN(len);
    for (int i = 0; i < len; i++) pDst[i] = offset + slope * i;
    return ippStsNoErr;
}

/* ---- Conversions ---- */

/* One of the two planes may be null; it then counts as zeros. */
IPPAPI(IppStatus) ippsRealToCplx_32f(const Ipp32f* pSrcRe, const Ipp32f* pSrcIm, Ipp32fc* pDst, int len)
{
    if (pSrcRe == 0 && pSrcIm == 0) return ippStsNullPtrErr;
    IPP_CHECK_PTR(pDst); IPP_CHECK_LEN(len);
    for (int i = 0; i < len; i++) {
        pDst[i].re = pSrcRe ? pSrcRe[i] : 0.0f;
        pDst[i].im = pSrcIm ? pSrcIm[i] : 0.0f;
    }
    return ippStsNoErr;
}

IPPAPI(IppStatus) ippsPolarToCart_32fc(const Ipp32f* pSrcMagn, const Ipp32f* pSrcPhase, Ipp32fc* pDst, int len)
{
    IPP_CHECK_PTR(pSrcMagn); IPP_CHECK_PTR(pSrcPhase); IPP_CHECK_PTR(pDst); IPP_CHECK_LEN(len);
    for (int i = 0; i < len; i++) {
        double m = pSrcMagn[i], p = pSrcPhase[i];
        pDst[i].re = (Ipp32f)(m * cos(p));
        pDst[i].im = (Ipp32f)(m * sin(p));
    }
    return ippStsNoErr;
}

IPPAPI(IppStatus) ippsMagnitude_32fc(const Ipp32fc* pSrc, Ipp32f* pDst, int len)
{
    IPP_CHECK_PTR(pSrc); IPP_CHECK_PTR(pDst); IPP_CHECK_LEN(len);
    for (int i = 0; i < len; i++) pDst[i] = (Ipp32f)hypot(pSrc[i].re, pSrc[i].im);
    return ippStsNoErr;
}

IPPAPI(IppStatus) ippsMagnitude_32f(const Ipp32f* pSrcRe, const Ipp32f* pSrcIm, Ipp32f* pDst, int len)
{
    IPP_CHECK_PTR(pSrcRe); IPP_CHECK_PTR(pSrcIm); IPP_CHECK_PTR(pDst); IPP_CHECK_LEN(len);
    for (int i = 0; i < len; i++) pDst[i] = (Ipp32f)hypot(pSrcRe[i], pSrcIm[i]);
    return ippStsNoErr;
}

/* pDst[n] = round(pSrc[n] * 2^-scaleFactor) in the given rounding mode, saturated to Ipp32s. */
IPPAPI(IppStatus) ippsConvert_32f32s_Sfs(const Ipp32f* pSrc, Ipp32s* pDst, int len, IppRoundMode rndMode, int scaleFactor)
{
    IPP_CHECK_PTR(pSrc); IPP_CHECK_PTR(pDst); IPP_CHECK_LEN(len);
    if (rndMode != ippRndZero && rndMode != ippRndNear && rndMode != ippRndFinancial) return ippStsBadArgErr;
    for (int i = 0; i < len; i++) {
        double v = ldexp((double)pSrc[i], -scaleFactor);
        if (rndMode == ippRndZero) v = trunc(v);
        else if (rndMode == ippRndNear) v = nearbyint(v); /* half to even (default FP rounding) */
        else v = round(v);                                /* half away from zero */
        if (v >= (double)INT_MAX) pDst[i] = INT_MAX;
        else if (v <= (double)INT_MIN) pDst[i] = INT_MIN;
        else if (v != v) pDst[i] = 0;
        else pDst[i] = (Ipp32s)v;
    }
    return ippStsNoErr;
}

IPPAPI(IppStatus) ippsConvert_64f32f(const Ipp64f* pSrc, Ipp32f* pDst, int len)
{
    IPP_CHECK_PTR(pSrc); IPP_CHECK_PTR(pDst); IPP_CHECK_LEN(len);
    for (int i = 0; i < len; i++) pDst[i] = (Ipp32f)pSrc[i];
    return ippStsNoErr;
}

/* ---- Thresholds and statistics ---- */

/* ippCmpLess: values below level become level; ippCmpGreater: values above it. */
IPPAPI(IppStatus) ippsThreshold_32f_I(Ipp32f* pSrcDst, int len, Ipp32f level, IppCmpOp relOp)
{
    IPP_CHECK_PTR(pSrcDst); IPP_CHECK_LEN(len);
    if (relOp == ippCmpLess) {
        for (int i = 0; i < len; i++) if (pSrcDst[i] < level) pSrcDst[i] = level;
    } else if (relOp == ippCmpGreater) {
        for (int i = 0; i < len; i++) if (pSrcDst[i] > level) pSrcDst[i] = level;
    } else {
        return ippStsBadArgErr;
    }
    return ippStsNoErr;
}

IPPAPI(IppStatus) ippsMaxEvery_32f_I(const Ipp32f* pSrc, Ipp32f* pSrcDst, int len)
{
    IPP_CHECK_PTR(pSrc); IPP_CHECK_PTR(pSrcDst); IPP_CHECK_LEN(len);
    for (int i = 0; i < len; i++) if (pSrc[i] > pSrcDst[i]) pSrcDst[i] = pSrc[i];
    return ippStsNoErr;
}

IPPAPI(IppStatus) ippsMinEvery_32f_I(const Ipp32f* pSrc, Ipp32f* pSrcDst, int len)
{
    IPP_CHECK_PTR(pSrc); IPP_CHECK_PTR(pSrcDst); IPP_CHECK_LEN(len);
    for (int i = 0; i < len; i++) if (pSrc[i] < pSrcDst[i]) pSrcDst[i] = pSrc[i];
    return ippStsNoErr;
}

/* Indexes are those of the first occurrence. */
IPPAPI(IppStatus) ippsMinMaxIndx_32f(const Ipp32f* pSrc, int len, Ipp32f* pMin, int* pMinIndx, Ipp32f* pMax, int* pMaxIndx)
{
    IPP_CHECK_PTR(pSrc); IPP_CHECK_PTR(pMin); IPP_CHECK_PTR(pMinIndx); IPP_CHECK_PTR(pMax); IPP_CHECK_PTR(pMaxIndx);
    IPP_CHECK_LEN(len);
    int imin = 0, imax = 0;
    for (int i = 1; i < len; i++) {
        if (pSrc[i] < pSrc[imin]) imin = i;
        if (pSrc[i] > pSrc[imax]) imax = i;
    }
    *pMin = pSrc[imin]; *pMinIndx = imin;
    *pMax = pSrc[imax]; *pMaxIndx = imax;
    return ippStsNoErr;
}

IPPAPI(IppStatus) ippsMinMax_32f(const Ipp32f* pSrc, int len, Ipp32f* pMin, Ipp32f* pMax)
{
    int imin, imax;
    IPP_CHECK_PTR(pMin); IPP_CHECK_PTR(pMax);
    return ippsMinMaxIndx_32f(pSrc, len, pMin, &imin, pMax, &imax);
}

IPPAPI(IppStatus) ippsMax_32f(const Ipp32f* pSrc, int len, Ipp32f* pMax)
{
    Ipp32f mn; int imin, imax;
    IPP_CHECK_PTR(pMax);
    return ippsMinMaxIndx_32f(pSrc, len, &mn, &imin, pMax, &imax);
}

IPPAPI(IppStatus) ippsMin_32f(const Ipp32f* pSrc, int len, Ipp32f* pMin)
{
    Ipp32f mx; int imin, imax;
    IPP_CHECK_PTR(pMin);
    return ippsMinMaxIndx_32f(pSrc, len, pMin, &imin, &mx, &imax);
}

/* Sums are accumulated in double; the hint (fast or accurate) changes nothing here. */
IPPAPI(IppStatus) ippsSum_32f(const Ipp32f* pSrc, int len, Ipp32f* pSum, IppHintAlgorithm hint)
{
    double s = 0.0;
    (void)hint;
    IPP_CHECK_PTR(pSrc); IPP_CHECK_PTR(pSum); IPP_CHECK_LEN(len);
    for (int i = 0; i < len; i++) s += pSrc[i];
    *pSum = (Ipp32f)s;
    return ippStsNoErr;
}

IPPAPI(IppStatus) ippsMean_32f(const Ipp32f* pSrc, int len, Ipp32f* pMean, IppHintAlgorithm hint)
{
    double s = 0.0;
    (void)hint;
    IPP_CHECK_PTR(pSrc); IPP_CHECK_PTR(pMean); IPP_CHECK_LEN(len);
    for (int i = 0; i < len; i++) s += pSrc[i];
    *pMean = (Ipp32f)(s / len);
    return ippStsNoErr;
}

IPPAPI(IppStatus) ippsDotProd_32f(const Ipp32f* pSrc1, const Ipp32f* pSrc2, int len, Ipp32f* pDp)
{
    double s = 0.0;
    IPP_CHECK_PTR(pSrc1); IPP_CHECK_PTR(pSrc2); IPP_CHECK_PTR(pDp); IPP_CHECK_LEN(len);
    for (int i = 0; i < len; i++) s += (double)pSrc1[i] * pSrc2[i];
    *pDp = (Ipp32f)s;
    return ippStsNoErr;
}

/* The L2 norm: sqrt(sum of squares). */
IPPAPI(IppStatus) ippsNorm_L2_32f(const Ipp32f* pSrc, int len, Ipp32f* pNorm)
{
    double s = 0.0;
    IPP_CHECK_PTR(pSrc); IPP_CHECK_PTR(pNorm); IPP_CHECK_LEN(len);
    for (int i = 0; i < len; i++) s += (double)pSrc[i] * pSrc[i];
    *pNorm = (Ipp32f)sqrt(s);
    return ippStsNoErr;
}

/* ---- Signal generation ---- */

/* Uniform values in [low, high) from a 32-bit linear congruential generator whose state is the
 * seed; the seed is updated so that the next call continues the sequence. The sequence is not
 * IPP's own. */
IPPAPI(IppStatus) ippsRandUniform_Direct_32f(Ipp32f* pDst, int len, Ipp32f low, Ipp32f high, unsigned int* pSeed)
{
    IPP_CHECK_PTR(pDst); IPP_CHECK_PTR(pSeed); IPP_CHECK_LEN(len);
    Ipp32u s = *pSeed;
    for (int i = 0; i < len; i++) {
        s = s * 1664525u + 1013904223u;
        pDst[i] = (Ipp32f)(low + ((double)high - low) * (s / 4294967296.0));
    }
    *pSeed = s;
    return ippStsNoErr;
}

/* pDst[n] = magn * cos(2*pi*rFreq*n + phase); *pPhase returns the phase for the next call. */
IPPAPI(IppStatus) ippsTone_Direct_32f(Ipp32f* pDst, int len, Ipp32f magn, Ipp32f rFreq, Ipp32f* pPhase, IppHintAlgorithm hint)
{
    const double twoPi = 2.0 * M_PI;
    (void)hint;
    IPP_CHECK_PTR(pDst); IPP_CHECK_PTR(pPhase); IPP_CHECK_LEN(len);
    if (magn <= 0.0f) return ippStsToneMagnErr;
    if (rFreq < 0.0f || rFreq >= 0.5f) return ippStsToneFreqErr;
    if (*pPhase < 0.0f || *pPhase >= twoPi) return ippStsTonePhaseErr;
    double phase = *pPhase, w = twoPi * rFreq;
    for (int i = 0; i < len; i++) pDst[i] = (Ipp32f)(magn * cos(w * i + phase));
    phase = fmod(phase + w * len, twoPi);
    *pPhase = (Ipp32f)phase;
    if (*pPhase >= twoPi) *pPhase = 0.0f;
    return ippStsNoErr;
}

/* ---- Up and down sampling ---- */

/* factor - 1 zeros go between the samples; each sample lands at offset *pPhase of its group. */
IPPAPI(IppStatus) ippsSampleUp_32f(const Ipp32f* pSrc, int srcLen, Ipp32f* pDst, int* pDstLen, int factor, int* pPhase)
{
    IPP_CHECK_PTR(pSrc); IPP_CHECK_PTR(pDst); IPP_CHECK_PTR(pDstLen); IPP_CHECK_PTR(pPhase);
    IPP_CHECK_LEN(srcLen);
    if (factor <= 0) return ippStsSampleFactorErr;
    if (*pPhase < 0 || *pPhase >= factor) return ippStsSamplePhaseErr;
    int phase = *pPhase;
    memset(pDst, 0, sizeof(Ipp32f) * (size_t)srcLen * (size_t)factor);
    for (int i = 0; i < srcLen; i++) pDst[i * factor + phase] = pSrc[i];
    *pDstLen = srcLen * factor;
    return ippStsNoErr;
}

/* Keeps every factor-th sample, starting at *pPhase; *pPhase returns where the next block starts. */
IPPAPI(IppStatus) ippsSampleDown_32f(const Ipp32f* pSrc, int srcLen, Ipp32f* pDst, int* pDstLen, int factor, int* pPhase)
{
    IPP_CHECK_PTR(pSrc); IPP_CHECK_PTR(pDst); IPP_CHECK_PTR(pDstLen); IPP_CHECK_PTR(pPhase);
    IPP_CHECK_LEN(srcLen);
    if (factor <= 0) return ippStsSampleFactorErr;
    if (*pPhase < 0 || *pPhase >= factor) return ippStsSamplePhaseErr;
    int i = *pPhase, n = 0;
    for (; i < srcLen; i += factor) pDst[n++] = pSrc[i];
    *pDstLen = n;
    *pPhase = i - srcLen;
    return ippStsNoErr;
}

/* ---- IIR filtering, arbitrary order ---- */

/* The state of ippsIIRInitAlloc64f_32f: taps normalised by a0 and the delay line of the
 * transposed direct form II, all in double. */
typedef struct {
    unsigned int magic;
    int order;
    double* b;  /* order + 1 */
    double* a;  /* order + 1, a[0] = 1 */
    double* d;  /* order */
} IppsIIRState64f_32f;

#define IIR_MAGIC 0x49495233u

/* pTaps holds b0..bN then a0..aN (N = order); pDlyLine (order values) may be null for zeros. */
IPPAPI(IppStatus) ippsIIRInitAlloc64f_32f(IppsIIRState64f_32f** ppState, const Ipp64f* pTaps, int order, const Ipp64f* pDlyLine)
{
    IPP_CHECK_PTR(ppState); IPP_CHECK_PTR(pTaps);
    if (order <= 0) return ippStsIIROrderErr;
    double a0 = pTaps[order + 1];
    if (a0 == 0.0) return ippStsDivByZeroErr;
    IppsIIRState64f_32f* s = calloc(1, sizeof *s);
    double* mem = calloc((size_t)(3 * order + 2), sizeof(double));
    if (!s || !mem) { free(s); free(mem); return ippStsMemAllocErr; }
    s->magic = IIR_MAGIC;
    s->order = order;
    s->b = mem;
    s->a = mem + order + 1;
    s->d = mem + 2 * (order + 1);
    for (int i = 0; i <= order; i++) {
        s->b[i] = pTaps[i] / a0;
        s->a[i] = pTaps[order + 1 + i] / a0;
    }
    if (pDlyLine) for (int i = 0; i < order; i++) s->d[i] = pDlyLine[i];
    *ppState = s;
    return ippStsNoErr;
}

IPPAPI(IppStatus) ippsIIR64f_32f_I(Ipp32f* pSrcDst, int len, IppsIIRState64f_32f* pState)
{
    IPP_CHECK_PTR(pSrcDst); IPP_CHECK_PTR(pState); IPP_CHECK_LEN(len);
    if (pState->magic != IIR_MAGIC) return ippStsContextMatchErr;
    const int n = pState->order;
    const double *b = pState->b, *a = pState->a;
    double* d = pState->d;
    for (int k = 0; k < len; k++) {
        double x = pSrcDst[k];
        double y = b[0] * x + d[0];
        for (int i = 0; i < n - 1; i++) d[i] = b[i + 1] * x - a[i + 1] * y + d[i + 1];
        d[n - 1] = b[n] * x - a[n] * y;
        pSrcDst[k] = (Ipp32f)y;
    }
    return ippStsNoErr;
}

IPPAPI(IppStatus) ippsIIRFree64f_32f(IppsIIRState64f_32f* pState)
{
    IPP_CHECK_PTR(pState);
    if (pState->magic != IIR_MAGIC) return ippStsContextMatchErr;
    pState->magic = 0;
    free(pState->b);
    free(pState);
    return ippStsNoErr;
}
