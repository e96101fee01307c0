/*
 * Sets the text, colour and vertical padding of a WPF label used either for the grid's load-more
 * prompt or for drag-and-drop hints. On Height changes it pads the top to roughly centre the text.
 * On Text or Renderer changes it picks a custom or localized load-more string, or maps the
 * element's English drag-and-drop text to a localized one from SfDataGridResources, and then
 * reapplies the foreground colour.
 */
[assembly: Xamarin.Forms.ExportRenderer(typeof(Syncfusion.SfDataGrid.XForms.LocalizationLabel), typeof(Syncfusion.SfDataGrid.XForms.WPF.LocalizationLabelRenderer))]

namespace Syncfusion.SfDataGrid.XForms.WPF
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Media;
    using Xamarin.Forms.Platform.WPF;

    /// <summary>
    /// Class LocalizationLabelRenderer
    /// </summary>
    internal class LocalizationLabelRenderer : LabelRenderer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LocalizationLabelRenderer" /> class.
        /// </summary>
        public LocalizationLabelRenderer()
        {
        }

        #region Protected Methods

        /// <summary>
        /// Def the on element property changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Everything after the base call sits in a try block whose catch discards any
            // exception, so a step that fails leaves the label with whatever was already set.
            base.OnElementPropertyChanged(sender, e);
            try
            {
                if (e.PropertyName == "Height")
                {
                    // Top padding is half the height minus three quarters of the font size, e.g.
                    // Height 40 and FontSize 16 give 20 - 12 = 8.
                    this.Control.Padding =
                        new Thickness(0, this.Element.Height / 2 - (this.Element.FontSize * 0.75), 0, 0);
                }

                if (e.PropertyName == "Text" || e.PropertyName == "Renderer")
                {
                    if (this.Control != null && this.Element.Parent != null)
                    {
                        if ((this.Element as LocalizationLabel).Feature == "LoadMore")
                        {
                            // The grid is reached as the element's grandparent; its LoadMoreText
                            // is shown only when it is set to something other than the default
                            // English string, otherwise the localized resource is used.
                            if ((this.Element.Parent.Parent as SfDataGrid).LoadMoreText != null &&
                                (this.Element.Parent.Parent as SfDataGrid).LoadMoreText != "LOAD MORE ITEMS")
                            {
                                this.Control.Text = (this.Element.Parent.Parent as SfDataGrid).LoadMoreText;
                            }
                            else
                            {
                                this.SetLoadMoreText();
                            }

                            this.Control.FontSize = this.Element.FontSize;
                        }
                        else
                        {
                            this.SetDragAndDropText();
                        }

                        this.SetTextColor();
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Sets the load more text.
        /// </summary>
        private void SetLoadMoreText()
        {
            // Falls back to the English string when no resource manager is set or it returns an
            // empty value.
            this.Control.Text = SfDataGridResources.LOAD_MORE_ITEMS;
        }
        
        /// <summary>
        /// WPF Rendering calls
        /// Sets the color of the text.
        /// </summary>
        private void SetTextColor()
        {
            this.Control.Foreground =
                new SolidColorBrush(this.Element.TextColor.ToMediaColor());
        }

        /// <summary>
        /// Sets the drag and drop text.
        /// </summary>
        private void SetDragAndDropText()
        {
            // Element text is matched against English literals: "Cancel drop" or null gives the
            // localized cancel text, "Drop below" gives the below text, and any other value gives
            // the above text.
            if ((this.Element as LocalizationLabel).Text == "Cancel drop" || (this.Element as LocalizationLabel).Text == null)
            {
                this.Control.Text = SfDataGridResources.Cancel_drop;
            }
            else if ((this.Element as LocalizationLabel).Text == "Drop below")
            {
                this.Control.Text = SfDataGridResources.Drop_below;
            }
            else
            {
                this.Control.Text = SfDataGridResources.Drop_above;
            }
        }

        #endregion
    }
}
