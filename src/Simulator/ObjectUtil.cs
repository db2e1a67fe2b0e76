using System;
using System.Linq;
using System.Reflection;

namespace BrineRa.Simulator
{
    public static class ObjectUtil
    {
        /// <summary>
        /// Rounds up at the given decimal place: Ceiling(1.231, 2) uses factor 100, so ceil(123.1)
        /// = 124, giving 1.24.
        /// </summary>
        public static double Ceiling(double value, int decimals)
        {
            double factor = Math.Pow(10, decimals);
            return Math.Ceiling(value * factor) / factor;
        }

        /// <summary>Gives every writable property of the object the value a new instance has.</summary>
        public static void ResetProperties(object target)
        {
            // Passing true also accepts a non-public parameterless constructor. A type without one
            // throws here.
            object fresh = Activator.CreateInstance(target.GetType(), true);
            foreach (PropertyInfo property in target.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public)
                         .Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0))
            {
                property.SetValue(target, property.GetValue(fresh));
            }
        }
    }
}
