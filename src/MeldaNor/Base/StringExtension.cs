namespace MeldaNor.Base
{
    /// <summary>
    /// String helpers used by the sound classes.
    /// </summary>
    public static class StringExtension
    {
        #region function
        /// <summary>
        /// Returns the last <paramref name="length"/> characters, or the whole string when it is shorter.
        /// </summary>
        public static string SafeRight(this string value, int length)
        {
            if (value.Length <= length) return value;
            return value.Substring(value.Length - length);
        }
        #endregion function
    }
}
