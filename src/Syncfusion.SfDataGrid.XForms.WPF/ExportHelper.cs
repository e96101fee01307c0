using System.IO;
using System.Threading.Tasks;
using Syncfusion.SfDataGrid.XForms;
using Syncfusion.SfDataGrid.XForms.WPF;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(Syncfusion.SfDataGrid.XForms.WPF.ExportHelper))]

namespace Syncfusion.SfDataGrid.XForms.WPF
{
    /// <summary>
    /// Provides the export helper for the WPF platform.
    /// </summary>
    internal class ExportHelper:IExportHelper
    {
        #region Constructor

        /// <summary>
        /// Initializes an instance for <see cref="ExportHelper"/> class.
        /// </summary>
        public ExportHelper()
        {

        }

        #endregion

        #region Methods
        /// <summary>
        /// Returns no stream, as image streams are not provided on the WPF platform.
        /// </summary>
        /// <param name="imageSource">Xamarin.Forms image source</param>
        /// <returns><see cref="Task"/></returns>
        public Task<Stream> HelperStream(ImageSource imageSource)
        {
            return null;
        }
        #endregion
    }
}
