using System.Linq;

namespace LIB.Library
{
    public static class CloneObject
    {
        /// <summary>
        /// Copies every readable property of source onto the writable property of dest with the
        /// same name and a compatible type, and returns dest. Also called as source._copyPropertiesTo(dest).
        /// </summary>
        public static TU _copyPropertiesTo<T, TU>(this T source, TU dest)
        {
            if (source == null || dest == null) return dest;
            var destProps = dest.GetType().GetProperties().Where(p => p.CanWrite).ToDictionary(p => p.Name);
            foreach (var sp in source.GetType().GetProperties().Where(p => p.CanRead && p.GetIndexParameters().Length == 0))
            {
                System.Reflection.PropertyInfo dp;
                if (destProps.TryGetValue(sp.Name, out dp) && dp.PropertyType.IsAssignableFrom(sp.PropertyType))
                    dp.SetValue(dest, sp.GetValue(source, null), null);
            }
            return dest;
        }
    }
}
