/*
 * Reads a public property by name through runtime reflection, so callers can fetch a value without
 * knowing the object's compile-time type.
 */
using System.Reflection;

namespace Brasalia.Core
{
    public static class Kvc
    {
        public static object GetPropertyValue(this object instance, string propertyName)
        {
            if(instance == null || string.IsNullOrEmpty(propertyName))
            {
                // A null instance or an empty name yields a boxed false, while an unknown property
                // name yields null.
                return false;
            }

            var type = instance.GetType();
            var propertyInfo = type.GetRuntimeProperty(propertyName); //.NetStandard

            return propertyInfo?.GetValue(instance);
        }
    }
}
