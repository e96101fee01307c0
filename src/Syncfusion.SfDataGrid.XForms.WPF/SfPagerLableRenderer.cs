/*
 * Renders the pager's label text on WPF and keeps the native text block centered and sized to its
 * content. The Text, Parent and Renderer changes copy the text when the label has a parent, then
 * center it and reset the width and height. Width and Height changes reset only that dimension.
 * Both overrides catch and discard every exception, so a failed step ends that update silently.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Syncfusion.SfDataGrid.XForms;
using Syncfusion.SfDataGrid.XForms.DataPager;
using Xamarin.Forms;
using Xamarin.Forms.Platform.WPF;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Syncfusion.SfDataGrid.XForms.DataPager.SfPagerLabel), typeof(Syncfusion.SfDataGrid.XForms.WPF.SfPagerLableRenderer))]

namespace Syncfusion.SfDataGrid.XForms.WPF
{
        /// <summary>
    /// Represents the class that customizes <see cref="SfPagerLabel"/>.
    /// </summary>
    internal class SfPagerLableRenderer : LabelRenderer
    {
        #region Constructor

        /// <summary>
        /// Initializes new instance for <see cref="SfPagerLableRenderer"/> class.
        /// </summary>
        public SfPagerLableRenderer()
        {

        }

        #endregion

        #region Override methods

        /// <summary>
        /// Called when <see cref="SfPagerLabel"/> changed. 
        /// </summary>
        /// <param name="e"></param>
        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            // Any exception from the base setup is swallowed, and the renderer carries on.
            try
            {
                base.OnElementChanged(e);
            }
            catch (Exception)
            {
            }
            
        }

        /// <summary>
        /// Called when <see cref="SfPagerLabel"/> property changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Because a single catch covers the whole block, an exception at any step skips all
            // the steps after it.
            try
            {
                base.OnElementPropertyChanged(sender, e);

                if (e.PropertyName == "Text" || e.PropertyName == "Parent" || e.PropertyName =="Renderer")
                {
                    // Text is copied only when a native control exists and the label has a parent.
                    if (this.Control != null && this.Element.Parent != null)
                    {
                        this.Control.Text = (this.Element as SfPagerLabel).Text;
                    }

                    this.Control.TextAlignment = System.Windows.TextAlignment.Center;
                    this.Control.VerticalAlignment = VerticalAlignment.Center;
                    this.Control.HorizontalAlignment = HorizontalAlignment.Center;
                    // NaN is WPF's Auto size, so the text block sizes to its text instead of a
                    // fixed width or height.
                    this.Control.Width = double.NaN;
                    this.Control.Height = double.NaN;
                }

                else if (e.PropertyName == "Width")
                {
                    // Restores automatic width after each Width change.
                    this.Control.Width = double.NaN;
                }

                else if (e.PropertyName == "Height")
                {
                    // Restores automatic height after each Height change.
                    this.Control.Height = double.NaN;
                }            
            }
            catch (Exception)
            {    
            }
        }

        #endregion
    }
}
