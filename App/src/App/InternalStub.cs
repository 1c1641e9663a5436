/*
 * Declares an internal class that has only an empty constructor and no state.
 */
using System.Runtime.CompilerServices;
using System.Windows.Threading;
using System.Linq.Expressions;

namespace App
{
    internal class InternalStub
    {
        public InternalStub()
        {
        }
    }
}
