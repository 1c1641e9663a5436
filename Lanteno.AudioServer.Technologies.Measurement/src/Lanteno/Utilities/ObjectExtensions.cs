namespace Lanteno.Utilities
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// Identity equality for a type whose hash code is the object's own: true only when
        /// <paramref name="other"/> is this same instance of <typeparamref name="T"/>.
        /// </summary>
        public static bool ObjectEquals<T>(this T self, object other) where T : class
        {
            return other is T && ReferenceEquals(self, other);
        }
    }
}
