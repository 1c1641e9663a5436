/*
 * Binds managed names directly to native IPP vector routines through P/Invoke; the only managed
 * logic is one forwarding overload of Max at the end. Every routine works on raw pointers, so
 * callers pin their arrays (for example with fixed) for the length of the call, and len counts
 * elements, not bytes. Each call returns the native status as an ErrorCode instead of throwing, so
 * a failure shows up only if the caller checks that value. The DFT spec and the IIR state follow a
 * create, use, free order: one call allocates native memory, the working calls take the pointer,
 * and only the matching free call releases it. Declarations that share an entry point differ only
 * in name and behave identically at run time.
 */
using System.Runtime.InteropServices;
using System.Security;

namespace AudioProcessing
{
    /// <summary>
    /// The IPP signal-processing entry points the library calls (ipps-7.1.dll). One primitive is
    /// called under several names; each name is declared once here, pointing at the IPP entry
    /// point it stands for. In-place forms (_I) take the source first and the source-destination
    /// second: Sub_I and Div_I compute pSrcDst - pSrc and pSrcDst / pSrc.
    /// </summary>
    public unsafe partial class IppLibrary
    {
        // Vector arithmetic
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsAdd_32f")]
        public static extern ErrorCode Add(float* pSrc1, float* pSrc2, float* pDst, int len);

        /// <summary>
        /// In-place form. The compiler tells it apart from the out-of-place Add above by its
        /// parameter count. It adds pSrc into pSrcDst element by element: pSrc {1, 2} and pSrcDst
        /// {10, 20} leave pSrcDst {11, 22}.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsAdd_32f_I")]
        public static extern ErrorCode Add(float* pSrc, float* pSrcDst, int len);

        /// <summary>
        /// AddV, vadd, AddInPlace and ippsAdd_32f_I all bind ippsAdd_32f_I, so choosing one over
        /// another changes nothing.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsAdd_32f_I")]
        public static extern ErrorCode AddV(float* pSrc, float* pSrcDst, int len);

        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsAdd_32f_I")]
        public static extern ErrorCode vadd(float* pSrc, float* pSrcDst, int len);

        /// <summary>
        /// Complex form. FloatPair must hold two sequential floats (real, imaginary) so the native
        /// side reads whole pairs, which it adds component by component.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsAdd_32fc")]
        public static extern ErrorCode Add(FloatPair* pSrc1, FloatPair* pSrc2, FloatPair* pDst, int len);

        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsAdd_32f_I")]
        public static extern ErrorCode AddInPlace(float* pSrc, float* pSrcDst, int len);

        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsAdd_32f_I")]
        public static extern ErrorCode ippsAdd_32f_I(float* pSrc, float* pSrcDst, int len);

        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsAdd_32fc_I")]
        public static extern ErrorCode AddInPlace(FloatPair* pSrc, FloatPair* pSrcDst, int len);

        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsAdd_32fc_I")]
        public static extern ErrorCode ippsAdd_32fc_I(FloatPair* pSrc, FloatPair* pSrcDst, int len);

        /// <summary>
        /// Adds the one constant val to each of the len elements in place.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsAddC_32f_I")]
        public static extern ErrorCode AddC(float val, float* pSrcDst, int len);

        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsAddC_32f_I")]
        public static extern ErrorCode ippsAddC_32f_I(float val, float* pSrcDst, int len);

        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsAddC_32f_I")]
        public static extern ErrorCode vsadd(float val, float* pSrcDst, int len);

        /// <summary>
        /// VectorVectorMulOut binds ippsAddC_32f_I, so it takes a scalar and one vector and adds
        /// val to every element of pSrcDst in place.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsAddC_32f_I")]
        public static extern ErrorCode VectorVectorMulOut(float val, float* pSrcDst, int len);

        /// <summary>
        /// Multiply-accumulate, pSrcDst[i] += pSrc[i] * val: pSrc {2}, val 3 and pSrcDst {1} leave
        /// {7}.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsAddProductC_32f")]
        public static extern ErrorCode AddProductC(float* pSrc, float val, float* pSrcDst, int len);

        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsAddProductC_32f")]
        public static extern ErrorCode ippsAddProductC_32f(float* pSrc, float val, float* pSrcDst, int len);

        /// <summary>
        /// Out-of-place subtraction where IPP subtracts the first source from the second, pDst[i] =
        /// pSrc2[i] - pSrc1[i], so argument order matters: pSrc1 {1} and pSrc2 {5} give {4}.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsSub_32f")]
        public static extern ErrorCode Sub(float* pSrc1, float* pSrc2, float* pDst, int len);

        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsSub_32f_I")]
        public static extern ErrorCode SubInPlace(float* pSrc, float* pSrcDst, int len);

        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsSub_32f_I")]
        public static extern ErrorCode SubV(float* pSrc, float* pSrcDst, int len);

        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsSub_32f_I")]
        public static extern ErrorCode ippsSub_32f_I(float* pSrc, float* pSrcDst, int len);

        /// <summary>
        /// Writes pSrc[i] - val into pDst and leaves pSrc untouched.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsSubC_32f")]
        public static extern ErrorCode SubC(float* pSrc, float val, float* pDst, int len);

        /// <summary>
        /// Reverse form, pSrcDst[i] = val - pSrcDst[i]: val 1 and {0.25} leave {0.75}.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsSubCRev_32f_I")]
        public static extern ErrorCode ippsSubCRev_32f_I(float val, float* pSrcDst, int len);

        /// <summary>
        /// Double-precision constant subtraction in place; len counts doubles.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsSubC_64f_I")]
        public static extern ErrorCode ippsSubC_64f_I(double val, double* pSrcDst, int len);

        /// <summary>
        /// In-place element-wise product, pSrcDst[i] *= pSrc[i]. MulInPlace, MulV, CombineInPlace,
        /// VectorConvolveAdd and ippsMul_32f_I share this entry, so each of them multiplies element
        /// by element.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsMul_32f_I")]
        public static extern ErrorCode Multiply(float* pSrc, float* pSrcDst, int len);

        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsMul_32f_I")]
        public static extern ErrorCode MulInPlace(float* pSrc, float* pSrcDst, int len);

        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsMul_32f_I")]
        public static extern ErrorCode MulV(float* pSrc, float* pSrcDst, int len);

        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsMul_32f_I")]
        public static extern ErrorCode CombineInPlace(float* pSrc, float* pSrcDst, int len);

        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsMul_32f_I")]
        public static extern ErrorCode VectorConvolveAdd(float* pSrc, float* pSrcDst, int len);

        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsMul_32f_I")]
        public static extern ErrorCode ippsMul_32f_I(float* pSrc, float* pSrcDst, int len);

        /// <summary>
        /// Complex product per element, (a + bi)(c + di) = (ac - bd) + (ad + bc)i, the same formula
        /// as ComplexValue.Multiply, with the result left in pSrcDst.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsMul_32fc_I")]
        public static extern ErrorCode ComplexMulInPlace(FloatPair* pSrc, FloatPair* pSrcDst, int len);

        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsMul_32fc_I")]
        public static extern ErrorCode ippsMul_32fc_I(FloatPair* pSrc, FloatPair* pSrcDst, int len);

        /// <summary>
        /// Out-of-place complex product; both sources stay unchanged.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsMul_32fc")]
        public static extern ErrorCode ippsMul_32fc(FloatPair* pSrc1, FloatPair* pSrc2, FloatPair* pDst, int len);

        /// <summary>
        /// Scales in place. MulC, MulCInPlace, MulCV, MulConstInPlace, MultiplyByConstant,
        /// MultiplyConstantInPlace, ippsMulC_32f_I, vsmul and VectorRampUp all bind this entry, so
        /// VectorRampUp multiplies every element by the one constant val.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsMulC_32f_I")]
        public static extern ErrorCode MulC(float val, float* pSrcDst, int len);

        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsMulC_32f_I")]
        public static extern ErrorCode MulCInPlace(float val, float* pSrcDst, int len);

        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsMulC_32f_I")]
        public static extern ErrorCode MulCV(float val, float* pSrcDst, int len);

        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsMulC_32f_I")]
        public static extern ErrorCode MulConstInPlace(float val, float* pSrcDst, int len);

        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsMulC_32f_I")]
        public static extern ErrorCode MultiplyByConstant(float val, float* pSrcDst, int len);

        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsMulC_32f_I")]
        public static extern ErrorCode MultiplyConstantInPlace(float val, float* pSrcDst, int len);

        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsMulC_32f_I")]
        public static extern ErrorCode ippsMulC_32f_I(float val, float* pSrcDst, int len);

        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsMulC_32f_I")]
        public static extern ErrorCode vsmul(float val, float* pSrcDst, int len);

        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsMulC_32f_I")]
        public static extern ErrorCode VectorRampUp(float val, float* pSrcDst, int len);

        /// <summary>
        /// Out-of-place MulC, told apart from the in-place MulC by its four arguments with the
        /// pointer first; pDst[i] = pSrc[i] * val.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsMulC_32f")]
        public static extern ErrorCode MulC(float* pSrc, float val, float* pDst, int len);

        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsMulC_32f")]
        public static extern ErrorCode ippsMulC_32f(float* pSrc, float val, float* pDst, int len);

        /// <summary>
        /// Complex constant multiply. val goes across by value as a FloatPair struct.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsMulC_32fc")]
        public static extern ErrorCode ippsMulC_32fc(FloatPair* pSrc, FloatPair val, FloatPair* pDst, int len);

        /// <summary>
        /// Double-precision scaling, in place here and out of place in the next declaration.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsMulC_64f_I")]
        public static extern ErrorCode ippsMulC_64f_I(double val, double* pSrcDst, int len);

        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsMulC_64f")]
        public static extern ErrorCode ippsMulC_64f(double* pSrc, double val, double* pDst, int len);

        /// <summary>
        /// In-place division, pSrcDst[i] / pSrc[i]; DivV binds the same entry.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsDiv_32f_I")]
        public static extern ErrorCode DivInPlace(float* pSrc, float* pSrcDst, int len);

        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsDiv_32f_I")]
        public static extern ErrorCode DivV(float* pSrc, float* pSrcDst, int len);

        /// <summary>
        /// Complex division per element, pSrcDst[i] / pSrc[i], written back into pSrcDst.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsDiv_32fc_I")]
        public static extern ErrorCode DivideInPlace(FloatPair* pSrc, FloatPair* pSrcDst, int len);

        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsDiv_32fc_I")]
        public static extern ErrorCode ippsDiv_32fc_I(FloatPair* pSrc, FloatPair* pSrcDst, int len);

        /// <summary>
        /// Divides each element by val in place. DivC, DivCInPlace, DivCV, vsdiv,
        /// VectorVectorAddOut and ippsDivC_32f_I bind this entry, so VectorVectorAddOut also
        /// divides by a scalar.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsDivC_32f_I")]
        public static extern ErrorCode DivC(float val, float* pSrcDst, int len);

        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsDivC_32f_I")]
        public static extern ErrorCode DivCInPlace(float val, float* pSrcDst, int len);

        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsDivC_32f_I")]
        public static extern ErrorCode DivCV(float val, float* pSrcDst, int len);

        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsDivC_32f_I")]
        public static extern ErrorCode vsdiv(float val, float* pSrcDst, int len);

        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsDivC_32f_I")]
        public static extern ErrorCode VectorVectorAddOut(float val, float* pSrcDst, int len);

        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsDivC_32f_I")]
        public static extern ErrorCode ippsDivC_32f_I(float val, float* pSrcDst, int len);

        /// <summary>
        /// Out-of-place DivC, told apart from the in-place DivC by its parameter list; pDst[i] =
        /// pSrc[i] / val.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsDivC_32f")]
        public static extern ErrorCode DivC(float* pSrc, float val, float* pDst, int len);

        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsDivC_64f_I")]
        public static extern ErrorCode ippsDivC_64f_I(double val, double* pSrcDst, int len);

        /// <summary>
        /// Reverse division in place, pSrcDst[i] = val / pSrcDst[i]; ApplyConstant and
        /// ApplyConstantInPlace bind it too. With val 1 it gives reciprocals: {4} becomes {0.25}.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsDivCRev_32f_I")]
        public static extern ErrorCode DivCRev(float val, float* pSrcDst, int len);

        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsDivCRev_32f_I")]
        public static extern ErrorCode ApplyConstant(float val, float* pSrcDst, int len);

        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsDivCRev_32f_I")]
        public static extern ErrorCode ApplyConstantInPlace(float val, float* pSrcDst, int len);

        // Powers, roots, logarithms
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsSqr_32f")]
        public static extern ErrorCode Sqr(float* pSrc, float* pDst, int len);

        /// <summary>
        /// Squares each element in place, where the Sqr above writes to a separate destination.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsSqr_32f_I")]
        public static extern ErrorCode ippsSqr_32f_I(float* pSrcDst, int len);

        /// <summary>
        /// Square root into a separate destination; SqrtInPlace below overwrites its input.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsSqrt_32f")]
        public static extern ErrorCode Sqrt(float* pSrc, float* pDst, int len);

        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsSqrt_32f_I")]
        public static extern ErrorCode SqrtInPlace(float* pSrcDst, int len);

        /// <summary>
        /// Natural logarithm in place. LogV binds the same entry, so it is base e as well.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsLn_32f_I")]
        public static extern ErrorCode LnInPlace(float* pSrcDst, int len);

        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsLn_32f_I")]
        public static extern ErrorCode LogV(float* pSrcDst, int len);

        /// <summary>
        /// e to the power of each element, in place; ApplyInPlace binds the same entry, so it
        /// exponentiates too.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsExp_32f_I")]
        public static extern ErrorCode ExpInPlace(float* pSrcDst, int len);

        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsExp_32f_I")]
        public static extern ErrorCode ApplyInPlace(float* pSrcDst, int len);

        /// <summary>
        /// Double-precision exponential in place.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsExp_64f_I")]
        public static extern ErrorCode ippsExp_64f_I(double* pSrcDst, int len);

        // Initialisation, copies, ramps
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsSet_32f")]
        public static extern ErrorCode Set(float val, float* pDst, int len);

        /// <summary>
        /// VectorSetToScaler binds ippsSet_32f and fills all len floats with val.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsSet_32f")]
        public static extern ErrorCode VectorSetToScaler(float val, float* pDst, int len);

        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsSet_32f")]
        public static extern ErrorCode ippsSet_32f(float val, float* pDst, int len);

        /// <summary>
        /// Fills a complex vector with one pair passed by value.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsSet_32fc")]
        public static extern ErrorCode ippsSet_32fc(FloatPair val, FloatPair* pDst, int len);

        /// <summary>
        /// Fills len ints with val.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsSet_32s")]
        public static extern ErrorCode SetInt(int val, int* pDst, int len);

        /// <summary>
        /// Sets len floats to zero; the two names share one entry.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsZero_32f")]
        public static extern ErrorCode Zero(float* pDst, int len);

        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsZero_32f")]
        public static extern ErrorCode ippsZero_32f(float* pDst, int len);

        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsZero_32fc")]
        public static extern ErrorCode ippsZero_32fc(FloatPair* pDst, int len);

        /// <summary>
        /// Copy, CopyMemory and VectorSet all bind ippsCopy_32f, so VectorSet copies len floats
        /// from pSrc to pDst and takes no scalar.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsCopy_32f")]
        public static extern ErrorCode Copy(float* pSrc, float* pDst, int len);

        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsCopy_32f")]
        public static extern ErrorCode CopyMemory(float* pSrc, float* pDst, int len);

        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsCopy_32f")]
        public static extern ErrorCode VectorSet(float* pSrc, float* pDst, int len);

        /// <summary>
        /// Reverses element order: {1, 2, 3} gives {3, 2, 1}. The _I form below reverses in place.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsFlip_32f")]
        public static extern ErrorCode ippsFlip_32f(float* pSrc, float* pDst, int len);

        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsFlip_32f_I")]
        public static extern ErrorCode ippsFlip_32f_I(float* pSrcDst, int len);

        /// <summary>
        /// Ramp, pDst[i] = offset + slope * i: len 4, offset 0 and slope 0.5 give {0, 0.5, 1, 1.5}.
        /// With slope set to a bin spacing this is the ramp ArrayMath.FillFrequencies builds.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsVectorSlope_32f")]
        public static extern ErrorCode VectorSlope(float* pDst, int len, float offset, float slope);

        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsVectorSlope_32f")]
        public static extern ErrorCode ippsVectorSlope_32f(float* pDst, int len, float offset, float slope);

        /// <summary>
        /// kiss_arange and VectorZero bind the same ramp entry; VectorZero yields zeros only when
        /// offset and slope are both 0.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsVectorSlope_32f")]
        public static extern ErrorCode kiss_arange(float* pDst, int len, float offset, float slope);

        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsVectorSlope_32f")]
        public static extern ErrorCode VectorZero(float* pDst, int len, float offset, float slope);

        /// <summary>
        /// Double-precision ramp with the same formula.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsVectorSlope_64f")]
        public static extern ErrorCode ippsVectorSlope_64f(double* pDst, int len, double offset, double slope);

        // Conversions
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsRealToCplx_32f")]
        public static extern ErrorCode RealToComplex(float* pSrcRe, float* pSrcIm, FloatPair* pDst, int len);

        /// <summary>
        /// Pairs pSrcRe[i] and pSrcIm[i] into the complex pDst[i].
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsRealToCplx_32f")]
        public static extern ErrorCode ippsRealToCplx_32f(float* pSrcRe, float* pSrcIm, FloatPair* pDst, int len);

        /// <summary>
        /// Polar to Cartesian, re = m cos(p) and im = m sin(p), with the phase in radians.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsPolarToCart_32fc")]
        public static extern ErrorCode PolarToCart(float* pSrcMagn, float* pSrcPhase, FloatPair* pDst, int len);

        /// <summary>
        /// ComplexToFloat binds ippsMagnitude_32fc: pDst[i] = sqrt(re^2 + im^2), so (3, 4) gives 5
        /// and the phase is dropped.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsMagnitude_32fc")]
        public static extern ErrorCode ComplexToFloat(FloatPair* pSrc, float* pDst, int len);

        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsMagnitude_32fc")]
        public static extern ErrorCode ippsMagnitude_32fc(FloatPair* pSrc, float* pDst, int len);

        /// <summary>
        /// The same magnitude taken from separate real and imaginary arrays.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsMagnitude_32f")]
        public static extern ErrorCode ippsMagnitude_32f(float* pSrcRe, float* pSrcIm, float* pDst, int len);

        /// <summary>
        /// Float to int, rounded as rndMode says, scaled by 2^-scaleFactor and saturated at the int
        /// range: 0.5 with scaleFactor -15 gives 16384. Convert and ConvertToInt share this entry.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsConvert_32f32s_Sfs")]
        public static extern ErrorCode Convert(float* pSrc, int* pDst, int len, IppRoundMode rndMode, int scaleFactor);

        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsConvert_32f32s_Sfs")]
        public static extern ErrorCode ConvertToInt(float* pSrc, int* pDst, int len, IppRoundMode rndMode, int scaleFactor);

        /// <summary>
        /// Narrows doubles to floats, so precision beyond float is lost.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsConvert_64f32f")]
        public static extern ErrorCode ippsConvert_64f32f(double* pSrc, float* pDst, int len);

        // Thresholds and statistics
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsThreshold_32f_I")]
        public static extern ErrorCode Threshold(float* pSrcDst, int len, float level, IppCmpOp relOp);

        /// <summary>
        /// relOp picks the side. With a less-than comparison every value below level becomes level;
        /// with greater-than every value above it does.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsThreshold_32f_I")]
        public static extern ErrorCode ippsThreshold_32f_I(float* pSrcDst, int len, float level, IppCmpOp relOp);

        /// <summary>
        /// pSrcDst[i] = max(pSrc[i], pSrcDst[i]), so running it over many spectra leaves their
        /// element-wise peak in pSrcDst.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsMaxEvery_32f_I")]
        public static extern ErrorCode MaxVV(float* pSrc, float* pSrcDst, int len);

        /// <summary>
        /// Element-wise minimum counterpart of MaxVV.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsMinEvery_32f_I")]
        public static extern ErrorCode MinVV(float* pSrc, float* pSrcDst, int len);

        /// <summary>
        /// Writes the largest of len elements to *pMax; the Max overload at the end forwards here.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsMax_32f")]
        public static extern ErrorCode Max(float* pSrc, int len, float* pMax);

        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsMin_32f")]
        public static extern ErrorCode Min(float* pSrc, int len, float* pMin);

        /// <summary>
        /// Writes both extremes in one pass; the Indx form below also writes their positions.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsMinMax_32f")]
        public static extern ErrorCode ippsMinMax_32f(float* pSrc, int len, float* pMin, float* pMax);

        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsMinMaxIndx_32f")]
        public static extern ErrorCode ippsMinMaxIndx_32f(float* pSrc, int len, float* pMin, int* pMinIndx, float* pMax, int* pMaxIndx);

        /// <summary>
        /// Sum's hint has a default, which the C# compiler fills in at each call site, so callers
        /// may pass three arguments. ippsSum_32f and vsum share this entry and this default.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsSum_32f")]
        public static extern ErrorCode Sum(float* pSrc, int len, float* pSum, IppHintAlgorithm hint = IppHintAlgorithm.ippAlgHintNone);

        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsSum_32f")]
        public static extern ErrorCode ippsSum_32f(float* pSrc, int len, float* pSum, IppHintAlgorithm hint = IppHintAlgorithm.ippAlgHintNone);

        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsSum_32f")]
        public static extern ErrorCode vsum(float* pSrc, int len, float* pSum, IppHintAlgorithm hint = IppHintAlgorithm.ippAlgHintNone);

        /// <summary>
        /// Mean has no default for hint, so every call names one.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsMean_32f")]
        public static extern ErrorCode Mean(float* pSrc, int len, float* pMean, IppHintAlgorithm hint);

        /// <summary>
        /// Writes the sum of pSrc1[i] * pSrc2[i] to *pDp.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsDotProd_32f")]
        public static extern ErrorCode ippsDotProd_32f(float* pSrc1, float* pSrc2, int len, float* pDp);

        /// <summary>
        /// kiss_fftr_squaredmagnitude binds ippsNorm_L2_32f, which writes the L2 norm sqrt(sum of
        /// x^2) to *pNorm. {3, 4} gives 5, and squaring the result gives the sum of squares.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsNorm_L2_32f")]
        public static extern ErrorCode kiss_fftr_squaredmagnitude(float* pSrc, int len, float* pNorm);

        // Signal generation
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsRandUniform_Direct_32f")]
        public static extern ErrorCode RandomUniform(float* pDst, int len, float low, float high, uint* pSeed);

        /// <summary>
        /// vsma binds the tone generator, pDst[i] = magn * cos(2 pi rFreq i + phase). rFreq is in
        /// cycles per sample, so 1000 Hz at 48000 Hz is about 0.0208, and *pPhase is updated so
        /// that the next call continues the wave.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsTone_Direct_32f")]
        public static extern ErrorCode vsma(float* pDst, int len, float magn, float rFreq, float* pPhase, IppHintAlgorithm hint);

        // Sampling, convolution, IIR
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsSampleUp_32f")]
        public static extern ErrorCode SampleUp(float* pSrc, int srcLen, float* pDst, int* pDstLen, int factor, int* pPhase);

        /// <summary>
        /// SampleUp and Upsample bind one entry, which inserts factor - 1 zeros after each input
        /// sample; srcLen 4 with factor 3 needs 12 output floats. *pDstLen receives the count, and
        /// *pPhase is updated for the next block.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsSampleUp_32f")]
        public static extern ErrorCode Upsample(float* pSrc, int srcLen, float* pDst, int* pDstLen, int factor, int* pPhase);

        /// <summary>
        /// Keeps every factor-th sample starting at *pPhase, so 12 samples with factor 3 give 4,
        /// and updates *pDstLen and *pPhase.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsSampleDown_32f")]
        public static extern ErrorCode ippsSampleDown_32f(float* pSrc, int srcLen, float* pDst, int* pDstLen, int factor, int* pPhase);

        /// <summary>
        /// Full linear convolution. pDst must hold src1Len + src2Len - 1 floats, so lengths 4 and 3
        /// need 6.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsConv_32f")]
        public static extern ErrorCode Convolve(float* pSrc1, int src1Len, float* pSrc2, int src2Len, float* pDst);

        /// <summary>
        /// Allocates IIR state from 2 * (order + 1) double taps, numerator then denominator, so
        /// order 2 takes 6. The state holds the delay line between IirFilterInPlace calls, so
        /// consecutive blocks filter as one stream, and only IirFree releases it.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsIIRInitAlloc64f_32f")]
        public static extern ErrorCode IirInitAlloc(BiquadState** ppState, double* pTaps, int order, double* pDlyLine);

        /// <summary>
        /// Filters float data in place with double-precision taps and advances the state's delay
        /// line.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsIIR64f_32f_I")]
        public static extern ErrorCode IirFilterInPlace(float* pSrcDst, int len, BiquadState* pState);

        /// <summary>
        /// Releases the state; the pointer must not be passed to any call afterwards.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsIIRFree64f_32f")]
        public static extern ErrorCode IirFree(BiquadState* pState);

        // Real DFT of any length, CCS packing
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsDFTInitAlloc_R_32f")]
        public static extern ErrorCode CreateFftSpec(FftSpec** ppDFTSpec, int length, int flag, IppHintAlgorithm hint);

        /// <summary>
        /// CreateFftSpec and DftInitAlloc bind the same allocation. The spec serves one length
        /// only, flag selects the normalisation both directions apply, and the spec stays in native
        /// memory until FreeFftSpec or DftFree.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsDFTInitAlloc_R_32f")]
        public static extern ErrorCode DftInitAlloc(FftSpec** ppDFTSpec, int length, int flag, IppHintAlgorithm hint);

        /// <summary>
        /// Forward real DFT in CCS packing. For an even length N, pDst needs N + 2 floats holding
        /// N/2 + 1 complex bins from DC to Nyquist; N = 8 gives 10 floats or 5 bins, the 2 *
        /// (length - 1) relation ArrayMath uses.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsDFTFwd_RToCCS_32f")]
        public static extern ErrorCode ForwardRealFft(float* pSrc, float* pDst, FftSpec* pDFTSpec, byte* pBuffer);

        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsDFTFwd_RToCCS_32f")]
        public static extern ErrorCode DftForward(float* pSrc, float* pDst, FftSpec* pDFTSpec, byte* pBuffer);

        /// <summary>
        /// Reads the same CCS packing and writes N real samples; how much a round trip scales the
        /// signal depends on the flag given at allocation.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsDFTInv_CCSToR_32f")]
        public static extern ErrorCode InverseRealFft(float* pSrc, float* pDst, FftSpec* pDFTSpec, byte* pBuffer);

        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsDFTFree_R_32f")]
        public static extern ErrorCode FreeFftSpec(FftSpec* pDFTSpec);

        /// <summary>
        /// DftFree and FreeFftSpec share one entry; each spec is freed once.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("ipps-7.1.dll", EntryPoint = "ippsDFTFree_R_32f")]
        public static extern ErrorCode DftFree(FftSpec* pDFTSpec);

        /// <summary>
        /// Max with an algorithm hint, as BandPeakDetector calls it; ippsMax_32f takes no hint.
        /// </summary>
        public static ErrorCode Max(float* pSrc, int len, float* pMax, IppHintAlgorithm hint)
        {
            // The hint is dropped and the call binds to the three-argument extern Max, so the
            // result is the same as a call without a hint.
            return Max(pSrc, len, pMax);
        }
    }
}
