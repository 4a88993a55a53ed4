/*
 * Exposes the HDMV and BD-J type bytes as read-only values: each getter returns the base class's
 * stored field, and each setter discards what it is given. Both constructors validate the
 * component license before calling the runtime initializer.
 */
using Dorvirel.Licensing;
using Dorvirel.Runtime;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Dorvirel.IndexTable
{
    [LicenseProvider(typeof(ComponentLicenseProvider))]
    public class HDMVReadOnlyType : HDMV
    {
        /// <summary>
        /// Property grids show this as read-only, and assignments in code are silently ignored.
        /// </summary>
        [ReadOnly(true)]
        public override byte HDMV_type
        {
            get
            {
                return base.HDMV_typeField;
            }
            set
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HDMVReadOnlyType()
        {
            // Validate throws a LicenseException when no valid license is granted, so a failed
            // check stops construction before initialization runs.
            LicenseManager.Validate(typeof(HDMVReadOnlyType));
            RuntimeInitializer.Initialize();
        }
    }

    [LicenseProvider(typeof(ComponentLicenseProvider))]
    public class BdjoReadOnlyType : Bdjo
    {
        [ReadOnly(true)]
        public override byte BD_J_type
        {
            get
            {
                return base.BD_J_typeField;
            }
            // The value is discarded, so BD_J_type keeps whatever the base field already holds.
            set
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BdjoReadOnlyType()
        {
            LicenseManager.Validate(typeof(BdjoReadOnlyType));
            RuntimeInitializer.Initialize();
        }
    }
}
