using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
namespace Syncfusion.SfDataGrid.XForms.WPF
{
    internal static class ReflectionHelper
    {
        #region internal Methods

        /// <summary>
        /// Extension method for the type object.
        /// </summary>
        /// <param name="instance"> The type instance.</param>
        /// <param name="methodName"> The method name.</param>
        /// <param name="arguments"> The method arguments.</param>
        internal static void InvokeMethod(this object instance, string methodName, object[] arguments = null)
        {
            try
            {
                // Only the first method with this name is invoked, whatever its parameters, and
                // non-public methods are included. A missing method, wrong arguments or an
                // exception from the call are all swallowed.
                instance.GetType()
                   .GetRuntimeMethods()
                   .FirstOrDefault(method => method.Name == methodName)
                   .Invoke(instance, arguments);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Extension method for the type object.
        /// </summary>
        /// <param name="instance"> The type instance.</param>
        /// <param name="propertyName"> The property name should retrieve from the type.</param>
        /// <returns>The property</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Reviewed")]
        internal static PropertyInfo GetProperty(this object instance, string propertyName)
        {
            try
            {
                // When a name matches more than one property, the first one found is used. A null
                // instance or an unknown name gives null.
                return (instance.GetType()
                   .GetRuntimeProperties()
                   .FirstOrDefault(p => p.Name == propertyName));
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Extension method for the type object.
        /// </summary>
        /// <param name="instance">The type instance.</param>
        /// <param name="propertyName">The property name should retrieve from the type.</param>
        /// <returns>The property value</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Reviewed")]
        internal static object GetPropertyValue(this object instance, string propertyName)
        {
            try
            {
                // Null is returned both for a missing property and for a property whose value is
                // null.
                return instance.GetProperty(propertyName).GetValue(instance);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Extension method for the type object.
        /// </summary>
        /// <param name="instance">The type instance.</param>
        /// <param name="propertyName">The property name should retrieve from the type.</param>
        /// <param name="value"> The value to set.</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Reviewed")]
        internal static void SetPropertyValue(this object instance, string propertyName, object value)
        {
            try
            {
                // A missing property, a read-only property or a value of the wrong type is
                // ignored, and nothing is set.
                instance.GetProperty(propertyName).SetValue(instance, value);
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
