using System;

namespace App
{
    /// <summary>
    /// Extensions to deal with clonable objects in the CLR.
    /// </summary>
    public static class CloneExtensions
    {
        /// <summary>
        /// Check if the object will support cloning and creates a new object.
        /// </summary>
        /// <param name="cloneable">The clonable object to check.</param>
        /// <returns>A new copy of the specified object which is of the same type.</returns>
        public static object DeepClone(this object cloneable)
        {
            // Only ICloneable is accepted. Anything else, including null, throws
            // NotSupportedException before Clone is called.
            ICloneable clonableObject = cloneable as ICloneable;
            if (clonableObject == null)
            {
                throw new NotSupportedException(StringTable.GetString(43));
            }

            object newObject = null;
            try
            {
                newObject = clonableObject.Clone();
            }
            catch (Exception e)
            {
                // Failures from Clone are wrapped so callers catch one exception type, with the
                // original kept as the inner exception.
                throw new CloneException(clonableObject, StringTable.GetString(241), e);
            }

            if (newObject == null)
            {
                throw new CloneException(clonableObject, StringTable.GetString(387));
            }

            // The runtime types must match exactly, so a copy that is a subclass or a base type is
            // rejected.
            if (!newObject.GetType().Equals(clonableObject.GetType()))
            {
                throw new CloneException(clonableObject, StringTable.GetString(478));
            }

            return newObject;
        }

        /// <summary>
        /// Determines if the object can be cloned.
        /// </summary>
        /// <param name="subject">The object on which to determine if cloning is possible.</param>
        /// <returns>True if an object supports cloning, otherwise false.</returns>
        public static bool CanDeepClone(this object subject)
        {
            // An IDeepCloneable object's own answer wins, so it can report false even when it also
            // implements ICloneable.
            IDeepCloneable canCloneable = subject as IDeepCloneable;
            if (canCloneable != null)
            {
                return canCloneable.CanClone;
            }

            return subject is ICloneable;
        }

        /// <summary>
        /// Determines if the object supports a public copy constructor.
        /// </summary>
        /// <param name="subject">The object to validate as having a copy constructor.</param>
        /// <returns>The copy constructor if supported by the object, otherwise null.</returns>
        public static System.Reflection.ConstructorInfo GetCopyConstructor(this object subject)
        {
            Type type = subject.GetType();
            // Looks up a public instance constructor that takes the object's runtime type. A null
            // subject throws NullReferenceException at GetType.
            System.Reflection.ConstructorInfo result = type.GetConstructor(new Type[] { type });
            if (result != null)
            {
                if (result.IsPublic)
                {
                    return result;
                }
            }

            return null;
        }

        /// <summary>
        /// Determines if the object supports a public default constructor.
        /// </summary>
        /// <param name="subject">The object to validate as having a default constructor.</param>
        /// <returns>The default constructor if supported by the object, otherwise null.</returns>
        public static System.Reflection.ConstructorInfo GetParameterlessConstructor(this object subject)
        {
            // An empty type array asks for a public constructor with no parameters. A null subject
            // throws here as well.
            System.Reflection.ConstructorInfo result = subject.GetType().GetConstructor(new Type[] { });
            if (result != null)
            {
                if (result.IsPublic)
                {
                    return result;
                }
            }

            return null;
        }
    }
}
