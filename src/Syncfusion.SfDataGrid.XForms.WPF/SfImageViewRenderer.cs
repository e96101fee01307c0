/*
 * Renders SfImageView through the platform image renderer while controlling when the source is
 * loaded. The renderer's source-update hook is overridden to return a placeholder task. The real
 * base loader is called explicitly through TryUpdateSourceBase when an element attaches and
 * whenever Source changes. After the first load, the element's Aspect is mapped onto the WPF
 * Image's Stretch and alignment, and the mapping is repeated whenever Aspect changes.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Xamarin.Forms;
using Xamarin.Forms.Platform.WPF;
using WpfMedia = System.Windows.Media;
using XamarinForms = Xamarin.Forms;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Syncfusion.SfDataGrid.XForms.SfImageView), typeof(Syncfusion.SfDataGrid.XForms.WPF.SfImageViewRenderer))]

namespace Syncfusion.SfDataGrid.XForms.WPF
{
    internal class SfImageViewRenderer : Xamarin.Forms.Platform.WPF.ImageRenderer
    {
        #region Constructors
        /// <summary>
        /// Placeholder task returned from TryUpdateSource. It is created in the constructor and
        /// never started in this class.
        /// </summary>
        private System.Threading.Tasks.Task dummyTask;

        public SfImageViewRenderer()
        {
            dummyTask = new Task(() =>
            {
            });
        }
        #endregion

        /// <summary>
        /// Because the method awaits, the aspect is applied only after the base source load
        /// finishes. ConfigureAwait(true) resumes on the captured synchronization context before
        /// Control is touched.
        /// </summary>
        protected override async void OnElementChanged(ElementChangedEventArgs<XamarinForms.Image> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                await TryUpdateSourceBase().ConfigureAwait(true);
                UpdateAspect();
            }
        }
        /// <summary>
        /// Any caller of this hook receives the placeholder instead of a source load; the load runs
        /// only through TryUpdateSourceBase.
        /// </summary>
        protected override System.Threading.Tasks.Task TryUpdateSource()
        {
            return dummyTask;
        }
        /// <summary>
        /// AspectFill maps to UniformToFill and Fill maps to Fill; AspectFit and any other value
        /// map to Uniform.
        /// </summary>
        private static WpfMedia.Stretch GetStretch(XamarinForms.Aspect aspect)
        {
            switch (aspect)
            {
                case XamarinForms.Aspect.AspectFill:
                    return WpfMedia.Stretch.UniformToFill;
                case XamarinForms.Aspect.Fill:
                    return WpfMedia.Stretch.Fill;
                default:
                    return WpfMedia.Stretch.Uniform;
            }
        }

        /// <summary>
        /// This bypasses the override above to reach the base renderer's real source loader.
        /// </summary>
        private System.Threading.Tasks.Task TryUpdateSourceBase()
        {
            return base.TryUpdateSource();
        }
        private void UpdateAspect()
        {
            if (Element == null || Control == null)
                return;

            
            Control.Stretch = GetStretch(Element.Aspect);
            
            // AspectFill and AspectFit centre the image on both axes, while Fill pins it to the
            // top-left corner.
            if (Element.Aspect == XamarinForms.Aspect.AspectFill || Element.Aspect == XamarinForms.Aspect.AspectFit)
            {
                Control.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                Control.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            }
            else
            {
                Control.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                Control.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            }
        }

        protected override async void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == "Aspect")
            {
                UpdateAspect();
            }
            else if (e.PropertyName == Xamarin.Forms.Image.SourceProperty.PropertyName)
            {
                // A new Source is loaded through the base loader, but the aspect is not reapplied
                // here.
                await TryUpdateSourceBase().ConfigureAwait(true);
            }
        }

        /// <inheritdoc/>
        protected override void Dispose(bool disposing)
        {
            // The placeholder is disposed only once it has completed, because Task.Dispose throws
            // for a task that is not in a final state. The field is cleared either way.
            base.Dispose(disposing);
            if (dummyTask != null)
            {
                if (dummyTask.IsCompleted)
                {
                    dummyTask.Dispose();
                }

                dummyTask = null;
            }
        }
    }
}
