/* Stand-in for the Intel IPP 7.1 headers (ippdefs.h): the types, status codes and enums that the
 * entry points in ipps.c and ippvm.c take, with IPP's names and values. */
#ifndef IPPSTUB_H
#define IPPSTUB_H

typedef unsigned char Ipp8u;
typedef int Ipp32s;
typedef unsigned int Ipp32u;
typedef float Ipp32f;
typedef double Ipp64f;
typedef struct { Ipp32f re, im; } Ipp32fc;
typedef int IppStatus;

/* Only the entry points named IPPAPI are exported (the library is built with -fvisibility=hidden). */
#define IPPAPI(type) __attribute__((visibility("default"))) type

enum {
    ippStsToneMagnErr = -46,
    ippStsToneFreqErr = -45,
    ippStsTonePhaseErr = -44,
    ippStsSampleFactorErr = -31,
    ippStsSamplePhaseErr = -30,
    ippStsIIROrderErr = -25,
    ippStsContextMatchErr = -17,
    ippStsFftFlagErr = -16,
    ippStsDivByZeroErr = -10,
    ippStsMemAllocErr = -9,
    ippStsNullPtrErr = -8,
    ippStsSizeErr = -6,
    ippStsBadArgErr = -5,
    ippStsNoErr = 0,
    ippStsSqrtNegArg = 3,
    ippStsDivByZero = 6,
    ippStsLnZeroArg = 7,
    ippStsLnNegArg = 8
};

typedef enum { ippCmpLess = 0, ippCmpLessEq, ippCmpEq, ippCmpGreaterEq, ippCmpGreater } IppCmpOp;
typedef enum { ippRndZero = 0, ippRndNear, ippRndFinancial } IppRoundMode;
typedef enum { ippAlgHintNone = 0, ippAlgHintFast, ippAlgHintAccurate } IppHintAlgorithm;

enum {
    IPP_FFT_DIV_FWD_BY_N = 1,
    IPP_FFT_DIV_INV_BY_N = 2,
    IPP_FFT_DIV_BY_SQRTN = 4,
    IPP_FFT_NODIV_BY_ANY = 8
};

/* The usual argument checks of every entry point: a null pointer, then a non-positive length. */
#define IPP_CHECK_PTR(p) do { if ((p) == 0) return ippStsNullPtrErr; } while (0)
#define IPP_CHECK_LEN(n) do { if ((n) <= 0) return ippStsSizeErr; } while (0)

#endif
