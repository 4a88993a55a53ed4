using System;
using System.ComponentModel;
using Dorvirel.ObjectEditorAttributes;
using Xunit;

namespace Dorvirel.Tests
{
    public class TypeConvertersTests
    {
        [Flags]
        public enum Sides
        {
            [Description("Left side")]
            Left = 1,
            Right = 2
        }

        [Fact]
        public void TheGridShowsCombinedFlagsAndNullArrays()
        {
            var enumConverter = new EnumTypeConverter(typeof(Sides));
            // A single flag shows its Description.
            Assert.Equal("Left side", enumConverter.ConvertToString(Sides.Left));
            // Combined flags show member names joined by ", ", not their descriptions.
            Assert.Equal("Left, Right", enumConverter.ConvertToString(Sides.Left | Sides.Right));

            var arrayConverter = new ArrayTypeConverter();
            Assert.Equal("Size: 2 item(s)", arrayConverter.ConvertToString(new int[2]));
            // A null array shows as an empty string instead of throwing.
            Assert.Equal("", arrayConverter.ConvertToString(null));
        }
    }
}
