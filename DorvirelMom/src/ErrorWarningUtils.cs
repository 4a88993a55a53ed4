/*
 * Classifies an object graph of boolean flags as error, warning or mixed, and builds instances
 * whose writable boolean properties are all set to one value. Determine reads true as error and
 * false as warning, then recurses through writable properties found with TypeDescriptor;
 * CreateWithAllFlags walks those same properties to fill them.
 */
using System;
using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace Dorvirel.Mom
{
    internal static class ErrorWarningUtils
    {
        /// <summary>
        /// エラーか警告か同定する
        /// </summary>
        public static ErrorOrWarning Determine(object e)
        {
            // A null value, including a null property value, counts as an error.
            if (e == null)
            {
                return ErrorOrWarning.error;
            }
            else if (e.GetType().Equals(typeof(bool)))
            {
                if ((bool)e == false)
                {
                    return ErrorOrWarning.warning;
                }
                return ErrorOrWarning.error;
            }
            else
            {
                // A non-bool object is judged by recursively classifying each writable property
                // and combining the results.
                PropertyDescriptorCollection pc = TypeDescriptor.GetProperties(e);
                bool atLeastOneError = false; //エラーが一つ以上ある場合true
                bool allError = true;//全部の項目がエラー、falseの場合はmixedを返す
                foreach (PropertyDescriptor p in pc)
                {
                    if (!p.IsReadOnly)
                    {
                        var ew = Determine(p.GetValue(e));
                        switch (ew)
                        {
                            case ErrorOrWarning.error:
                                atLeastOneError = true;
                                break;
                            case ErrorOrWarning.mixed: //mixedが返ってきた場合は、それ以上調査を続けなくても、循環呼び出すうえでmixedと確定
                                return ErrorOrWarning.mixed;
                            case ErrorOrWarning.warning:
                                allError = false;
                                break;
                            default:
                                break;
                        }
                    }
                }
                // Example: {A=true, B=false} sets atLeastOneError and clears allError, giving
                // mixed; {A=true, B=true} gives error; an object with no writable properties gives
                // warning.
                if (!atLeastOneError) //エラーが一つもない場合は警告
                {
                    return ErrorOrWarning.warning;
                }
                if (allError) //警告が一つもない場合はエラー
                {
                    return ErrorOrWarning.error;
                }
                //ここまで着た場合は、エラーと警告が混在
                return ErrorOrWarning.mixed;
            }
        }
        public static object CreateWithAllFlags(Type e, bool setE)
        {
            PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(e);
            // The type needs a public parameterless constructor.
            object newobj = Activator.CreateInstance(e);
            foreach (PropertyDescriptor pd in pdc)
            {
                if (!pd.IsReadOnly)
                {
                    // The runtime type of each writable property's value after construction
                    // decides between setting the flag and recursing, so those values must be
                    // non-null.
                    if (pd.GetValue(newobj).GetType().Equals(typeof(bool)))
                    {
                        pd.SetValue(newobj, setE);
                    }
                    else
                    {
                        // Nested objects are replaced by fresh instances of their runtime type,
                        // filled the same way.
                        pd.SetValue(newobj, CreateWithAllFlags(pd.GetValue(newobj).GetType(), setE));
                    }
                }
            }
            return newobj;
        }
    }
}
