namespace Syncfusion.SfDataGrid.XForms.WPF
{
    using System.Globalization;
    using System.Resources;
    using System.Threading;
    
    /// <summary>
    /// Resource for Native WPF SfDataGrid
    /// </summary>
    internal static class SfDataGridResources
    {
        /// <summary>
        /// Gets or sets the resource manager.
        /// </summary>
        internal static ResourceManager ResourceManager { get; set; }

        /// <summary>
        /// Gets Culture.
        /// </summary>
        internal static CultureInfo Culture
        {
            get
            {
                // Read on every access, so lookups follow the UI culture of whichever thread reads
                // a property.
                return Thread.CurrentThread.CurrentUICulture;
            }
        }

        /// <summary>
        /// Gets the LOAD_MORE_ITEMS.
        /// </summary>
        internal static string LOAD_MORE_ITEMS
        {
            get
            {
                // The lookup runs a second time for the return value. An empty or null result
                // selects the default English text.
                if (!string.IsNullOrEmpty(GetString(Culture, "LOAD_MORE_ITEMS")))
                {
                    return GetString(Culture, "LOAD_MORE_ITEMS");
                }

                return "LOAD MORE ITEMS";
            }
        }

        /// <summary>
        /// Gets the Drop_above.
        /// </summary>
        internal static string Drop_above
        {
            get
            {
                if (!string.IsNullOrEmpty(GetString(Culture, "Drop_above")))
                {
                    return GetString(Culture, "Drop_above");
                }

                return "Drop above";
            }
        }

        /// <summary>
        /// Gets the Drop_below.
        /// </summary>
        internal static string Drop_below
        {
            get
            {
                if (!string.IsNullOrEmpty(GetString(Culture, "Drop_below")))
                {
                    return GetString(Culture, "Drop_below");
                }

                return "Drop below";
            }
        }

        /// <summary>
        /// Gets the Cancel_drop.
        /// </summary>
        internal static string Cancel_drop
        {
            get
            {
                if (!string.IsNullOrEmpty(GetString(Culture, "Cancel_drop")))
                {
                    return GetString(Culture, "Cancel_drop");
                }

                return "Cancel drop";
            }
        }

        /// <summary>
        /// Gets the string.
        /// </summary>
        /// <param name="culture">Language Culture.</param>
        /// <param name="text">Text.</param>
        /// <returns>returns value.</returns>
        internal static string GetString(CultureInfo culture, string text)
        {
            // Stays empty if the lookup below throws, so callers see the same result as for a
            // missing key.
            string value = string.Empty;
            try
            {
                // Yields null when no ResourceManager has been set or the key is absent. The
                // property getters treat null and empty alike and fall back to their built-in
                // text.
                value = ResourceManager?.GetString(text, culture);
            }
            catch (MissingManifestResourceException)
            {
                // System.Resources.MissingManifestResourceException can fail while retrive 
                // GetString with missing resource in App domain.Hence default resources will work fine
            }

            return value;
        }
    }
}
