namespace Support
{
    /// <summary>
    /// Turns a built-in text of this assembly into the text shown to the user. The assembly carries
    /// no translations, so a text is shown as written.
    /// </summary>
    internal static class Localizer
    {
        public static string Localize(string text)
        {
            return text;
        }
    }
}
