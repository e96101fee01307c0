using Syncfusion.SfDataGrid.XForms;
using Syncfusion.SfDataGrid.XForms.WPF;
using Xamarin.Forms;
using Xamarin.Forms.Platform.WPF;

[assembly: Xamarin.Forms.Dependency(typeof(Syncfusion.SfDataGrid.XForms.WPF.AsyncScrolling))]

namespace Syncfusion.SfDataGrid.XForms.WPF
{
    /// <summary>
    /// Provides async scrolling.
    /// </summary>
    internal class AsyncScrolling : IAsyncScrolling
    {
        /// <summary>
        /// Ensures that the column or scrolling is over or not.
        /// </summary>
        /// <param name="scrollView">The <see cref="View"/>.</param>
        /// <param name="canAnimate">Animation for scrolling.</param>
        /// <returns></returns>
        public bool IsScrollingOver(View scrollView, bool canAnimate)
        {
            var scrollViewRenderer = Platform.GetRenderer(scrollView) as ExtendedScrollViewRenderer;

            if (!scrollViewRenderer.DataGrid.programmaticScrollingTriggered)
                return false;
            while (scrollViewRenderer.ProgrammaticScrollingOver == false) { }

            scrollViewRenderer = null;
            return true;
        }
    }
}
