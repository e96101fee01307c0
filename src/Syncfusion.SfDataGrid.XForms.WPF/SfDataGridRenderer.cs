/*
 * Provides one Init entry point for the WPF data grid renderers, which builds one instance each of
 * the cell, header, caption, indent, switch, label, scroll and pager renderer types.
 */
namespace Syncfusion.SfDataGrid.XForms.WPF
{
    /// <summary>
    /// WPF Renderer for Xamarin.Forms SfDataGrid control
    /// </summary>
    public static class SfDataGridRenderer
    {
        #region Public

        /// <summary>
        /// Initializes renderers for SfDataGrid control.
        /// </summary>
        public static void Init()
        {
            // Each instance is dropped at once: no reference is kept and nothing on the new
            // objects is called.
            new GridCellRenderer();
            new ExtendedScrollViewRenderer();
            new VirtualizingCellsControlRenderer();
            new SfLableRenderer();
            new GridHeaderCellControlRenderer();
            new GridStackedHeaderCellControlRenderer();
            new SfSwitchRenderer();
            new CaptionSummaryRowRenderer();
            new GridCaptionCellRenderer();
            new GridIndentCellRenderer();
            new SfPagerLableRenderer();
            new PagerScrollViewRenderer();
        }

        #endregion
    }
}
