using System;
using System.Reflection;

namespace Dorvirel.Runtime
{
    /// <summary>
    /// A utility class that dynamically resolves and initializes delegate instances
    /// from methods found by metadata tokens in the application's own module.
    /// </summary>
    internal class DelegateProxyLoader
    {
        /// <summary>
        /// Represents the module used to resolve metadata tokens within the application.
        /// </summary>
        internal static Module ProxyModule;

        internal static void InitializeDelegates(int typemdt)
        {
            // 33554432 (0x02000000) is the TypeDef metadata table tag, so typemdt is a row number
            // in that table.
            Type type = ProxyModule.ResolveType(33554432 + typemdt);
            FieldInfo[] fields = type.GetFields();
            foreach (FieldInfo fieldInfo in fields)
            {
                // Adding 100663296 (0x06000000) to a field token forms a MethodDef token with the
                // same row number. This relies on each field's row matching its target method's
                // row.
                MethodInfo methodInfo = (MethodInfo)ProxyModule.ResolveMethod(fieldInfo.MetadataToken + 100663296);
                fieldInfo.SetValue(null, Delegate.CreateDelegate(type, methodInfo));
            }
        }

        static DelegateProxyLoader()
        {
            ProxyModule = typeof(DelegateProxyLoader).Assembly.ManifestModule;
        }

        internal delegate void ObjectCallback(object o);
    }
}
