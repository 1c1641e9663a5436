/*
 * Stand-in for the Intel IPP 7.1 native libraries (ipps-7.1.dll, ippvm-7.1.dll, ippcore-7.1.dll)
 * that AudioProcessing calls through IppLibrary and IppvmNative. It exports only the entry
 * points those declarations name, with IPP's signatures and status codes, and computes them for
 * real; the real DFT of any length hands on to FFTW (libfftw3f). Mono finds it through the dllmap
 * in AudioProcessing.dll.config.
 */
#include <math.h>
#include <pthread.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <fftw3.h>

typedef float Ipp32f;
typedef double Ipp64f;
typedef int32_t Ipp32s;
typedef uint8_t Ipp8u;
typedef int IppStatus;
typedef struct { Ipp32f re, im; } Ipp32fc;

enum {
    ippStsNoErr = 0,
    ippStsDivByZero = 6,          /* warning: a zero divisor, the result holds inf/NaN */
    ippStsBadArgErr = -5,
    ippStsSizeErr = -6,
    ippStsNullPtrErr = -8,
    ippStsMemAllocErr = -9,
    ippStsDivByZeroErr = -10,
    ippStsFftFlagErr = -16
};

/* IppCmpOp, IppRoundMode */
enum { ippCmpLess = 0, ippCmpGreater = 4 };
enum { ippRndZero = 0, ippRndNear = 1, ippRndFinancial = 2 };

/* Scaling flags of the DFT */
enum { IPP_FFT_DIV_FWD_BY_N = 1, IPP_FFT_DIV_INV_BY_N = 2, IPP_FFT_DIV_BY_SQRTN = 4, IPP_FFT_NODIV_BY_ANY = 8 };

#define API __attribute__((visibility("default")))
#define CHECK1(p, len) do { if (!(p)) return ippStsNullPtrErr; if ((len) <= 0) return ippStsSizeErr; } while (0)
#define CHECK2(p, q, len) do { if (!(p) || !(q)) return ippStsNullPtrErr; if ((len) <= 0) return ippStsSizeErr; } while (0)
#define CHECK3(p, q, r, len) do { if (!(p) || !(q) || !(r)) return ippStsNullPtrErr; if ((len) <= 0) return ippStsSizeErr; } while (0)

/* ---- arithmetic ---- */
API IppStatus ippsAdd_32f(const Ipp32f* a, const Ipp32f* b, Ipp32f* d, int len) { CHECK3(a, b, d, len); for (int i = 0; i < len; i++) d[i] = a[i] + b[i]; return 0; }
API IppStatus ippsAdd_32f_I(const Ipp32f* s, Ipp32f* sd, int len) { CHECK2(s, sd, len); for (int i = 0; i < len; i++) sd[i] += s[i]; return 0; }
API IppStatus ippsAdd_32fc(const Ipp32fc* a, const Ipp32fc* b, Ipp32fc* d, int len) { CHECK3(a, b, d, len); for (int i = 0; i < len; i++) { d[i].re = a[i].re + b[i].re; d[i].im = a[i].im + b[i].im; } return 0; }
API IppStatus ippsAdd_32fc_I(const Ipp32fc* s, Ipp32fc* sd, int len) { CHECK2(s, sd, len); for (int i = 0; i < len; i++) { sd[i].re += s[i].re; sd[i].im += s[i].im; } return 0; }
API IppStatus ippsAddC_32f_I(Ipp32f v, Ipp32f* sd, int len) { CHECK1(sd, len); for (int i = 0; i < len; i++) sd[i] += v; return 0; }
API IppStatus ippsAddProductC_32f(const Ipp32f* s, Ipp32f v, Ipp32f* sd, int len) { CHECK2(s, sd, len); for (int i = 0; i < len; i++) sd[i] += s[i] * v; return 0; }
API IppStatus ippsSub_32f(const Ipp32f* a, const Ipp32f* b, Ipp32f* d, int len) { CHECK3(a, b, d, len); for (int i = 0; i < len; i++) d[i] = b[i] - a[i]; return 0; }
API IppStatus ippsSub_32f_I(const Ipp32f* s, Ipp32f* sd, int len) { CHECK2(s, sd, len); for (int i = 0; i < len; i++) sd[i] -= s[i]; return 0; }
API IppStatus ippsSubC_32f(const Ipp32f* s, Ipp32f v, Ipp32f* d, int len) { CHECK2(s, d, len); for (int i = 0; i < len; i++) d[i] = s[i] - v; return 0; }
API IppStatus ippsSubCRev_32f_I(Ipp32f v, Ipp32f* sd, int len) { CHECK1(sd, len); for (int i = 0; i < len; i++) sd[i] = v - sd[i]; return 0; }
API IppStatus ippsSubC_64f_I(Ipp64f v, Ipp64f* sd, int len) { CHECK1(sd, len); for (int i = 0; i < len; i++) sd[i] -= v; return 0; }
API IppStatus ippsMul_32f_I(const Ipp32f* s, Ipp32f* sd, int len) { CHECK2(s, sd, len); for (int i = 0; i < len; i++) sd[i] *= s[i]; return 0; }

static Ipp32fc cmul(Ipp32fc a, Ipp32fc b) { Ipp32fc r = { a.re * b.re - a.im * b.im, a.re * b.im + a.im * b.re }; return r; }
API IppStatus ippsMul_32fc(const Ipp32fc* a, const Ipp32fc* b, Ipp32fc* d, int len) { CHECK3(a, b, d, len); for (int i = 0; i < len; i++) d[i] = cmul(a[i], b[i]); return 0; }
API IppStatus ippsMul_32fc_I(const Ipp32fc* s, Ipp32fc* sd, int len) { CHECK2(s, sd, len); for (int i = 0; i < len; i++) sd[i] = cmul(sd[i], s[i]); return 0; }
API IppStatus ippsMulC_32f(const Ipp32f* s, Ipp32f v, Ipp32f* d, int len) { CHECK2(s, d, len); for (int i = 0; i < len; i++) d[i] = s[i] * v; return 0; }
API IppStatus ippsMulC_32f_I(Ipp32f v, Ipp32f* sd, int len) { CHECK1(sd, len); for (int i = 0; i < len; i++) sd[i] *= v; return 0; }
API IppStatus ippsMulC_32fc(const Ipp32fc* s, Ipp32fc v, Ipp32fc* d, int len) { CHECK2(s, d, len); for (int i = 0; i < len; i++) d[i] = cmul(s[i], v); return 0; }
API IppStatus ippsMulC_64f(const Ipp64f* s, Ipp64f v, Ipp64f* d, int len) { CHECK2(s, d, len); for (int i = 0; i < len; i++) d[i] = s[i] * v; return 0; }
API IppStatus ippsMulC_64f_I(Ipp64f v, Ipp64f* sd, int len) { CHECK1(sd, len); for (int i = 0; i < len; i++) sd[i] *= v; return 0; }

API IppStatus ippsDiv_32f_I(const Ipp32f* s, Ipp32f* sd, int len)
{
    CHECK2(s, sd, len);
    IppStatus st = 0;
    for (int i = 0; i < len; i++) { if (s[i] == 0.0f) st = ippStsDivByZero; sd[i] /= s[i]; }
    return st;
}
API IppStatus ippsDiv_32fc_I(const Ipp32fc* s, Ipp32fc* sd, int len)
{
    CHECK2(s, sd, len);
    IppStatus st = 0;
    for (int i = 0; i < len; i++) {
        double a = sd[i].re, b = sd[i].im, c = s[i].re, d = s[i].im, n = c * c + d * d;
        if (n == 0.0) st = ippStsDivByZero;
        sd[i].re = (Ipp32f)((a * c + b * d) / n);
        sd[i].im = (Ipp32f)((b * c - a * d) / n);
    }
    return st;
}
API IppStatus ippsDivC_32f(const Ipp32f* s, Ipp32f v, Ipp32f* d, int len) { CHECK2(s, d, len); if (v == 0.0f) return ippStsDivByZeroErr; for (int i = 0; i < len; i++) d[i] = s[i] / v; return 0; }
API IppStatus ippsDivC_32f_I(Ipp32f v, Ipp32f* sd, int len) { CHECK1(sd, len); if (v == 0.0f) return ippStsDivByZeroErr; for (int i = 0; i < len; i++) sd[i] /= v; return 0; }
API IppStatus ippsDivC_64f_I(Ipp64f v, Ipp64f* sd, int len) { CHECK1(sd, len); if (v == 0.0) return ippStsDivByZeroErr; for (int i = 0; i < len; i++) sd[i] /= v; return 0; }
API IppStatus ippsDivCRev_32f_I(Ipp32f v, Ipp32f* sd, int len)
{
    CHECK1(sd, len);
    IppStatus st = 0;
    for (int i = 0; i < len; i++) { if (sd[i] == 0.0f) st = ippStsDivByZero; sd[i] = v / sd[i]; }
    return st;
}

/* ---- powers, roots, logarithms ---- */
API IppStatus ippsSqr_32f(const Ipp32f* s, Ipp32f* d, int len) { CHECK2(s, d, len); for (int i = 0; i < len; i++) d[i] = s[i] * s[i]; return 0; }
API IppStatus ippsSqr_32f_I(Ipp32f* sd, int len) { CHECK1(sd, len); for (int i = 0; i < len; i++) sd[i] *= sd[i]; return 0; }
API IppStatus ippsSqrt_32f(const Ipp32f* s, Ipp32f* d, int len) { CHECK2(s, d, len); for (int i = 0; i < len; i++) d[i] = sqrtf(s[i]); return 0; }
API IppStatus ippsSqrt_32f_I(Ipp32f* sd, int len) { CHECK1(sd, len); for (int i = 0; i < len; i++) sd[i] = sqrtf(sd[i]); return 0; }
API IppStatus ippsLn_32f_I(Ipp32f* sd, int len) { CHECK1(sd, len); for (int i = 0; i < len; i++) sd[i] = logf(sd[i]); return 0; }
API IppStatus ippsExp_32f_I(Ipp32f* sd, int len) { CHECK1(sd, len); for (int i = 0; i < len; i++) sd[i] = expf(sd[i]); return 0; }
API IppStatus ippsExp_64f_I(Ipp64f* sd, int len) { CHECK1(sd, len); for (int i = 0; i < len; i++) sd[i] = exp(sd[i]); return 0; }

/* ---- initialisation, copies, ramps ---- */
API IppStatus ippsSet_32f(Ipp32f v, Ipp32f* d, int len) { CHECK1(d, len); for (int i = 0; i < len; i++) d[i] = v; return 0; }
API IppStatus ippsSet_32fc(Ipp32fc v, Ipp32fc* d, int len) { CHECK1(d, len); for (int i = 0; i < len; i++) d[i] = v; return 0; }
API IppStatus ippsSet_32s(Ipp32s v, Ipp32s* d, int len) { CHECK1(d, len); for (int i = 0; i < len; i++) d[i] = v; return 0; }
API IppStatus ippsZero_32f(Ipp32f* d, int len) { CHECK1(d, len); memset(d, 0, sizeof(Ipp32f) * (size_t)len); return 0; }
API IppStatus ippsZero_32fc(Ipp32fc* d, int len) { CHECK1(d, len); memset(d, 0, sizeof(Ipp32fc) * (size_t)len); return 0; }
API IppStatus ippsCopy_32f(const Ipp32f* s, Ipp32f* d, int len) { CHECK2(s, d, len); memmove(d, s, sizeof(Ipp32f) * (size_t)len); return 0; }
API IppStatus ippsFlip_32f(const Ipp32f* s, Ipp32f* d, int len) { CHECK2(s, d, len); for (int i = 0; i < len; i++) d[i] = s[len - 1 - i]; return 0; }
API IppStatus ippsFlip_32f_I(Ipp32f* sd, int len)
{
    CHECK1(sd, len);
    for (int i = 0, j = len - 1; i < j; i++, j--) { Ipp32f t = sd[i]; sd[i] = sd[j]; sd[j] = t; }
    return 0;
}
API IppStatus ippsVectorSlope_32f(Ipp32f* d, int len, Ipp32f offset, Ipp32f slope) { CHECK1(d, len); for (int i = 0; i < len; i++) d[i] = (Ipp32f)((double)offset + (double)slope * i); return 0; }
API IppStatus ippsVectorSlope_64f(Ipp64f* d, int len, Ipp64f offset, Ipp64f slope) { CHECK1(d, len); for (int i = 0; i < len; i++) d[i] = offset + slope * i; return 0; }

/* ---- conversions ---- */
API IppStatus ippsRealToCplx_32f(const Ipp32f* re, const Ipp32f* im, Ipp32fc* d, int len)
{
    if (!d || (!re && !im)) return ippStsNullPtrErr;
    if (len <= 0) return ippStsSizeErr;
    for (int i = 0; i < len; i++) { d[i].re = re ? re[i] : 0.0f; d[i].im = im ? im[i] : 0.0f; }
    return 0;
}
API IppStatus ippsPolarToCart_32fc(const Ipp32f* magn, const Ipp32f* phase, Ipp32fc* d, int len)
{
    CHECK3(magn, phase, d, len);
    for (int i = 0; i < len; i++) { Ipp32f m = magn[i], p = phase[i]; d[i].re = m * cosf(p); d[i].im = m * sinf(p); }
    return 0;
}
API IppStatus ippsMagnitude_32f(const Ipp32f* re, const Ipp32f* im, Ipp32f* d, int len) { CHECK3(re, im, d, len); for (int i = 0; i < len; i++) d[i] = (Ipp32f)hypot(re[i], im[i]); return 0; }
API IppStatus ippsMagnitude_32fc(const Ipp32fc* s, Ipp32f* d, int len) { CHECK2(s, d, len); for (int i = 0; i < len; i++) d[i] = (Ipp32f)hypot(s[i].re, s[i].im); return 0; }
API IppStatus ippsConvert_32f32s_Sfs(const Ipp32f* s, Ipp32s* d, int len, int rndMode, int scaleFactor)
{
    CHECK2(s, d, len);
    double scale = ldexp(1.0, -scaleFactor);
    for (int i = 0; i < len; i++) {
        double x = s[i] * scale, r;
        if (rndMode == ippRndZero) r = trunc(x);
        else if (rndMode == ippRndNear) r = nearbyint(x);
        else r = round(x);
        if (r > 2147483647.0) r = 2147483647.0;
        if (r < -2147483648.0) r = -2147483648.0;
        d[i] = (Ipp32s)r;
    }
    return 0;
}
API IppStatus ippsConvert_64f32f(const Ipp64f* s, Ipp32f* d, int len) { CHECK2(s, d, len); for (int i = 0; i < len; i++) d[i] = (Ipp32f)s[i]; return 0; }

/* ---- thresholds and statistics ---- */
API IppStatus ippsThreshold_32f_I(Ipp32f* sd, int len, Ipp32f level, int relOp)
{
    CHECK1(sd, len);
    if (relOp == ippCmpLess) { for (int i = 0; i < len; i++) if (sd[i] < level) sd[i] = level; }
    else if (relOp == ippCmpGreater) { for (int i = 0; i < len; i++) if (sd[i] > level) sd[i] = level; }
    else return ippStsBadArgErr;
    return 0;
}
API IppStatus ippsMaxEvery_32f_I(const Ipp32f* s, Ipp32f* sd, int len) { CHECK2(s, sd, len); for (int i = 0; i < len; i++) if (s[i] > sd[i]) sd[i] = s[i]; return 0; }
API IppStatus ippsMinEvery_32f_I(const Ipp32f* s, Ipp32f* sd, int len) { CHECK2(s, sd, len); for (int i = 0; i < len; i++) if (s[i] < sd[i]) sd[i] = s[i]; return 0; }
API IppStatus ippsMinMaxIndx_32f(const Ipp32f* s, int len, Ipp32f* pMin, int* pMinIndx, Ipp32f* pMax, int* pMaxIndx)
{
    if (!s || !pMin || !pMinIndx || !pMax || !pMaxIndx) return ippStsNullPtrErr;
    if (len <= 0) return ippStsSizeErr;
    int mi = 0, ma = 0;
    for (int i = 1; i < len; i++) { if (s[i] < s[mi]) mi = i; if (s[i] > s[ma]) ma = i; }
    *pMin = s[mi]; *pMinIndx = mi; *pMax = s[ma]; *pMaxIndx = ma;
    return 0;
}
API IppStatus ippsMinMax_32f(const Ipp32f* s, int len, Ipp32f* pMin, Ipp32f* pMax)
{
    int mi, ma;
    if (!pMin || !pMax) return ippStsNullPtrErr;
    return ippsMinMaxIndx_32f(s, len, pMin, &mi, pMax, &ma);
}
API IppStatus ippsMax_32f(const Ipp32f* s, int len, Ipp32f* pMax) { Ipp32f mn; int mi, ma; if (!pMax) return ippStsNullPtrErr; return ippsMinMaxIndx_32f(s, len, &mn, &mi, pMax, &ma); }
API IppStatus ippsMin_32f(const Ipp32f* s, int len, Ipp32f* pMin) { Ipp32f mx; int mi, ma; if (!pMin) return ippStsNullPtrErr; return ippsMinMaxIndx_32f(s, len, pMin, &mi, &mx, &ma); }
API IppStatus ippsSum_32f(const Ipp32f* s, int len, Ipp32f* pSum, int hint)
{
    CHECK2(s, pSum, len);
    double sum = 0.0;
    for (int i = 0; i < len; i++) sum += s[i];
    *pSum = (Ipp32f)sum;
    return 0;
}
API IppStatus ippsMean_32f(const Ipp32f* s, int len, Ipp32f* pMean, int hint)
{
    CHECK2(s, pMean, len);
    double sum = 0.0;
    for (int i = 0; i < len; i++) sum += s[i];
    *pMean = (Ipp32f)(sum / len);
    return 0;
}
API IppStatus ippsDotProd_32f(const Ipp32f* a, const Ipp32f* b, int len, Ipp32f* pDp)
{
    CHECK3(a, b, pDp, len);
    double sum = 0.0;
    for (int i = 0; i < len; i++) sum += (double)a[i] * b[i];
    *pDp = (Ipp32f)sum;
    return 0;
}
API IppStatus ippsNorm_L2_32f(const Ipp32f* s, int len, Ipp32f* pNorm)
{
    CHECK2(s, pNorm, len);
    double sum = 0.0;
    for (int i = 0; i < len; i++) sum += (double)s[i] * s[i];
    *pNorm = (Ipp32f)sqrt(sum);
    return 0;
}

/* ---- signal generation ---- */
/* Uniform noise in [low, high) from a seeded linear congruential generator; the seed is carried
 * on through pSeed, so the same seed gives the same noise. */
API IppStatus ippsRandUniform_Direct_32f(Ipp32f* d, int len, Ipp32f low, Ipp32f high, unsigned int* pSeed)
{
    CHECK2(d, pSeed, len);
    uint32_t x = *pSeed;
    for (int i = 0; i < len; i++) {
        x = x * 1664525u + 1013904223u;
        d[i] = (Ipp32f)(low + (high - low) * ((x >> 8) / 16777216.0));
    }
    *pSeed = x;
    return 0;
}
/* magn * cos(2 pi rFreq n + phase); the phase goes on to the next sample after the last. */
API IppStatus ippsTone_Direct_32f(Ipp32f* d, int len, Ipp32f magn, Ipp32f rFreq, Ipp32f* pPhase, int hint)
{
    CHECK2(d, pPhase, len);
    if (rFreq < 0.0f || rFreq >= 0.5f) return ippStsBadArgErr;
    double phase = *pPhase, step = 2.0 * M_PI * rFreq;
    for (int i = 0; i < len; i++) d[i] = (Ipp32f)(magn * cos(phase + step * i));
    *pPhase = (Ipp32f)fmod(phase + step * len, 2.0 * M_PI);
    return 0;
}

/* ---- sampling, convolution ---- */
API IppStatus ippsSampleUp_32f(const Ipp32f* s, int srcLen, Ipp32f* d, int* pDstLen, int factor, int* pPhase)
{
    if (!s || !d || !pDstLen || !pPhase) return ippStsNullPtrErr;
    if (srcLen <= 0 || factor <= 0 || *pPhase < 0 || *pPhase >= factor) return ippStsSizeErr;
    int n = srcLen * factor;
    memset(d, 0, sizeof(Ipp32f) * (size_t)n);
    for (int i = 0; i < srcLen; i++) d[i * factor + *pPhase] = s[i];
    *pDstLen = n;
    return 0;
}
API IppStatus ippsSampleDown_32f(const Ipp32f* s, int srcLen, Ipp32f* d, int* pDstLen, int factor, int* pPhase)
{
    if (!s || !d || !pDstLen || !pPhase) return ippStsNullPtrErr;
    if (srcLen <= 0 || factor <= 0 || *pPhase < 0 || *pPhase >= factor) return ippStsSizeErr;
    int k = 0, i = *pPhase;
    for (; i < srcLen; i += factor) d[k++] = s[i];
    *pDstLen = k;
    *pPhase = i - srcLen;
    return 0;
}
API IppStatus ippsConv_32f(const Ipp32f* a, int aLen, const Ipp32f* b, int bLen, Ipp32f* d)
{
    if (!a || !b || !d) return ippStsNullPtrErr;
    if (aLen <= 0 || bLen <= 0) return ippStsSizeErr;
    for (int n = 0; n < aLen + bLen - 1; n++) {
        double sum = 0.0;
        int lo = n - bLen + 1 > 0 ? n - bLen + 1 : 0, hi = n < aLen - 1 ? n : aLen - 1;
        for (int k = lo; k <= hi; k++) sum += (double)a[k] * b[n - k];
        d[n] = (Ipp32f)sum;
    }
    return 0;
}

/* ---- IIR of any order, double taps, float data: direct form II transposed ---- */
typedef struct { int order; double* b; double* a; double* z; } IppsIIRState64f_32f;

API IppStatus ippsIIRInitAlloc64f_32f(IppsIIRState64f_32f** ppState, const Ipp64f* pTaps, int order, const Ipp64f* pDlyLine)
{
    if (!ppState || !pTaps) return ippStsNullPtrErr;
    if (order < 1) return ippStsSizeErr;
    if (pTaps[order + 1] == 0.0) return ippStsDivByZeroErr;
    IppsIIRState64f_32f* st = calloc(1, sizeof *st);
    double* mem = calloc((size_t)(3 * (order + 1)), sizeof(double));
    if (!st || !mem) { free(st); free(mem); return ippStsMemAllocErr; }
    st->order = order; st->b = mem; st->a = mem + order + 1; st->z = mem + 2 * (order + 1);
    for (int i = 0; i <= order; i++) { st->b[i] = pTaps[i] / pTaps[order + 1]; st->a[i] = pTaps[order + 1 + i] / pTaps[order + 1]; }
    if (pDlyLine) for (int i = 0; i < order; i++) st->z[i] = pDlyLine[i];
    *ppState = st;
    return 0;
}
API IppStatus ippsIIR64f_32f_I(Ipp32f* sd, int len, IppsIIRState64f_32f* st)
{
    CHECK2(sd, st, len);
    int n = st->order;
    for (int i = 0; i < len; i++) {
        double x = sd[i], y = st->b[0] * x + st->z[0];
        for (int k = 1; k < n; k++) st->z[k - 1] = st->b[k] * x - st->a[k] * y + st->z[k];
        st->z[n - 1] = st->b[n] * x - st->a[n] * y;
        sd[i] = (Ipp32f)y;
    }
    return 0;
}
API IppStatus ippsIIRFree64f_32f(IppsIIRState64f_32f* st)
{
    if (!st) return ippStsNullPtrErr;
    free(st->b);
    free(st);
    return 0;
}

/* ---- real DFT of any length, CCS packing (n/2 + 1 complex values), through FFTW ---- */
typedef struct { int n; int flag; float* time; fftwf_complex* freq; fftwf_plan fwd; fftwf_plan inv; } IppsDFTSpec_R_32f;

/* FFTW's planner is not thread-safe. */
static pthread_mutex_t planner = PTHREAD_MUTEX_INITIALIZER;

API IppStatus ippsDFTInitAlloc_R_32f(IppsDFTSpec_R_32f** ppSpec, int length, int flag, int hint)
{
    if (!ppSpec) return ippStsNullPtrErr;
    if (length <= 0) return ippStsSizeErr;
    if (flag != IPP_FFT_DIV_FWD_BY_N && flag != IPP_FFT_DIV_INV_BY_N && flag != IPP_FFT_DIV_BY_SQRTN && flag != IPP_FFT_NODIV_BY_ANY) return ippStsFftFlagErr;
    IppsDFTSpec_R_32f* sp = calloc(1, sizeof *sp);
    if (!sp) return ippStsMemAllocErr;
    sp->n = length; sp->flag = flag;
    sp->time = fftwf_alloc_real((size_t)length);
    sp->freq = fftwf_alloc_complex((size_t)(length / 2 + 1));
    pthread_mutex_lock(&planner);
    sp->fwd = fftwf_plan_dft_r2c_1d(length, sp->time, sp->freq, FFTW_ESTIMATE);
    sp->inv = fftwf_plan_dft_c2r_1d(length, sp->freq, sp->time, FFTW_ESTIMATE);
    pthread_mutex_unlock(&planner);
    *ppSpec = sp;
    return 0;
}
static double dft_scale(const IppsDFTSpec_R_32f* sp, int forward)
{
    switch (sp->flag) {
    case IPP_FFT_DIV_FWD_BY_N: return forward ? 1.0 / sp->n : 1.0;
    case IPP_FFT_DIV_INV_BY_N: return forward ? 1.0 : 1.0 / sp->n;
    case IPP_FFT_DIV_BY_SQRTN: return 1.0 / sqrt((double)sp->n);
    default: return 1.0;
    }
}
API IppStatus ippsDFTFwd_RToCCS_32f(const Ipp32f* s, Ipp32f* d, const IppsDFTSpec_R_32f* sp, Ipp8u* pBuffer)
{
    if (!s || !d || !sp) return ippStsNullPtrErr;
    int bins = sp->n / 2 + 1;
    float* time = fftwf_alloc_real((size_t)sp->n);
    fftwf_complex* freq = fftwf_alloc_complex((size_t)bins);
    memcpy(time, s, sizeof(float) * (size_t)sp->n);
    fftwf_execute_dft_r2c(sp->fwd, time, freq);
    double scale = dft_scale(sp, 1);
    for (int k = 0; k < bins; k++) { d[2 * k] = (Ipp32f)(freq[k][0] * scale); d[2 * k + 1] = (Ipp32f)(freq[k][1] * scale); }
    fftwf_free(time);
    fftwf_free(freq);
    return 0;
}
API IppStatus ippsDFTInv_CCSToR_32f(const Ipp32f* s, Ipp32f* d, const IppsDFTSpec_R_32f* sp, Ipp8u* pBuffer)
{
    if (!s || !d || !sp) return ippStsNullPtrErr;
    int bins = sp->n / 2 + 1;
    float* time = fftwf_alloc_real((size_t)sp->n);
    fftwf_complex* freq = fftwf_alloc_complex((size_t)bins);
    for (int k = 0; k < bins; k++) { freq[k][0] = s[2 * k]; freq[k][1] = s[2 * k + 1]; }
    fftwf_execute_dft_c2r(sp->inv, freq, time);
    double scale = dft_scale(sp, 0);
    for (int i = 0; i < sp->n; i++) d[i] = (Ipp32f)(time[i] * scale);
    fftwf_free(time);
    fftwf_free(freq);
    return 0;
}
API IppStatus ippsDFTFree_R_32f(IppsDFTSpec_R_32f* sp)
{
    if (!sp) return ippStsNullPtrErr;
    pthread_mutex_lock(&planner);
    fftwf_destroy_plan(sp->fwd);
    fftwf_destroy_plan(sp->inv);
    pthread_mutex_unlock(&planner);
    fftwf_free(sp->time);
    fftwf_free(sp->freq);
    free(sp);
    return 0;
}

/* ---- ippvm: vector math ---- */
API IppStatus ippsSin_32f_A24(const Ipp32f* s, Ipp32f* d, int len) { CHECK2(s, d, len); for (int i = 0; i < len; i++) d[i] = (Ipp32f)sin(s[i]); return 0; }
API IppStatus ippsSin_32f_A11(const Ipp32f* s, Ipp32f* d, int len) { return ippsSin_32f_A24(s, d, len); }
API IppStatus ippsCos_32f_A24(const Ipp32f* s, Ipp32f* d, int len) { CHECK2(s, d, len); for (int i = 0; i < len; i++) d[i] = (Ipp32f)cos(s[i]); return 0; }
API IppStatus ippsDiv_32f_A11(const Ipp32f* a, const Ipp32f* b, Ipp32f* d, int len) { CHECK3(a, b, d, len); for (int i = 0; i < len; i++) d[i] = a[i] / b[i]; return 0; }
API IppStatus ippsSqrt_32f_A11(const Ipp32f* s, Ipp32f* d, int len) { return ippsSqrt_32f(s, d, len); }
API IppStatus ippsPow_32f_A24(const Ipp32f* a, const Ipp32f* b, Ipp32f* d, int len) { CHECK3(a, b, d, len); for (int i = 0; i < len; i++) d[i] = (Ipp32f)pow(a[i], b[i]); return 0; }
API IppStatus ippsExp_32fc_A24(const Ipp32fc* s, Ipp32fc* d, int len)
{
    CHECK2(s, d, len);
    for (int i = 0; i < len; i++) { double m = exp(s[i].re), p = s[i].im; d[i].re = (Ipp32f)(m * cos(p)); d[i].im = (Ipp32f)(m * sin(p)); }
    return 0;
}
API IppStatus ippsFloor_32f(const Ipp32f* s, Ipp32f* d, int len) { CHECK2(s, d, len); for (int i = 0; i < len; i++) d[i] = floorf(s[i]); return 0; }
API IppStatus ippsCeil_32f(const Ipp32f* s, Ipp32f* d, int len) { CHECK2(s, d, len); for (int i = 0; i < len; i++) d[i] = ceilf(s[i]); return 0; }
/* Integer parts to pDst1, fractions to pDst2; the fraction is written last, so one buffer may
 * take both and keeps the fraction. */
API IppStatus ippsModf_64f(const Ipp64f* s, Ipp64f* d1, Ipp64f* d2, int len)
{
    CHECK3(s, d1, d2, len);
    for (int i = 0; i < len; i++) { double ip, fp = modf(s[i], &ip); d1[i] = ip; d2[i] = fp; }
    return 0;
}
API IppStatus ippsSin_64f_A53(const Ipp64f* s, Ipp64f* d, int len) { CHECK2(s, d, len); for (int i = 0; i < len; i++) d[i] = sin(s[i]); return 0; }
