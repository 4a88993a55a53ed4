using System;
using System.ComponentModel;
using System.Reflection;
using System.Globalization;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Dorvirel.Tests")]

namespace Dorvirel.ObjectEditorAttributes
{
    public class EnumTypeConverter : EnumConverter
    {
        private Type _enumType;

        public EnumTypeConverter(Type type)
            : base(type)
        {
            _enumType = type;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            return destType == typeof(string);
        }



        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
        {
            // A value with no named member, such as combined flags, shows as its ToString.
            string name = Enum.GetName(_enumType, value);
            if (name == null)
                return value.ToString();
            FieldInfo fi = _enumType.GetField(name);
            DescriptionAttribute dna =
            (DescriptionAttribute)Attribute.GetCustomAttribute(fi, typeof(DescriptionAttribute));

            // Members with no DescriptionAttribute show their plain enum name.
            if (dna != null)
                return dna.Description;
            else
                return value.ToString();
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type srcType)
        {
            return srcType == typeof(string);
        }
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // The text is matched against each description first; if none matches, it is parsed as
            // a member name, and Enum.Parse throws when that also fails.
            foreach (FieldInfo fi in _enumType.GetFields())
            {
                DescriptionAttribute dna = (DescriptionAttribute)Attribute.GetCustomAttribute(fi, typeof(DescriptionAttribute));

                if ((dna != null) && ((string)value == dna.Description))
                    return Enum.Parse(_enumType, fi.Name);
            }

            return Enum.Parse(_enumType, (string)value);
        }
    }


    internal class ArrayTypeConverter : ArrayConverter
    {

             public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            return destType == typeof(string);
        }
             public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
             {

                 // Arrays show only their item count; a null array shows as empty text.
                 if (value == null)
                     return string.Empty;
                 return "Size: " + ((Array)value).Length.ToString() + " item(s)";
             }
    }
}
