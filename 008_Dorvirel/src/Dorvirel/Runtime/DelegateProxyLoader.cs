using System;
using System.Reflection;
using System.Runtime.CompilerServices;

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
        internal static System.Reflection.Module ProxyModule;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InitializeDelegates(int typemdt)
        {
            // 33554432 (0x02000000) is the TypeDef metadata table tag, so typemdt is a row number
            // in that table.
            Type type = ProxyModule.ResolveType(33554432 + typemdt);
            System.Reflection.FieldInfo[] fields = type.GetFields();
            foreach (System.Reflection.FieldInfo fieldInfo in fields)
            {
                // Adding 100663296 (0x06000000) to a field token forms a MethodDef token with the
                // same row number. This relies on each field's row matching its target method's
                // row.
                System.Reflection.MethodInfo methodInfo = (System.Reflection.MethodInfo)ProxyModule.ResolveMethod(fieldInfo.MetadataToken + 100663296);
                fieldInfo.SetValue(null, Delegate.CreateDelegate(type, methodInfo));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static DelegateProxyLoader()
        {
            ProxyModule = typeof(DelegateProxyLoader).Assembly.ManifestModule;
        }

        internal delegate void ObjectCallback(object o);
    }
}
