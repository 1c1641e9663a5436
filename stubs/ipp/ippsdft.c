/* Stand-in for Intel IPP 7.1's real DFT of any length (ippsDFT*_R_32f, CCS packing, IPP's
 * scaling flags) and linear convolution (ippsConv_32f), parts of ipps-7.1.dll (not to be had here).
 * The transforms hand on to FFTW (Debian's libfftw3). */
#include <math.h>
#include <stdlib.h>
#include <string.h>
#include <pthread.h>
#include <fftw3.h>
#include "ippstub.h"

/* FFTW's planner is not thread-safe; plan creation and destruction take this lock. Executing a
 * plan on new arrays is thread-safe. */
static pthread_mutex_t planner_lock = PTHREAD_MUTEX_INITIALIZER;

/* ---- Real DFT, CCS packing ---- */

/* The spec of ippsDFTInitAlloc_R_32f: the length, the scaling flag and the two FFTW plans. The
 * plans are made on scratch arrays and run on fresh aligned arrays at each call, so one spec can
 * serve several threads at once, as IPP's can. */
typedef struct {
    unsigned int magic;
    int length;
    int flag;
    fftwf_plan forward;
    fftwf_plan inverse;
} IppsDFTSpec_R_32f;

#define DFT_MAGIC 0x44465452u

IPPAPI(IppStatus) ippsDFTInitAlloc_R_32f(IppsDFTSpec_R_32f** ppDFTSpec, int length, int flag, IppHintAlgorithm hint)
{
    (void)hint;
    IPP_CHECK_PTR(ppDFTSpec);
    IPP_CHECK_LEN(length);
    if (flag != IPP_FFT_DIV_FWD_BY_N && flag != IPP_FFT_DIV_INV_BY_N
        && flag != IPP_FFT_DIV_BY_SQRTN && flag != IPP_FFT_NODIV_BY_ANY)
        return ippStsFftFlagErr;
    IppsDFTSpec_R_32f* spec = calloc(1, sizeof *spec);
    float* real = fftwf_malloc(sizeof(float) * (size_t)length);
    fftwf_complex* cplx = fftwf_malloc(sizeof(fftwf_complex) * (size_t)(length / 2 + 1));
    if (!spec || !real || !cplx) {
        free(spec); fftwf_free(real); fftwf_free(cplx);
        return ippStsMemAllocErr;
    }
    pthread_mutex_lock(&planner_lock);
    spec->forward = fftwf_plan_dft_r2c_1d(length, real, cplx, FFTW_ESTIMATE);
    spec->inverse = fftwf_plan_dft_c2r_1d(length, cplx, real, FFTW_ESTIMATE);
    pthread_mutex_unlock(&planner_lock);
    fftwf_free(real);
    fftwf_free(cplx);
    if (!spec->forward || !spec->inverse) {
        pthread_mutex_lock(&planner_lock);
        if (spec->forward) fftwf_destroy_plan(spec->forward);
        if (spec->inverse) fftwf_destroy_plan(spec->inverse);
        pthread_mutex_unlock(&planner_lock);
        free(spec);
        return ippStsMemAllocErr;
    }
    spec->magic = DFT_MAGIC;
    spec->length = length;
    spec->flag = flag;
    *ppDFTSpec = spec;
    return ippStsNoErr;
}

IPPAPI(IppStatus) ippsDFTFree_R_32f(IppsDFTSpec_R_32f* pDFTSpec)
{
    IPP_CHECK_PTR(pDFTSpec);
    if (pDFTSpec->magic != DFT_MAGIC) return ippStsContextMatchErr;
    pDFTSpec->magic = 0;
    pthread_mutex_lock(&planner_lock);
    fftwf_destroy_plan(pDFTSpec->forward);
    fftwf_destroy_plan(pDFTSpec->inverse);
    pthread_mutex_unlock(&planner_lock);
    free(pDFTSpec);
    return ippStsNoErr;
}

static double dft_scale(const IppsDFTSpec_R_32f* spec, int forward)
{
    switch (spec->flag) {
    case IPP_FFT_DIV_FWD_BY_N: return forward ? 1.0 / spec->length : 1.0;
    case IPP_FFT_DIV_INV_BY_N: return forward ? 1.0 : 1.0 / spec->length;
    case IPP_FFT_DIV_BY_SQRTN: return 1.0 / sqrt((double)spec->length);
    default: return 1.0;
    }
}

/* CCS: length/2 + 1 complex values (re, im) as 2 * (length/2 + 1) floats; the imaginary parts of
 * the DC term and, for an even length, of the Nyquist term are zero. pSrc may equal pDst. The work
 * buffer is not needed (pBuffer may be null, as with IPP). */
IPPAPI(IppStatus) ippsDFTFwd_RToCCS_32f(const Ipp32f* pSrc, Ipp32f* pDst, const IppsDFTSpec_R_32f* pDFTSpec, Ipp8u* pBuffer)
{
    (void)pBuffer;
    IPP_CHECK_PTR(pSrc); IPP_CHECK_PTR(pDst); IPP_CHECK_PTR(pDFTSpec);
    if (pDFTSpec->magic != DFT_MAGIC) return ippStsContextMatchErr;
    const int n = pDFTSpec->length, bins = n / 2 + 1;
    float* in = fftwf_malloc(sizeof(float) * (size_t)n);
    fftwf_complex* out = fftwf_malloc(sizeof(fftwf_complex) * (size_t)bins);
    if (!in || !out) { fftwf_free(in); fftwf_free(out); return ippStsMemAllocErr; }
    memcpy(in, pSrc, sizeof(float) * (size_t)n);
    fftwf_execute_dft_r2c(pDFTSpec->forward, in, out);
    const double scale = dft_scale(pDFTSpec, 1);
    for (int k = 0; k < bins; k++) {
        pDst[2 * k] = (Ipp32f)(out[k][0] * scale);
        pDst[2 * k + 1] = (Ipp32f)(out[k][1] * scale);
    }
    pDst[1] = 0.0f;
    if (n % 2 == 0) pDst[2 * (bins - 1) + 1] = 0.0f;
    fftwf_free(in);
    fftwf_free(out);
    return ippStsNoErr;
}

/* The inverse of the above: reads 2 * (length/2 + 1) floats of CCS, writes length real samples.
 * The imaginary parts of the DC and Nyquist terms are ignored. */
IPPAPI(IppStatus) ippsDFTInv_CCSToR_32f(const Ipp32f* pSrc, Ipp32f* pDst, const IppsDFTSpec_R_32f* pDFTSpec, Ipp8u* pBuffer)
{
    (void)pBuffer;
    IPP_CHECK_PTR(pSrc); IPP_CHECK_PTR(pDst); IPP_CHECK_PTR(pDFTSpec);
    if (pDFTSpec->magic != DFT_MAGIC) return ippStsContextMatchErr;
    const int n = pDFTSpec->length, bins = n / 2 + 1;
    fftwf_complex* in = fftwf_malloc(sizeof(fftwf_complex) * (size_t)bins);
    float* out = fftwf_malloc(sizeof(float) * (size_t)n);
    if (!in || !out) { fftwf_free(in); fftwf_free(out); return ippStsMemAllocErr; }
    for (int k = 0; k < bins; k++) {
        in[k][0] = pSrc[2 * k];
        in[k][1] = pSrc[2 * k + 1];
    }
    in[0][1] = 0.0f;
    if (n % 2 == 0) in[bins - 1][1] = 0.0f;
    fftwf_execute_dft_c2r(pDFTSpec->inverse, in, out);
    const double scale = dft_scale(pDFTSpec, 0);
    for (int i = 0; i < n; i++) pDst[i] = (Ipp32f)(out[i] * scale);
    fftwf_free(in);
    fftwf_free(out);
    return ippStsNoErr;
}

/* ---- Linear convolution ---- */

/* pDst[k] = sum over i of pSrc1[i] * pSrc2[k - i], for k in 0 .. src1Len + src2Len - 2. Short
 * kernels are summed directly in double; long ones go through a double-precision FFT. */
IPPAPI(IppStatus) ippsConv_32f(const Ipp32f* pSrc1, int src1Len, const Ipp32f* pSrc2, int src2Len, Ipp32f* pDst)
{
    IPP_CHECK_PTR(pSrc1); IPP_CHECK_PTR(pSrc2); IPP_CHECK_PTR(pDst);
    IPP_CHECK_LEN(src1Len); IPP_CHECK_LEN(src2Len);
    const int outLen = src1Len + src2Len - 1;
    const int shorter = src1Len < src2Len ? src1Len : src2Len;
    if (shorter <= 64) {
        double* acc = calloc((size_t)outLen, sizeof(double));
        if (!acc) return ippStsMemAllocErr;
        for (int i = 0; i < src1Len; i++) {
            const double x = pSrc1[i];
            for (int j = 0; j < src2Len; j++) acc[i + j] += x * pSrc2[j];
        }
        for (int k = 0; k < outLen; k++) pDst[k] = (Ipp32f)acc[k];
        free(acc);
        return ippStsNoErr;
    }
    int n = 1;
    while (n < outLen) n <<= 1;
    const int bins = n / 2 + 1;
    double* a = fftw_malloc(sizeof(double) * (size_t)n);
    double* b = fftw_malloc(sizeof(double) * (size_t)n);
    fftw_complex* fa = fftw_malloc(sizeof(fftw_complex) * (size_t)bins);
    fftw_complex* fb = fftw_malloc(sizeof(fftw_complex) * (size_t)bins);
    if (!a || !b || !fa || !fb) {
        fftw_free(a); fftw_free(b); fftw_free(fa); fftw_free(fb);
        return ippStsMemAllocErr;
    }
    pthread_mutex_lock(&planner_lock);
    fftw_plan pa = fftw_plan_dft_r2c_1d(n, a, fa, FFTW_ESTIMATE);
    fftw_plan pb = fftw_plan_dft_r2c_1d(n, b, fb, FFTW_ESTIMATE);
    fftw_plan pi = fftw_plan_dft_c2r_1d(n, fa, a, FFTW_ESTIMATE);
    pthread_mutex_unlock(&planner_lock);
    for (int i = 0; i < n; i++) {
        a[i] = i < src1Len ? pSrc1[i] : 0.0;
        b[i] = i < src2Len ? pSrc2[i] : 0.0;
    }
    fftw_execute(pa);
    fftw_execute(pb);
    for (int k = 0; k < bins; k++) {
        const double re = fa[k][0] * fb[k][0] - fa[k][1] * fb[k][1];
        const double im = fa[k][0] * fb[k][1] + fa[k][1] * fb[k][0];
        fa[k][0] = re;
        fa[k][1] = im;
    }
    fftw_execute(pi);
    for (int k = 0; k < outLen; k++) pDst[k] = (Ipp32f)(a[k] / n);
    pthread_mutex_lock(&planner_lock);
    fftw_destroy_plan(pa);
    fftw_destroy_plan(pb);
    fftw_destroy_plan(pi);
    pthread_mutex_unlock(&planner_lock);
    fftw_free(a); fftw_free(b); fftw_free(fa); fftw_free(fb);
    return ippStsNoErr;
}
