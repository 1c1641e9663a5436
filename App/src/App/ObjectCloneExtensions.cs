/*
 * Copies an object by reflectively invoking a constructor whose single parameter is the object's
 * own runtime type, and reports whether such a constructor exists.
 */
using System;
using System.Reflection;


namespace App
{
    public static class ObjectCloneExtensions
    {
        public static T CloneViaConstructor<T>( this T source )
        {
            // Runtime type, not T: cloning a derived instance through a base-typed variable calls
            // the derived copy constructor.
            var type = source.GetType();

            var constructor = type.GetConstructor( new[] { type } );

            if ( constructor == null )
            {
                throw new NotSupportedException("Cannot invoke protected constructor of visualbase copy!" );
            }

            return (T)constructor.Invoke( new object[] { source } );
        }

        public static bool HasPublicCopyConstructor( this object source )
        {
            var type        = source.GetType();
            var constructor = type.GetConstructor( new[] { type } );

            if ( constructor != null )
            {
                return constructor.IsPublic;
            }

            return false;
        }
    }
}
