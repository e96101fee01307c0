using System.Linq;
using Xamarin.Forms;

namespace SegaSaturnPatcher
{
    /// <summary>
    /// The Xamarin.Forms application of the window: one page that runs the core's jobs on a disc.
    /// The window forwards its key, mouse and drag-and-drop events here.
    /// </summary>
    public class App : Application
    {
        private readonly DiscPage page;

        /// <param name="methods">The window's dialogs and alerts.</param>
        /// <param name="outputType">The output type the page offers first.</param>
        public App(IOSMethods methods, int outputType)
        {
            Settings.Load();
            MainPage = page = new DiscPage(methods, (OutputType)outputType);
        }

        /// <summary>A key, a move or a click with no drag going on ends any drag that left the window.</summary>
        public void OnKeyUp(object e, char key) => page.ShowDropTarget(null);

        public void OnMouseMove(object sender, float x, float y) => page.ShowDropTarget(null);

        public void OnMouseUp(object sender, float x, float y) => page.ShowDropTarget(null);

        public void OnDrop(object sender, string[] files, double x, double y)
        {
            if (files?.Length > 0)
                page.OpenDisc(files[0]);
        }

        public void OnDragOver(object sender, string[] files, double x, double y) => page.ShowDropTarget(files?.FirstOrDefault());
    }
}
