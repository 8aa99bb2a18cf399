// Stand-in for the UnityScript runtime (Boo.Lang.Runtime.RuntimeServices, UnityScript.Lang.Array, UnityRuntimeServices) that the decompiled scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        public static object Coerce(object value, Type toType)
        {
            return toType.IsInstanceOfType(value) ? value : Convert.ChangeType(value, toType);
        }

        public static string op_Addition(object a, object b)
        {
            return Convert.ToString(a, CultureInfo.InvariantCulture) + Convert.ToString(b, CultureInfo.InvariantCulture);
        }

        public static bool EqualityOperator(object a, object b)
        {
            return object.Equals(a, b);
        }
    }
}

namespace UnityScript.Lang
{
    public class Array : IEnumerable
    {
        private readonly List<object> items = new List<object>();

        public int length { get { return items.Count; } }

        public void Push(object value) { items.Add(value); }

        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    }

    public static class UnityRuntimeServices
    {
        public static IEnumerator GetEnumerator(object collection)
        {
            return ((IEnumerable)collection).GetEnumerator();
        }

        /// <summary>
        /// The new value is ignored here, whereas UnityScript's runtime writes it back into the
        /// collection being enumerated.
        /// </summary>
        public static void Update(IEnumerator e, object newValue)
        {
        }
    }
}
