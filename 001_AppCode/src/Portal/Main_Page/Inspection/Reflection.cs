using System;
using System.Data;
using System.Reflection;
using System.Resources;
using TIPortal;
using TIDataObjects;
using TrafInsp;
using GalleTia.Portal.Common.Parameters;
using GalleTia.Portal.DAL.Converters;
using GalleTia.Portal.BLL.SMTP;

namespace TIPortal
{
    /// <summary>
    /// Reads and writes members by name through Type.GetProperty and Type.GetMethod, which find
    /// public members only.
    /// </summary>
    public class Reflection
    {
        /// <summary>
        /// Gets a property value
        /// </summary>
        /// <param name="Obj">The object to retreive the property value from.</param>
        /// <param name="Name">The name of the property.</param>
        /// <returns>The property value.</returns>
        public static object GetPropertyValue(object Obj, string Name)
        {
            return GetPropertyValue(Obj, Name, null);
        }

        /// <summary>
        /// Gets a property value
        /// </summary>
        /// <param name="Obj">The object to retreive the property value from.</param>
        /// <param name="Name">The name of the property.</param>
        /// <param name="index">Property index</param>
        /// <returns>The property value.</returns>
        public static object GetPropertyValue(object Obj, string Name, object[] index)
        {
            // A null object or an unknown property name returns null, which looks the same as a
            // property whose value is null.
            object ret = null;
            if (Obj != null)
            {
                Type type = Obj.GetType();
                PropertyInfo prop = type.GetProperty(Name);
                if (prop != null)
                {
                    // index is null for ordinary properties and must match the parameters for
                    // indexed ones.
                    ret = prop.GetValue(Obj, index);
                }
            }
            return ret;
        }

        /// <summary>
        /// Sets a property value on an object.
        /// </summary>
        /// <param name="Obj">The object.</param>
        /// <param name="Name">The name of the property.</param>
        /// <param name="Value">The value to be set.</param>
        public static bool SetPropertyValue(object Obj, string Name, object Value)
        {
            return SetPropertyValue(Obj, Name, Value, null);

        }

        /// <summary>
        /// Sets a property value on an object.
        /// </summary>
        /// <param name="Obj">The object.</param>
        /// <param name="Name">The name of the property.</param>
        /// <param name="index">Property index</param>
        /// <param name="Value">The value to be set.</param>
		public static bool SetPropertyValue(object Obj, string Name, object Value, object[] index)
        {
            // Returns false only for a null object or an unknown name. Exceptions from the setter
            // propagate.
            bool ret = false;
            if (Obj != null)
            {
                Type type = Obj.GetType();
                PropertyInfo prop = type.GetProperty(Name);
                if (prop != null)
                {
                    // Value is not converted and must be assignable to the property type.
                    prop.SetValue(Obj, Value, index);
					ret = true;
                }
            }
			return ret;
        }

        /// <summary>
        /// Invokes a Method
        /// </summary>
        /// <param name="Obj">The object.</param>
        /// <param name="MethodName">The Name of Method to Invoke</param>
        /// <param name="Params">Parameters to pass to method.</param>
        public static object InvokeMethod(object Obj, string MethodName, object[] Params)
        {
            // Obj must be non-null and the method must exist. Overloaded names make GetMethod
            // throw AmbiguousMatchException.
            Type type = Obj.GetType();
            MethodInfo myMethod = type.GetMethod(MethodName);
            return myMethod.Invoke(Obj, Params);
        }
    }
}
