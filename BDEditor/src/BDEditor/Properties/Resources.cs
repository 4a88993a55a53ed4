namespace BDEditor.Properties
{
    /// <summary>
    /// The texts the program uses: the defaults of a project's settings.
    /// </summary>
    internal static class Resources
    {
        internal static string BBProjectSettings { get { return ""; } }
        internal static string BBProjectSettings_BBProjectSettings_ { get { return "US"; } }
        internal static string BBProjectSettings_BBProjectSettings_97398 { get { return "00001"; } }
        internal static string BBProjectSettings_BBProjectSettings_97406 { get { return "00"; } }
    }
}
