// Lanteno.Security: the assembly check that every guarded type of the program calls.
// An assembly passes when its public-key token equals the token of this assembly
// (all assemblies of the product are built alike). No key is made here.
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Security;

namespace Lanteno.Security
{
    public static class SignatureVerification
    {
        private static readonly byte[] OwnToken = Token(typeof(SignatureVerification).Assembly);

        private static byte[] Token(Assembly assembly)
        {
            return assembly.GetName().GetPublicKeyToken() ?? new byte[0];
        }

        /// <summary>Returns whether the assembly carries the same public-key token as this one.</summary>
        public static bool Verify(Assembly assembly, bool throwOnFailure)
        {
            bool matches = assembly != null && Token(assembly).SequenceEqual(OwnToken);
            if (!matches && throwOnFailure)
            {
                throw new SecurityException("Assembly signature check failed: " + assembly);
            }
            return matches;
        }

        /// <summary>Checks the assembly of the type whose static constructor calls this method.</summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void VerifyCaller()
        {
            MethodBase caller = new StackFrame(1, false).GetMethod();
            Verify(caller?.DeclaringType?.Assembly, true);
        }

        public static void VerifyAssembly(Assembly assembly)
        {
            Verify(assembly, true);
        }

        /// <summary>Same check as VerifyAssembly.</summary>
        public static void c732a12d4ccf3bda6a7bb94c33d2b14ab(Assembly assembly)
        {
            Verify(assembly, true);
        }

        /// <summary>True when the assembly does NOT match.</summary>
        public static bool c6ed4be09a2f53164a8cb31c29b689874(Assembly assembly)
        {
            return !Verify(assembly, false);
        }

        /// <summary>True when the assembly carries no public key.</summary>
        public static bool IsDevelopmentBuild(Assembly assembly)
        {
            byte[] key = assembly.GetName().GetPublicKey();
            return key == null || key.Length == 0;
        }
    }
}
