/*
 * Switches the program's formatting and resource culture to one named culture, on the calling
 * thread and on threads created later.
 */
using ISH.XMLStructure;
using System.Globalization;
using System.Threading;

namespace ISH.BLL.Localization
{
    public static class ISHResourceManager
    {
        /// <summary>
        /// Puts the program's culture and UI culture to <paramref name="language"/>.
        /// </summary>
        public static void Initialize(ISHDataSource ds, string language)
        {
            var culture = CultureInfo.GetCultureInfo(language);
            CultureInfo.DefaultThreadCurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
            // Setting the calling thread directly makes it take the culture even if it already has
            // one of its own.
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
        }
    }
}
