/*
 * Builds hardware identification strings from values read once per process through WMI, and a
 * short code derived from MD5 hashes of those values. Ghumx0DlJ, Q43QanCSY, b9SdmSEYI and
 * jtAB59wJk each choose up to four components by their bool arguments and join them with separator
 * strings from KUR06iBkX. lKmHnIWJ6 hashes the same kinds of components instead of joining them.
 * Each component comes from a private reader that queries once, stores the outcome in a static
 * field guarded by a static bool, and returns that stored value on every later call, even when it
 * is empty. No reader lets an exception escape, so a missing class, property or permission gives
 * an empty or fallback component.
 */
using System;
using System.Runtime.CompilerServices;

namespace evdTs8V66RHhJIvoTN {
    /// <summary>
    /// Сбор идентификаторов оборудования компьютера
    /// </summary>
    internal sealed partial class en6Qiwqmc1c9JiYmiJ {

        /// <summary>
        /// Получение строки идентификации оборудования
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string Ghumx0DlJ(bool useFirst, bool useSecond, bool useThird, bool useFourth) {
            string result = null;
            // The bool from icpP2lr3r(756) sets the layout. When it is false, the first two
            // components are optional. When it is true, the first two are not considered and the
            // third block runs whatever useThird says.
            bool skipped = eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.icpP2lr3r(756);
            if (!skipped) {
                // Starting from "" lets the Length checks below decide whether a separator is
                // needed.
                result = "";
                if (useFirst) {
                    // Plain assignment is enough because result is still empty at this point.
                    result = ReadDiskModel();
                }

                if (useSecond) {
                    // A separator goes only between components, never before the first. With
                    // useFirst false and useSecond true, the result starts directly with the value
                    // of ReadMacAddress.
                    if (result.Length > 0)
                        result += eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(78936);
                    result += ReadMacAddress();
                }
            }

            if (skipped || useThird) {
                // Each join uses its own KUR06iBkX id, so the three separators may be different
                // strings.
                if (result.Length > 0)
                    result += eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(78942);
                result += ReadProcessorAndBoard();
            }

            // The fourth component does not depend on the icpP2lr3r check and is added only when
            // useFourth is set.
            if (useFourth) {
                if (result.Length > 0)
                    result += eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(78948);
                result += ReadProcessorId();
            }

            // An empty component adds no text, but the separator before it is still written when
            // earlier text exists. For example, "M", then a separator, then an empty MAC value
            // gives "M" followed by a trailing separator.
            return result;
        }

        /// <summary>
        /// Получение строки идентификации оборудования
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string Q43QanCSY(bool useFirst, bool useSecond, bool useThird, bool useFourth) {
            string result = null;
            // Same layout as Ghumx0DlJ, but the first component comes from ReadDiskSerial, and the
            // check and separators use their own ids.
            bool skipped = eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.icpP2lr3r(760);
            if (!skipped) {
                result = "";
                if (useFirst) {
                    // ReadDiskSerial falls back to a fixed string rather than "" when its source
                    // throws, so this component can be non-empty even on failure.
                    result = ReadDiskSerial();
                }

                if (useSecond) {
                    if (result.Length > 0)
                        result += eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(78954);
                    result += ReadMacAddress();
                }
            }

            if (skipped || useThird) {
                if (result.Length > 0)
                    result += eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(78960);
                // ReadProcessorAndBoard always contains its inner separator once it has been
                // built, so when that build succeeds this component is never empty.
                result += ReadProcessorAndBoard();
            }

            if (useFourth) {
                if (result.Length > 0)
                    result += eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(78966);
                result += ReadProcessorId();
            }

            return result;
        }

        /// <summary>
        /// Получение строки идентификации оборудования
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string b9SdmSEYI(bool useFirst, bool useSecond, bool useThird, bool useFourth) {
            string result = null;
            // Unlike the first two builders, the network part comes from ReadAdapterMacAddress,
            // the third from ReadProcessorBoardAndExtra and the fourth from ReadDiskSerial.
            bool skipped = eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.icpP2lr3r(764);
            if (!skipped) {
                result = "";
                if (useFirst) {
                    result = ReadDiskModel();
                }

                if (useSecond) {
                    if (result.Length > 0)
                        result += eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(78972);
                    // ReadAdapterMacAddress upper-cases text found through its WMI path, so
                    // letters from that path arrive upper case.
                    result += ReadAdapterMacAddress();
                }
            }

            if (skipped || useThird) {
                if (result.Length > 0)
                    result += eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(78978);
                result += ReadProcessorBoardAndExtra();
            }

            if (useFourth) {
                if (result.Length > 0)
                    result += eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(78984);
                // ReadDiskSerial shares one cache with Q43QanCSY, so both builders see the same
                // value within a process.
                result += ReadDiskSerial();
            }

            return result;
        }

        /// <summary>
        /// Получение строки идентификации оборудования
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string jtAB59wJk(bool useFirst, bool useSecond, bool useThird, bool useFourth) {
            string result = null;
            // Same as b9SdmSEYI except that the fourth component is ReadMainboardSerial.
            bool skipped = eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.icpP2lr3r(768);
            if (!skipped) {
                result = "";
                if (useFirst) {
                    result = ReadDiskModel();
                }

                if (useSecond) {
                    if (result.Length > 0)
                        result += eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(78990);
                    result += ReadAdapterMacAddress();
                }
            }

            if (skipped || useThird) {
                if (result.Length > 0)
                    result += eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(78996);
                result += ReadProcessorBoardAndExtra();
            }

            if (useFourth) {
                if (result.Length > 0)
                    result += eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(79002);
                // ReadMainboardSerial returns only the text after the last backslash of the value
                // it reads.
                result += ReadMainboardSerial();
            }

            return result;
        }

        /// <summary>
        /// Получение короткого кода оборудования из хешей его идентификаторов
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string lKmHnIWJ6(bool useFirst, bool useSecond, bool useThird, bool useFourth) {
            string result = null;
            System.Security.Cryptography.MD5 md5 = null;
            byte[] hash = null;
            // Each part of the code is two hash bytes, each formatted with a string from
            // KUR06iBkX, followed by a separator string. A disabled part is instead derived from
            // the text built so far, and a final pair of bytes closes the code.
            bool skipped = eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.icpP2lr3r(772);

            if (!skipped) {
                result = "";
                // Sets a process-wide static flag on RSACryptoServiceProvider before the MD5
                // provider is created. It is not reset afterwards, so it also applies to RSA
                // providers created later in the process.
                System.Security.Cryptography.RSACryptoServiceProvider.UseMachineKeyStore = true;
                md5 = new
                    System.Security.Cryptography.MD5CryptoServiceProvider();

                if (useFirst) {
                    // Text is hashed as its UTF-16 bytes (Encoding.Unicode), so the same value
                    // hashed as UTF-8 would give other bytes. MD5 yields 16 bytes, so every index
                    // used here (0 to 15) is in range.
                    hash = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(ReadDiskModel()));
                    // byte.ToString applies the format string from KUR06iBkX, so the width of each
                    // byte's text depends on that format.
                    result += hash[3].ToString(eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(79008));
                    result += hash[11].ToString(eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(79016));
                    result += eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(79024);
                } else
                    result = eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(79030);
                if (useSecond) {
                    hash = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(ReadAdapterMacAddress()));
                    result += hash[3].ToString(eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(79044));
                    result += hash[11].ToString(eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(79052));
                    result += eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(79060);
                } else {
                    // With useSecond off, the part hashes everything built so far, so it changes
                    // whenever the first part changes. It takes bytes 15 and 7 instead of 3 and
                    // 11.
                    hash = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(result));
                    result += hash[15].ToString(eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(79066));
                    result += hash[7].ToString(eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(79074));
                    result += eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(79082);
                }
                hash = null;
            }
            if (skipped || useThird) {
                if (!skipped)
                    hash = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(ReadProcessorBoardAndExtra()));
                result += hash[3].ToString(eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(79088));
                result += hash[11].ToString(eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(79096));
                result += eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(79104);
            } else {
                // Without useThird the part chains on the text so far again, this time taking
                // bytes 2 and 14.
                hash = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(result));
                result += hash[2].ToString(eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(79110));
                result += hash[14].ToString(eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(79118));
                result += eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(79126);
            }
            if (useFourth) {
                // The fourth part hashes ReadCpuId, not ReadProcessorId as Ghumx0DlJ and Q43QanCSY
                // use.
                hash = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(ReadCpuId()));
                result += hash[3].ToString(eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(79132));
                result += hash[11].ToString(eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(79140));
                result += eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(79148);
            } else {
                // Chained fallback for the fourth part, taking bytes 1 and 9 of the hash of the
                // text so far.
                hash = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(result));
                result += hash[1].ToString(eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(79154));
                result += hash[9].ToString(eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(79162));
                result += eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(79170);
            }

            // The closing pair is always appended and hashes the full result, so every earlier
            // part affects it. With all four flags false, every input is a KUR06iBkX string and no
            // hardware reader is called, so the code depends only on those strings.
            hash = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(result));
            result += hash[1].ToString(eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(79176));
            result += hash[9].ToString(eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(79184));
            return result;
        }

        #region Получение данных для формирования строки идентификации оборудования

        /// <summary>
        /// oqFO7OoZ4 is set before the query runs, so a failure is cached as "" and never retried.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string ReadMainboardSerial() {
            if (oqFO7OoZ4 == false) {
                oqFO7OoZ4 = true;
                try {
                    string value = string.Empty;
                    // Queries the WMI class named by KUR06iBkX(79192) and walks its instances
                    // until one gives a value that passes every discard test.
                    System.Management.ManagementClass managementClass = 
                        new System.Management.ManagementClass(eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(79192));
                    System.Management.ManagementObjectCollection moc =
                        managementClass.GetInstances();
                    foreach (System.Management.ManagementObject mo in moc) {
                        try {
                            // Once value is non-empty, later instances are ignored. A missing
                            // property or a null Value leaves value empty, and the loop moves to
                            // the next instance.
                            if (value == string.Empty)
                                if (mo.Properties[eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(79226)] != null)
                                    if (mo.Properties[eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(79252)].Value != null) {
                                        value = mo.Properties[
                                            eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(79278)].Value.ToString();
                                        // A value that contains the string from KUR06iBkX(79304)
                                        // is discarded.
                                        if (value.Length > 0 && value.IndexOf(
                                            eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(79304)) >= 0)
                                            value = "";
                                           
                                        // The text of a further property is upper-cased before
                                        // IndexOf, so the containment test ignores the case of
                                        // that property's letters. A match discards the value.
                                        if (mo.Properties[eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(79322)] != null)
                                            if (mo.Properties[
                                                eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(79344)].Value != null)
                                                if (mo.Properties[
                                                    eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(79366)].Value.
                                                    ToString().ToUpper().IndexOf(
                                                    eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(79388)) >= 0)
                                                    value = "";
                                        // Two equality tests on another property can also discard
                                        // the value. Each test reads Value.ToString() afresh.
                                        if (mo.Properties[eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(79410)] != null)
                                            if (mo.Properties[
                                                eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(79440)].Value != null) {
                                                if (mo.Properties[
                                                    eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(79470)].Value.ToString() ==
                                                    eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(79500))
                                                    value = "";
                                                if (mo.Properties[
                                                    eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(79510)].Value.ToString() == 
                                                    eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(79540))
                                                    value = "";
                                            }
                                        // break ends the loop at the first surviving value. A
                                        // value that was cleared lets the loop go on to the next
                                        // instance.
                                        if (value.Length == 0)
                                            value = string.Empty;
                                        else
                                            break;
                                    }
                        }
                        catch { }
                    }
                    if (value == string.Empty)
                             value = "";
                    g9V8NLOQp = value;
                    if (g9V8NLOQp.Length > 0) {
                        // Keeps only the text after the last backslash. "A\B\C" becomes "C", and a
                        // value with no backslash is kept unchanged.
                        string[] words = g9V8NLOQp.Split('\\');
                        g9V8NLOQp = words[words.Length - 1];
                    }
                }
                catch {
                    g9V8NLOQp = "";
                }
            }
            return g9V8NLOQp;
        }

        /// <summary>
        /// Same read, discard and trim steps as ReadMainboardSerial, on the class from
        /// KUR06iBkX(79552), cached in khpSlG2pI behind Qi8Wtfrjx. It has no upper-cased
        /// containment test.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string ReadCpuId() {
            if (Qi8Wtfrjx == false) {
                Qi8Wtfrjx = true;
                try {
                    string value = string.Empty;
                    System.Management.ManagementClass managementClass = 
                        new System.Management.ManagementClass(eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(79552));
                    System.Management.ManagementObjectCollection moc =
                        managementClass.GetInstances();
                    foreach (System.Management.ManagementObject mo in moc) {
                        try {
                            if (value == string.Empty)
                                if (mo.Properties[eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(79586)] != null)
                                    if (mo.Properties[eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(79612)].Value != null) {
                                        value = mo.Properties[
                                            eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(79638)].Value.ToString();
                                        // A value that contains the string from KUR06iBkX(79664)
                                        // is dropped, and the next instance is tried.
                                        if (value.Length > 0 && value.IndexOf(
                                            eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(79664)) >= 0)
                                            value = "";
                                        if (mo.Properties[eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(79682)] != null)
                                            if (mo.Properties[
                                                eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(79712)].Value != null) {
                                                if (mo.Properties[
                                                    eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(79742)].Value.ToString() ==
                                                    eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(79772))
                                                    value = "";
                                                if (mo.Properties[
                                                    eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(79782)].Value.ToString() == 
                                                    eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(79812))
                                                    value = "";
                                            }
                                        if (value.Length == 0)
                                            value = string.Empty;
                                        else
                                            break;
                                    }
                        }
                        catch { }
                    }
                    if (value == string.Empty)
                             value = "";
                    khpSlG2pI = value;
                    if (khpSlG2pI.Length > 0) {
                        // Trims to the last backslash-separated segment, as ReadMainboardSerial
                        // does.
                        string[] words = khpSlG2pI.Split('\\');
                        khpSlG2pI = words[words.Length - 1];
                    }
                }
                catch {
                    khpSlG2pI = "";
                }
            }
            return khpSlG2pI;
        }

        /// <summary>
        /// qs is set before the call, so the nested ekHh1yBsNSmSJBtqrS.icpP2lr3r runs at most once
        /// per process.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string ReadDiskSerial() {
            if (qs == false) {
                qs = true;
                try {
                    NPvzS0XY8 = en6Qiwqmc1c9JiYmiJ.ekHh1yBsNSmSJBtqrS.icpP2lr3r();
                }
                catch {
                    // On an exception the cached value becomes the string from KUR06iBkX(79824),
                    // not "".
                    NPvzS0XY8 = eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(79824);
                }
            }
            return NPvzS0XY8;
        }

        /// <summary>
        /// SvpP054f0y is set after the query, but the outer catch still reaches that assignment, so
        /// a failed query is not retried either.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string ReadDiskModel() {
            if (SvpP054f0y == false) {
                try {
                    string value = string.Empty;
                    System.Management.ManagementClass managementClass =
                        new System.Management.ManagementClass(eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(79858));
                    System.Management.ManagementObjectCollection moc =
                        managementClass.GetInstances();
                    // Takes the first instance whose property converts to non-empty text, with no
                    // discard filter. A null Value throws inside the inner try, and that instance
                    // is skipped.
                    foreach (System.Management.ManagementObject mo in moc) {
                        if (value == string.Empty) {
                            try {
                                value = mo.Properties[eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(79892)].Value.ToString();
                                if (value.Length == 0)
                                    value = string.Empty;
                                else
                                    break;
                            }
                            catch { }
                        }
                    }
                    // FBlPPm3T1N is assigned only when the whole query completes. An outer
                    // exception leaves it unchanged.
                    FBlPPm3T1N = value;
                }
                catch { }
                SvpP054f0y = true;
            }
            if (FBlPPm3T1N == string.Empty)
                       FBlPPm3T1N = "";
            return FBlPPm3T1N;
        }

        /// <summary>
        /// Same first-match read as ReadDiskModel, on the class named by KUR06iBkX(79918), cached
        /// in V83PtTe9mI behind awQPESWGvA.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string ReadProcessorId() {
            if (awQPESWGvA == false) {
                string value = string.Empty;
                try {
                    if (value == string.Empty) {
                        System.Management.ManagementClass managementClass = 
                            new System.Management.ManagementClass(eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(79918));
                        System.Management.ManagementObjectCollection moc =
                            managementClass.GetInstances();
                        // Instances whose property is missing or null throw inside the inner try
                        // and are skipped. The first non-empty text ends the loop.
                        foreach (System.Management.ManagementObject mo in moc) {
                            if (value == string.Empty) {
                                try {
                                    string property = mo.Properties[
                                        eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(79960)].Value.ToString();
                                    value = property;
                                    if (value.Length == 0)
                                        value = string.Empty;
                                    else
                                        break;
                                }
                                catch { }
                            }
                        }
                    }
                }
                catch { }
                // value stays "" when the query throws, so the cache is assigned here on every
                // first call, even after a failure.
                V83PtTe9mI = value;
                awQPESWGvA = true;
            }
            if (V83PtTe9mI == string.Empty)
                V83PtTe9mI = "";
            return V83PtTe9mI;
        }

        /// <summary>
        /// Picks the first instance of the class from KUR06iBkX(79988) whose flag property is true
        /// and whose address property is present.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string ReadMacAddress() {
            if (C4dPcXiC4F == false) {
                try {
                    string value = string.Empty;
                    System.Management.ManagementClass managementClass =
                        new System.Management.ManagementClass(eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(79988));
                    System.Management.ManagementObjectCollection moc =
                        managementClass.GetInstances();
                    foreach (System.Management.ManagementObject mo in moc) {
                        // This check sits at the top of the loop, so the loop stops at the first
                        // non-empty value. A value that Replace empties lets the search continue.
                        if (value != string.Empty)
                            break;
                        try {
                            // The flag property is cast to bool. A non-bool value throws, and the
                            // inner catch skips that instance.
                            if (mo[
                                eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(80058)] != null &&
                                (bool)mo[eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(80080)] &&
                                mo[eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(80102)] != null) {
                                value = mo[eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(80126)].ToString();
                                // Removes every occurrence of the string from KUR06iBkX(80150)
                                // from the value.
                                value = value.Replace(eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(80150), "");
                            }
                        }
                        catch { }
                    }
                    YyNP6drHK6 = value;
                }
                catch { }
                // C4dPcXiC4F is set even when the outer query fails, so the value is computed at
                // most once.
                C4dPcXiC4F = true;
            }
            if (YyNP6drHK6 == string.Empty)
                YyNP6drHK6 = "";
            return YyNP6drHK6;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string ReadAdapterMacAddress() {
            // Cached behind qt, which is set after the try, so the value is computed at most once
            // whether or not the query fails.
            if (qt == false) {
                try {
                    // The nested etUGk6T2My702sCle4.KUR06iBkX is tried first. WMI is queried only
                    // when it returns an empty string.
                    string value = en6Qiwqmc1c9JiYmiJ.etUGk6T2My702sCle4.KUR06iBkX();
                    if (value.Length == 0) {
                        value = string.Empty;
                        System.Management.ManagementClass managementClass =
                            new System.Management.ManagementClass(eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(80156));
                        System.Management.ManagementObjectCollection moc =
                            managementClass.GetInstances();
                        foreach (System.Management.ManagementObject mo in moc) {
                            if (value != string.Empty)
                                break;
                            try {
                                // Compared with ReadMacAddress, this also requires the address
                                // text to be non-empty before taking it.
                                if (
                                mo[
                                    eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(80226)] != null &&
                                    (bool)
                                    mo[
                                        eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(80248)] &&
                                    mo[
                                        eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(80270)] != null &&
                                    mo[eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(80294)].
                                        ToString().Length > 0) {
                                    // Upper-casing happens before Replace, so the removed string
                                    // has to match the upper-cased text.
                                    value = mo[eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(80318)].ToString().ToUpper();
                                    value = value.Replace(eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(80342), "");
                                }
                            }
                            catch { }
                        }
                    }
                    // If the nested call throws, the outer catch skips this assignment and
                    // B2fPKKwswu keeps whatever it held.
                    B2fPKKwswu = value;
                }
                catch { }
                qt = true;
            }
            if (B2fPKKwswu == string.Empty)
                       B2fPKKwswu = "";
            return B2fPKKwswu;
        }

        /// <summary>
        /// Joins GetProcessorValue and GetBoardValue with the string from KUR06iBkX(80348), cached
        /// in er8P2U1Y2p behind cWsP99MZ1K.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string ReadProcessorAndBoard() {
            if (cWsP99MZ1K == false) {
                try {
                    // The separator is written even when both parts are empty, so with no
                    // processor or board data the result is just the separator.
                    er8P2U1Y2p = GetProcessorValue() + eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(80348) + GetBoardValue();
                }
                catch { }
                cWsP99MZ1K = true;
            }
            if (er8P2U1Y2p == string.Empty)
                er8P2U1Y2p = "";
            return er8P2U1Y2p;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string ReadProcessorBoardAndExtra() {
            if (qu == false) {
                try {
                    // Shares the processor and board caches with ReadProcessorAndBoard, so
                    // building both strings queries each of those WMI classes only once.
                    // GetExtraValue adds a third part after another separator.
                    IIMPpIhACw = GetProcessorValue() + eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(80354) + GetBoardValue() +
                                 eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(80360) + GetExtraValue();
                }
                catch { }
                qu = true;
            }
            if (IIMPpIhACw == string.Empty)
                IIMPpIhACw = "";
            return IIMPpIhACw;
        }

        /// <summary>
        /// Lazily caches QueryProcessorValue in qv. That query catches every exception, so
        /// ax8PLYuVJ2 is always set after the first call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetProcessorValue() {
            if (ax8PLYuVJ2 == false) {
                qv = QueryProcessorValue();
                ax8PLYuVJ2 = true;
            }
            return qv;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string QueryProcessorValue() {
            try {
                string value = string.Empty;
                System.Management.ManagementClass managementClass =
                    new
                    System.Management.ManagementClass(eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(80366));
                System.Management.ManagementObjectCollection moc =
                    managementClass.GetInstances();
                // Here the property checks run before the value == Empty test. The break after the
                // first non-empty value still gives the same first-match result as the other
                // queries.
                foreach (System.Management.ManagementObject mo in moc) {
                    try {
                        if (mo.Properties[eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(80400)] != null)
                            if (mo.Properties[eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(80418)].Value != null)
                                if (value == string.Empty) {
                                    value = mo.Properties[
                                        eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(80436)].Value.ToString();
                                    if (value.Length == 0)
                                        value = string.Empty;
                                    else
                                        break;
                                }
                    }
                    catch { }
                }
                if (value == string.Empty)
                         value = "";
                return value;
            }
            catch {
                // Any failure in creating the class or listing its instances yields "", so callers
                // never see an exception.
                return "";
            }
        }

        /// <summary>
        /// Same lazy cache as GetProcessorValue, storing QueryBoardValue in qw behind ZsTPnIl6bu.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetBoardValue() {
            if (ZsTPnIl6bu == false) {
                qw = QueryBoardValue();
                ZsTPnIl6bu = true;
            }
            return qw;
        }

        /// <summary>
        /// Returns the first non-empty property text from the class named by KUR06iBkX(80454), or
        /// "" when no instance has one or the query fails.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string QueryBoardValue() {
            try {
                string value = string.Empty;
                System.Management.ManagementClass managementClass =
                    new System.Management.ManagementClass(eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(80454));
                System.Management.ManagementObjectCollection moc =
                    managementClass.GetInstances();
                foreach (System.Management.ManagementObject mo in moc) {
                    try {
                        if (value == string.Empty)
                            if (mo.Properties[eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(80488)] != null)
                                if (mo.Properties[eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(80516)].Value != null) {
                                    value = mo.Properties[
                                        eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(80544)].Value.ToString();
                                    if (value.Length == 0)
                                        value = string.Empty;
                                    else
                                        break;
                                }
                    }
                    catch { }
                }
                if (value == string.Empty)
                    value = "";
                return value;
            }
            catch {
                return "";
            }
        }

        /// <summary>
        /// Lazy cache of QueryExtraValue in BaqPjn2sVS behind crCPwfXlLB. Only
        /// ReadProcessorBoardAndExtra calls it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetExtraValue() {
            if (crCPwfXlLB == false) {
                BaqPjn2sVS = QueryExtraValue();
                crCPwfXlLB = true;
            }
            return BaqPjn2sVS;
        }

        /// <summary>
        /// Same first-match query as QueryBoardValue, against the class from KUR06iBkX(80572).
        /// Instances that throw are skipped by the inner catch.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string QueryExtraValue() {
            try {
                string value = string.Empty;
                System.Management.ManagementClass managementClass =
                    new System.Management.ManagementClass(eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(80572));
                System.Management.ManagementObjectCollection moc =
                    managementClass.GetInstances();
                foreach (System.Management.ManagementObject mo in moc) {
                    try {
                        if (value == string.Empty)
                            if (mo.Properties[eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(80606)] != null)
                                if (mo.Properties[eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(80634)].Value != null) {
                                    value = mo.Properties[
                                        eAQYnlhIjY87xrwQGH.eWtrw3JMqBUEe5s2RH.KUR06iBkX(80662)].Value.ToString();
                                    if (value.Length == 0)
                                        value = string.Empty;
                                    else
                                        break;
                                }
                    }
                    catch { }
                }
                if (value == string.Empty)
                    value = "";
                return value;
            }
            catch {
                return "";
            }
        }

        #endregion
    }
}
