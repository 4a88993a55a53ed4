/*
 * Builds machine identifier strings from system values that are read mostly through WMI
 * (System.Management). Four entry points take the same four flags. Three of them join the selected
 * components with separators, and GetHashedIdentifier turns each component into two bytes of an
 * MD5 hash and chains further hashes over its own growing output. Each component comes from a
 * private getter that keeps its answer in a static field guarded by a boolean flag field, so the
 * query runs on the first call and later calls return the stored string. Query failures are
 * swallowed and yield an empty string or a fixed fallback string.
 */
using System;
using System.Management;
using System.Security.Cryptography;
using System.Text;

namespace e8Y0uABwPmIKwaH3bW
{
    internal sealed partial class eOj1Cux2fyN3EM27bh
    {
        #region Main
        /// <summary>
        /// Get a concatenated string from the selected system identifiers
        /// </summary>
        /// <param name="uses_UUID">Use System UUID</param>
        /// <param name="uses_MachineGUID">Use MachineGUID</param>
        /// <param name="uses_MACAddr">Use MAC address of the Network card(s)</param>
        /// <param name="uses_MotherboardSerial">Use Motherboard Serialnumber</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static string GetIdentifier(bool uses_UUID, bool uses_MachineGUID, bool uses_MACAddr, bool uses_MotherboardSerial)
        {
            // Guard step: when escfZ5regnyCNJdaXH.UEnw1WuYV returns true for this key, the method
            // throws NullReferenceException before reading any component.
            if (euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.UEnw1WuYV(0x344))
                throw new NullReferenceException();
            // Starts empty so the Length checks below can tell whether a separator is needed.
            string result = "";

            // The first selected component is assigned rather than appended, because result is
            // still empty here.
            if (uses_UUID)
            {
                result = eOj1Cux2fyN3EM27bh.GetProviderId();
            }
            if (uses_MachineGUID)
            {
                // A separator is added only when something precedes it. If uses_UUID is false or
                // GetProviderId returned "", the adapter value is placed with no leading
                // separator.
                if (result.Length > 0) result += euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x66E4);

                // Despite the parameter name, this slot is filled from GetAdapterAddress.
                result += eOj1Cux2fyN3EM27bh.GetAdapterAddress();
            }
            if (uses_MACAddr)
            {
                if (result.Length > 0) result += euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x66EA);
                // Adds the cached pair of the first and second components, joined by their own
                // separator.
                result += eOj1Cux2fyN3EM27bh.GetCombinedPairId();
            }
            if (uses_MotherboardSerial)
            {
                if (result.Length > 0) result += euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x66F0);

                // Adds the value from GetSecondWmiValue. If every selected component is empty, the
                // method returns "".
                result += eOj1Cux2fyN3EM27bh.GetSecondWmiValue();
            }
            return result;
        }

        /// <summary>
        /// Get a concatenated string from the selected system identifiers
        /// </summary>
        /// <param name="uses_UUID">Use System UUID</param>
        /// <param name="uses_MachineGUID">Use MachineGUID</param>
        /// <param name="uses_MACAddr">Use MAC address of the Network card(s)</param>
        /// <param name="uses_MotherboardSerial">Use Motherboard Serialnumber</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static string GetIdentifierAlternate(bool uses_UUID, bool uses_MachineGUID, bool uses_MACAddr, bool uses_MotherboardSerial)
        {
            // Same guard as GetIdentifier, with a different key.
            if (euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.UEnw1WuYV(0x348))
                throw new NullReferenceException();
            string result = "";

            if (uses_UUID)
            {
                // Differs from GetIdentifier in every slot: here the first slot uses
                // GetFirstWmiValue instead of GetProviderId.
                result = eOj1Cux2fyN3EM27bh.GetFirstWmiValue();
            }
            if (uses_MachineGUID)
            {
                if (result.Length > 0) result += euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x66F6);

                // Uses GetPreferredAdapterAddress, which tries eVt6yg8aulaESTUa86.Dlgcjtlr8()
                // before its WMI fallback.
                result += eOj1Cux2fyN3EM27bh.GetPreferredAdapterAddress();
            }
            if (uses_MACAddr)
            {
                if (result.Length > 0) result += euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x66FC);
                // Uses the triple of the first, second and third components, not the pair used by
                // GetIdentifier.
                result += eOj1Cux2fyN3EM27bh.GetCombinedTripleId();
            }
            if (uses_MotherboardSerial)
            {
                if (result.Length > 0) result += euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x6702);

                // The last slot reuses GetProviderId, so the cached value that GetIdentifier puts
                // first appears last here.
                result += eOj1Cux2fyN3EM27bh.GetProviderId();
            }
            return result;
        }

        /// <summary>
        /// Get a concatenated string from the selected system identifiers
        /// </summary>
        /// <param name="uses_UUID">Use System UUID</param>
        /// <param name="uses_MachineGUID">Use MachineGUID</param>
        /// <param name="uses_MACAddr">Use MAC address of the Network card(s)</param>
        /// <param name="uses_MotherboardSerial">Use Motherboard Serialnumber</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static string GetIdentifierExtended(bool uses_UUID, bool uses_MachineGUID, bool uses_MACAddr, bool uses_MotherboardSerial)
        {
            // Same guard pattern, with a different key.
            if (euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.UEnw1WuYV(0x34C))
                throw new NullReferenceException();
            string result = "";

            if (uses_UUID)
            {
                // Matches GetIdentifierAlternate in the first three slots; only the last slot
                // differs.
                result = eOj1Cux2fyN3EM27bh.GetFirstWmiValue();
            }
            if (uses_MachineGUID)
            {
                if (result.Length > 0) result += euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x6708);

                result += eOj1Cux2fyN3EM27bh.GetPreferredAdapterAddress();
            }
            if (uses_MACAddr)
            {
                if (result.Length > 0) result += euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x670E);

                result += eOj1Cux2fyN3EM27bh.GetCombinedTripleId();
            }
            if (uses_MotherboardSerial)
            {
                if (result.Length > 0) result += euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x6714);

                // The last slot comes from GetFilteredIdPrimary. That getter returns only the text
                // after the final backslash of the accepted value.
                result += eOj1Cux2fyN3EM27bh.GetFilteredIdPrimary();
            }
            return result;
        }

        /// <summary>
        /// Get an identifier built from MD5 hashes of the selected system identifiers
        /// </summary>
        /// <param name="uses_UUID">Use System UUID</param>
        /// <param name="uses_MachineGUID">Use MachineGUID</param>
        /// <param name="uses_MACAddr">Use MAC address of the Network card(s)</param>
        /// <param name="uses_MotherboardSerial">Use Motherboard Serialnumber</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static string GetHashedIdentifier(bool uses_UUID, bool uses_MachineGUID, bool uses_MACAddr, bool uses_MotherboardSerial)
        {
            // Same guard pattern as the concatenating variants.
            if (euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.UEnw1WuYV(0x350))
                throw new NullReferenceException();
            string result = "";
            // Sets a static, process-wide switch. It affects RSACryptoServiceProvider instances
            // created afterwards anywhere in the process, not only here.
            System.Security.Cryptography.RSACryptoServiceProvider.UseMachineKeyStore = true;
            // A single MD5 instance serves every hash below. Each digest is 16 bytes, so the
            // indexes 0 to 15 used below stay in range.
            System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            // Each selected component contributes hash bytes 3 and 11 of the MD5 digest of its
            // UTF-16 (Encoding.Unicode) bytes, each formatted with the format string from
            // Dlgcjtlr8, followed by a suffix string. A deselected component instead contributes
            // bytes of a hash of the output built so far.
            if (uses_UUID)
            {
                // An empty component still hashes, because MD5 of zero bytes is a fixed digest, so
                // a failed query gives a constant contribution rather than an error.
                byte[] hash = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(eOj1Cux2fyN3EM27bh.GetFirstWmiValue()));
                result += hash[3].ToString(euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x671A)) +
                         hash[11].ToString(euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x6722)) + euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x672A);
            }
            else
            {
                // With the first flag off, the output starts from a fixed string instead of hash
                // bytes, so later chained hashes have a non-empty seed.
                result = euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x6730);
            }
            if (uses_MachineGUID)
            {
                byte[] hash = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(eOj1Cux2fyN3EM27bh.GetPreferredAdapterAddress()));
                result += hash[3].ToString(euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x673E)) +
                         hash[11].ToString(euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x6746)) + euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x674E);
            }
            else
            {
                // Deselected case: hashes the current result and takes bytes 15 and 7. The output
                // therefore depends on the order of the steps before it. For example, the flags
                // (true, false, …) and (false, false, …) produce different seeds and so different
                // bytes here.
                byte[] hash = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(result));
                result += hash[15].ToString(euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x6754)) +
                         hash[7].ToString(euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x675C)) + euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x6764);
            }
            if (uses_MACAddr)
            {
                byte[] hash = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(eOj1Cux2fyN3EM27bh.GetCombinedTripleId()));
                result += hash[3].ToString(euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x676A)) +
                         hash[11].ToString(euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x6772)) +
                         euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x677A);
            }
            else
            {
                // Deselected case for the third flag: the same chaining over the current result,
                // with bytes 2 and 14.
                byte[] hash = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(result));
                result += hash[2].ToString(euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x6780)) +
                         hash[14].ToString(euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x6788)) + euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x6790);
            }
            if (uses_MotherboardSerial)
            {
                // The last component comes from GetFilteredIdSecondary, which has its own cache,
                // separate from GetFilteredIdPrimary.
                byte[] hash = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(eOj1Cux2fyN3EM27bh.GetFilteredIdSecondary()));
                result += hash[3].ToString(euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x6796)) +
                         hash[11].ToString(euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x679E)) + euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x67A6);
            }
            else
            {
                // Deselected case for the last flag: chained hash over the current result, with
                // bytes 1 and 9.
                byte[] hash = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(result));
                result += hash[1].ToString(euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x67AC)) +
                         hash[9].ToString(euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x67B4)) + euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x67BC);
            }

            // A final hash covers the whole assembled string. Its bytes 1 and 9 are always
            // appended, whatever the flags, so every output ends with these two formatted bytes.
            byte[] hash2 = md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(result));
            result += hash2[1].ToString(euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x67C2));
            result += hash2[9].ToString(euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x67CA));

            return result;
        }
        #endregion


        #region Internal method
        /// <summary>
        /// Gets a filtered value from the first WMI instance that passes every rejection test, and
        /// caches it behind urX8qPLrs.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetFilteredIdPrimary()
        {
            // The flag is set before the query starts. If the query fails, the catch stores "" and
            // later calls return that "" without retrying.
            if (urX8qPLrs == false)
            {
                urX8qPLrs = true;
                try
                {
                    string result = string.Empty;

                    // Enumerates every instance of the WMI class named by Dlgcjtlr8(0x67D2). The
                    // two calls can throw, and the outer catch turns that into an empty cached
                    // value.
                    System.Management.ManagementClass mngmtClass = new System.Management.ManagementClass(euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x67D2));
                    System.Management.ManagementObjectCollection moc = mngmtClass.GetInstances();

                    foreach (System.Management.ManagementObject mo in moc)
                    {
                        // Any exception while reading one instance is swallowed, so the loop moves
                        // on to the next instance.
                        try
                        {
                            if (result == string.Empty)
                            {
                                if (mo.Properties[euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x67F4)] != null &&
                                    mo.Properties[euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x680E)].Value != null)
                                {
                                    // Candidate value. It is kept only if none of the checks below
                                    // clears it.
                                    result = mo.Properties[euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x6828)].Value.ToString();
                                    if (result.Length > 0)
                                    {
                                        // Rejects a candidate that contains the substring from
                                        // Dlgcjtlr8(0x6842).
                                        if (result.IndexOf(euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x6842)) >= 0)
                                        {
                                            result = "";
                                        }
                                    }

                                    if (mo.Properties[euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x6854)] != null &&
                                        mo.Properties[euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x686A)].Value != null)
                                    {
                                        // Rejects the candidate when another property,
                                        // upper-cased, contains the string from Dlgcjtlr8(0x6896).
                                        if (mo.Properties[euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x6880)].Value.ToString().ToUpper().IndexOf(euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x6896)) >= 0)
                                        {
                                            result = "";
                                        }
                                    }

                                    if (mo.Properties[euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x68AC)] != null &&
                                        mo.Properties[euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x68CA)].Value != null)
                                    {
                                        // Two exact-match tests on one more property. A match with
                                        // either string clears the candidate.
                                        if (mo.Properties[euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x68E8)].Value.ToString() == euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x6906))
                                        {
                                            result = "";
                                        }

                                        if (mo.Properties[euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x6910)].Value.ToString() == euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x692E))
                                        {
                                            result = "";
                                        }
                                    }

                                    // A cleared candidate lets the loop try the next instance. A
                                    // surviving one ends the search.
                                    if (result.Length == 0)
                                    {
                                        result = string.Empty;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        catch
                        { }
                    }
                    if (result == string.Empty) { result = ""; }
                    QaR2S06HF = result;
                    if (QaR2S06HF.Length > 0)
                    {
                        // Keeps only the text after the last backslash. For example, "A\B\C"
                        // becomes "C", and a value without a backslash stays unchanged.
                        string[] tmparry = QaR2S06HF.Split('\\');
                        QaR2S06HF = tmparry[tmparry.Length - 1];
                    }
                }
                catch
                {
                    QaR2S06HF = "";
                }
            }
            return QaR2S06HF;
        }

        /// <summary>
        /// Same filtering scheme as GetFilteredIdPrimary, but with its own WMI class, strings and
        /// cache fields (LlhGPEl2b, pmIDYyYZT). The two results are computed independently.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetFilteredIdSecondary()
        {
            // The flag is set first, so a failed attempt is cached as "" and is not retried.
            if (LlhGPEl2b == false)
            {
                LlhGPEl2b = true;
                try
                {
                    string result = string.Empty;

                    System.Management.ManagementClass mngmtClass = new System.Management.ManagementClass(euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x693A));
                    System.Management.ManagementObjectCollection moc = mngmtClass.GetInstances();

                    foreach (System.Management.ManagementObject mo in moc)
                    {
                        // Exceptions from a single instance are ignored and the next instance is
                        // tried.
                        try
                        {
                            if (result == string.Empty)
                            {
                                if (mo.Properties[euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x695C)] != null &&
                                    mo.Properties[euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x6976)].Value != null)
                                {
                                    result = mo.Properties[euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x6990)].Value.ToString();
                                    if (result.Length > 0)
                                    {
                                        // Rejects a candidate that contains the substring from
                                        // Dlgcjtlr8(0x69AA).
                                        if (result.IndexOf(euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x69AA)) >= 0)
                                        {
                                            result = "";
                                        }
                                    }

                                    if (mo.Properties[euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x69BC)] != null &&
                                        mo.Properties[euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x69DA)].Value != null)
                                    {
                                        // A candidate that exactly matches either of the strings
                                        // from Dlgcjtlr8(0x6A16) or Dlgcjtlr8(0x6A3E) on this
                                        // property is cleared.
                                        if (mo.Properties[euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x69F8)].Value.ToString() == euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x6A16))
                                        {
                                            result = "";
                                        }

                                        if (mo.Properties[euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x6A20)].Value.ToString() == euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x6A3E))
                                        {
                                            result = "";
                                        }
                                    }

                                    // An empty candidate continues the loop; a non-empty one stops
                                    // it at the first accepted instance.
                                    if (result.Length == 0)
                                    {
                                        result = string.Empty;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        catch
                        { }
                    }

                    if (result == string.Empty)
                    {
                        result = "";
                    }

                    pmIDYyYZT = result;
                    if (pmIDYyYZT.Length > 0)
                    {
                        // Strips everything up to and including the last backslash, in the same
                        // way as the primary variant.
                        string[] tmparry = pmIDYyYZT.Split('\\');
                        pmIDYyYZT = tmparry[tmparry.Length - 1];
                    }
                }
                catch
                {
                    pmIDYyYZT = "";
                }
            }
            return pmIDYyYZT;
        }

        /// <summary>
        /// Returns the value from eJUjSWvdxUbsUCv0qp.UEnw1WuYV(), computed on the first call and
        /// cached in dz.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetProviderId()
        {
            if (cs5wtLvXd3 == false)
            {
                // Marked done before the call, so a throwing call is not retried: the fallback
                // stays cached.
                cs5wtLvXd3 = true;
                try
                {
                    dz = eOj1Cux2fyN3EM27bh.eJUjSWvdxUbsUCv0qp.UEnw1WuYV();
                }
                catch
                {
                    // If the call throws, a fixed string from Dlgcjtlr8(0x6A4A) replaces it, so
                    // callers get a constant rather than an exception.
                    dz = euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x6A4A);
                }
            }
            return dz;
        }

        /// <summary>
        /// Reads one property from the first instance of a WMI class whose value is non-empty, and
        /// caches the result in hoRwwMaPxo.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetFirstWmiValue()
        {
            if (RC4wcTuNHk == false)
            {
                try
                {
                    string result = string.Empty;

                    System.Management.ManagementClass mngmtClass = new System.Management.ManagementClass(euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x6A6C));
                    System.Management.ManagementObjectCollection moc = mngmtClass.GetInstances();

                    foreach (System.Management.ManagementObject mo in moc)
                    {
                        if (result == string.Empty)
                        {
                            // A missing property or a null Value throws here. The exception is
                            // swallowed and the next instance is tried.
                            try
                            {
                                result = mo.Properties[euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x6A8E)].Value.ToString();
                                if (result.Length == 0)
                                {
                                    result = string.Empty;
                                }
                                else
                                {
                                    break;
                                }
                            }
                            catch
                            { }
                        }
                    }
                    // If GetInstances or enumeration throws before this assignment, hoRwwMaPxo
                    // keeps whatever value it held before.
                    hoRwwMaPxo = result;
                }
                catch
                {
                }
                RC4wcTuNHk = true;
            }

            if (hoRwwMaPxo == string.Empty) { hoRwwMaPxo = ""; }
            return hoRwwMaPxo;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetSecondWmiValue()
        {
            // Same read-first-non-empty-property scheme as GetFirstWmiValue, but for the class
            // from Dlgcjtlr8(0x6AA8), cached in ea.
            if (XaswPYMkhr == false)
            {
                string result = string.Empty;
                try
                {
                    if (result == string.Empty)
                    {
                        System.Management.ManagementClass mngmtClass = new System.Management.ManagementClass(euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x6AA8));
                        System.Management.ManagementObjectCollection moc = mngmtClass.GetInstances();

                        foreach (System.Management.ManagementObject mo in moc)
                        {
                            if (result == string.Empty)
                            {
                                try
                                {
                                    // Reads the property named by Dlgcjtlr8(0x6AD2). A null Value
                                    // throws and is skipped by the catch.
                                    string temp = mo.Properties[euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x6AD2)].Value.ToString();
                                    result = temp;
                                    if (result.Length == 0)
                                    {
                                        result = string.Empty;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                                catch
                                { }
                            }
                        }
                    }
                }
                catch
                {
                }

                ea = result;
                // Set after the cache field, so the next call takes the cached path.
                XaswPYMkhr = true;
            }

            if (ea == string.Empty) { ea = ""; }
            return ea;
        }

        /// <summary>
        /// Takes a value from the first WMI instance whose boolean property is true and whose value
        /// property is present, strips a substring from it, and caches the result in nyswTkInOo.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetAdapterAddress()
        {
            if (FZlwmQbmYC == false)
            {
                try
                {
                    string result = string.Empty;

                    System.Management.ManagementClass mc = new System.Management.ManagementClass(euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x6AEE));

                    System.Management.ManagementObjectCollection moc = mc.GetInstances();

                    foreach (System.Management.ManagementObject mo in moc)
                    {
                        // Stops the scan once a non-empty value has been captured. Later instances
                        // are not examined.
                        if (result != string.Empty) break;
                        try
                        {
                            // The (bool) cast throws if that property holds a non-boolean value.
                            // The catch then skips the instance.
                            if (mo[euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x6B34)] != null &&
                                (bool)mo[euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x6B4A)] == true && mo[euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x6B60)] != null)
                            {
                                result = mo[euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x6B78)].ToString();

                                // Removes every occurrence of the string from Dlgcjtlr8(0x6B90).
                                // If nothing remains, result is "" and the scan continues.
                                result = result.Replace(euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x6B90), "");
                            }
                        }
                        catch
                        { }
                    }
                    // Skipped when the query throws, leaving nyswTkInOo as it was. The flag is
                    // still set just below.
                    nyswTkInOo = result;
                }
                catch
                {
                }
                FZlwmQbmYC = true;
            }

            if (nyswTkInOo == string.Empty) { nyswTkInOo = ""; }
            return nyswTkInOo;
        }

        /// <summary>
        /// Like GetAdapterAddress, but it first asks eVt6yg8aulaESTUa86.Dlgcjtlr8() and uses WMI
        /// only when that call returns an empty string.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetPreferredAdapterAddress()
        {
            if (VxpwUpKm3l == false)
            {
                try
                {
                    // If this call throws, the WMI fallback is skipped as well and HbBwsdUQYM
                    // keeps its previous value.
                    string result = eOj1Cux2fyN3EM27bh.eVt6yg8aulaESTUa86.Dlgcjtlr8();
                    if (result.Length == 0)
                    {
                        result = string.Empty;
                        System.Management.ManagementClass mc = new System.Management.ManagementClass(euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x6B96));

                        System.Management.ManagementObjectCollection moc = mc.GetInstances();

                        foreach (System.Management.ManagementObject mo in moc)
                        {
                            if (result != string.Empty) break;
                            try
                            {
                                // Besides the tests in GetAdapterAddress, this requires the value
                                // to be non-empty before it is taken.
                                if (mo[euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x6BDC)] != null &&
                                    (bool)mo[euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x6BF2)] == true && mo[euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x6C08)] != null &&
                                    mo[euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x6C20)].ToString().Length > 0
                                    )
                                {
                                    // Upper-cases the value before stripping, so the result has
                                    // one casing regardless of how WMI reports it.
                                    result = mo[euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x6C38)].ToString().ToUpper();
                                    result = result.Replace(euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x6C50), "");
                                }
                            }
                            catch
                            { }
                        }
                    }
                    // Stores either the first call's non-empty answer or the WMI result, which may
                    // be "".
                    HbBwsdUQYM = result;

                }
                catch
                {
                }
                VxpwUpKm3l = true;
            }

            if (HbBwsdUQYM == string.Empty) { HbBwsdUQYM = ""; }
            return HbBwsdUQYM;
        }

        /// <summary>
        /// Joins the first and second cached components with a separator, even when either is
        /// empty. The result is cached in webwAhhrtb.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetCombinedPairId()
        {
            if (eb == false)
            {
                try
                {
                    // Both component getters cache separately, so this shares their query results
                    // with GetCombinedTripleId.
                    webwAhhrtb = GetCachedFirstComponent() + euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x6C56) +
                                GetCachedSecondComponent();
                }
                catch
                {
                }
                eb = true;
            }

            if (webwAhhrtb == string.Empty) { webwAhhrtb = ""; }
            return webwAhhrtb;
        }

        /// <summary>
        /// Joins the first, second and third cached components, with a separator after each of the
        /// first two, and caches the result in BoxwEMII3G.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetCombinedTripleId()
        {
            if (g2Mwf69db5 == false)
            {
                try
                {
                    // If every component is empty, the result is the two separators alone, not "".
                    BoxwEMII3G = GetCachedFirstComponent() + euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x6C5C) + GetCachedSecondComponent() + euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x6C62) + GetCachedThirdComponent();
                }
                catch
                {
                }
                g2Mwf69db5 = true;
            }

            if (BoxwEMII3G == string.Empty) { BoxwEMII3G = ""; }
            return BoxwEMII3G;
        }

        /// <summary>
        /// Lazy cache for QueryFirstComponent. QueryFirstComponent never throws, so the flag is
        /// always set on the first call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetCachedFirstComponent()
        {
            if (GBLwatCfJd == false)
            {
                i43winjuqm = QueryFirstComponent();
                GBLwatCfJd = true;
            }
            return i43winjuqm;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string QueryFirstComponent()
        {
            // Returns the first non-empty value of one property across the instances of the class
            // from Dlgcjtlr8(0x6C68). It returns "" when there is none or when the query fails.
            try
            {
                string result = string.Empty;

                ManagementClass mngmtClass = new System.Management.ManagementClass(euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x6C68));
                ManagementObjectCollection moc = mngmtClass.GetInstances();

                foreach (ManagementObject mo in moc)
                {
                    // A failure while reading one instance only skips that instance.
                    try
                    {
                        if (mo.Properties[euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x6C8A)] != null &&
                             mo.Properties[euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x6C9C)].Value != null)
                        {
                            if (result == string.Empty)
                            {
                                result = mo.Properties[euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x6CAE)].Value.ToString();

                                if (result.Length == 0)
                                {
                                    result = string.Empty;
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                    }
                    catch
                    { }
                }

                if (result == string.Empty) { result = ""; }
                return result;
            }
            catch
            {
                // The outer catch covers class creation and GetInstances, so callers never see an
                // exception from this method.
                return "";
            }
        }

        /// <summary>
        /// Lazy cache for QuerySecondComponent, shared by GetCombinedPairId and
        /// GetCombinedTripleId.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetCachedSecondComponent()
        {
            if (ec == false)
            {
                vrPw1t6LMJ = QuerySecondComponent();
                ec = true;
            }
            return vrPw1t6LMJ;
        }

        /// <summary>
        /// Same first-non-empty-value scan as QueryFirstComponent, over the class from
        /// Dlgcjtlr8(0x6CC0).
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string QuerySecondComponent()
        {
            try
            {
                string result = string.Empty;

                ManagementClass mngmtClass = new System.Management.ManagementClass(euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x6CC0));
                ManagementObjectCollection moc = mngmtClass.GetInstances();

                foreach (ManagementObject mo in moc)
                {
                    try
                    {
                        // The empty check, the property lookup and the null test are combined into
                        // one condition. An instance that fails any of them is passed over.
                        if (result == string.Empty &&
                           mo.Properties[euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x6CE2)] != null
                          && mo.Properties[euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x6CFE)].Value != null)
                        {
                            result = mo.Properties[euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x6D1A)].Value.ToString();

                            if (result.Length == 0)
                            {
                                result = string.Empty;
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                    catch
                    { }
                }

                if (result == string.Empty) { result = ""; }
                return result;
            }
            catch
            {
                // Any failure in creating or enumerating the class returns "" instead of throwing.
                return "";
            }
        }

        /// <summary>
        /// Lazy cache for QueryThirdComponent, used only by GetCombinedTripleId.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetCachedThirdComponent()
        {
            if (ZHAw6i75Gy == false)
            {
                ew6wWqfTuh = QueryThirdComponent();
                ZHAw6i75Gy = true;
            }
            return ew6wWqfTuh;
        }

        /// <summary>
        /// Same first-non-empty-value scan, over the class from Dlgcjtlr8(0x6D36).
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string QueryThirdComponent()
        {
            try
            {
                string result = string.Empty;

                System.Management.ManagementClass mngmtClass = new ManagementClass(euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x6D36));
                ManagementObjectCollection moc = mngmtClass.GetInstances();

                foreach (ManagementObject mo in moc)
                {
                    try
                    {
                        // The Value null test comes after the lookup, so an instance whose
                        // property exists but has a null value is skipped without throwing.
                        if (result == string.Empty &&
                           mo.Properties[euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x6D58)] != null
                          && mo.Properties[euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x6D74)].Value != null)
                        {
                            result = mo.Properties[euocZeaTqrofYprxfY.escfZ5regnyCNJdaXH.Dlgcjtlr8(0x6D90)].Value.ToString();

                            if (result.Length == 0)
                            {
                                result = string.Empty;
                            }
                            else
                            {
                                // The first non-empty value wins, and the instances after it are
                                // not read.
                                break;
                            }
                        }
                    }
                    catch
                    { }
                }

                if (result == string.Empty) { result = ""; }
                return result;
            }
            catch
            {
                // Returns "", which GetCombinedTripleId then joins with the separators unchanged.
                return "";
            }
        }
        #endregion Internal methods

    }
}
