using System;
using System.Reflection;
using Syncfusion.SfDataGrid.XForms.WPF;
using WPFControl = System.Windows.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Syncfusion.SfDataGrid.XForms.DataPager;
using WPFSize = System.Windows.Size;
using Xamarin.Forms.Platform.WPF;

[assembly: Xamarin.Forms.Dependency(typeof(Syncfusion.SfDataGrid.XForms.WPF.MeasureSize))]

namespace Syncfusion.SfDataGrid.XForms.WPF
{
    using XForms = Xamarin.Forms;

    /// <summary>
    /// Measures text and views to size the cells of the <see cref="SfDataGrid"/>.
    /// </summary>
    internal class MeasureSize : IMeasureSize
    {
        #region Fields

        /// <summary>
        /// Defines the <see cref="WPFControl.Border"/> object.
        /// </summary>
        static WPFControl.Border parentBorder;

        /// <summary>
        /// Defines the <see cref="SizeRequest"/> object.
        /// </summary>
        XForms.SizeRequest size;

        /// <summary>
        /// Defines the <see cref="TextBlock"/> object.
        /// </summary>
        WPFControl.TextBlock label;

        /// <summary>
        /// Defines the <see cref="WPFSize"/> object.
        /// </summary>
        WPFSize widthRequest;
        #endregion

        #region Constructor
        /// <summary>
        /// Initialize a new instance of <see cref="MeasureSize"/> class.
        /// </summary>
        public MeasureSize()
        {
            label = new TextBlock();
            size = new XForms.SizeRequest();
            parentBorder = new WPFControl.Border();
            this.widthRequest = new WPFSize(double.PositiveInfinity,double.PositiveInfinity);
        }
        #endregion

        #region Methods

        #region IMeasureSize Members
        /// <summary>
        /// Gets the width of the given text including the column padding.
        /// </summary>
        /// <returns>Width for the text</returns>
        public double CalculateWidth(SfDataGrid grid, GridColumn column, string text, string font, double fontSize, XForms.FontAttributes attribute)
        {
            label.Text = text;
            label.FontSize = fontSize;
            if (attribute == XForms.FontAttributes.Bold)
                label.FontWeight = FontWeights.Bold;
            else
                label.FontWeight = FontWeights.Normal;
            label.FontFamily = new FontFamily(font);           
            parentBorder.Child = label;

            parentBorder.Measure(widthRequest);

            parentBorder.Child = null;

            if (column != null)
            {
                return parentBorder.DesiredSize.Width + column.Padding.Right + column.Padding.Left;
            }

            return 0;
        }      

        /// <summary>
        /// Gets the width of the custom <see cref="XForms.View"/> 
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="view"></param>
        /// <returns>Width for the custom view</returns>
        public double CalculateWidth(SfDataGrid grid, XForms.View view)
        {
            if (grid != null && view != null)
            {
                var renderer = CreateRenderer(view, grid.Parent);

                size = view.Measure(double.PositiveInfinity, double.PositiveInfinity);

                renderer.Dispose();

                return size.Request.Width;
            }
            return 0;
        }

        /// <summary>
        /// Gets the width of the custom <see cref="XForms.View"/> 
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="view"></param>
        /// <returns>Width for the custom view</returns>
        public double CalculateSwipeViewWidth(SfDataGrid grid, XForms.View view)
        {
            if (grid != null && view != null)
            {
                var renderer = CreateRenderer(view, grid.Parent);

                size = view.Measure(double.PositiveInfinity, double.PositiveInfinity);

                renderer.Dispose();

                return size.Request.Width;
            }
            return 0;
        }
    

        /// <summary>
        /// Gets the height of the given text wrapped within the column, including the column padding.
        /// </summary>
        /// <returns>Height for the text</returns>
        public double CalculateHeight(SfDataGrid grid, GridColumn column, string text, string font, double fontSize, XForms.FontAttributes attribute)
        {
            label.Text = text;
            label.TextWrapping = TextWrapping.Wrap;
            label.FontSize = fontSize;

            if (attribute == XForms.FontAttributes.Bold)
                label.FontWeight = FontWeights.Bold;
            else
                label.FontWeight = FontWeights.Normal;
            label.FontFamily = new FontFamily(font);
            parentBorder.Child = label;

            if (column != null)
            {
                parentBorder.Measure(new WPFSize(column.ActualWidth - column.Padding.Left - column.Padding.Right, double.PositiveInfinity));

                parentBorder.Child = null;
                return parentBorder.DesiredSize.Height + column.Padding.Top + column.Padding.Bottom;
            }
            return 0;
        }

        /// <summary>
        /// Gets the height of the custom <see cref="XForms.View"/> 
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="view"></param>
        /// <returns>Height for the custom view</returns>
        public double CalculateHeight(SfDataGrid grid, GridColumn column, XForms.View view)
        {
            if (grid != null && view != null)
            {
                var renderer = CreateRenderer(view, grid.Parent);

                if (column == null)
                    size = view.Measure(grid.RowHeaderWidth, double.PositiveInfinity);
                else
                    size = view.Measure(column.ActualWidth, double.PositiveInfinity);

                renderer.Dispose();

                return size.Request.Height;
            }
            return 0;
        }


        /// <summary>
        /// Gets the height of the given text wrapped within the stacked column, including its padding.
        /// </summary>
        /// <returns>Height for the text</returns>
        public double CalculateStackedHeaderHeight(SfDataGrid grid, StackedColumn column, double stackedColumnWidth, string text, string font, double fontSize, XForms.FontAttributes attribute)
        {
            label.Text = text;
            label.TextWrapping = TextWrapping.Wrap;
            label.FontSize = fontSize;

            if (attribute == XForms.FontAttributes.Bold)
                label.FontWeight = FontWeights.Bold;
            else
                label.FontWeight = FontWeights.Normal;
            label.FontFamily = new FontFamily(font);
            parentBorder.Child = label;

            if (column != null)
            {
                parentBorder.Measure(new WPFSize(stackedColumnWidth - column.stackedColumnPadding.Left - column.stackedColumnPadding.Right, double.PositiveInfinity));

                parentBorder.Child = null;
                return parentBorder.DesiredSize.Height + column.stackedColumnPadding.Top + column.stackedColumnPadding.Bottom;
            }
            return 0;
        }

        /// <summary>
        /// Gets the height of the custom <see cref="XForms.View"/> 
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="view"></param>
        /// <returns>Height for the custom view</returns>
        public double CalculateStackedHeaderHeight(SfDataGrid grid, StackedColumn column, double stackedColumnWidth, XForms.View view)
        {
            if (grid != null && view != null)
            {
                var renderer = CreateRenderer(view, grid.Parent);

                if (column == null)
                    size = view.Measure(grid.RowHeaderWidth, double.PositiveInfinity);
                else
                    size = view.Measure(stackedColumnWidth, double.PositiveInfinity);

                renderer.Dispose();

                return size.Request.Height;
            }
            return 0;
        }

        public bool IsFontAvailable(string font)
        {
            return false;
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Creates the native renderer for the view and attaches the view to the platform of the given element.
        /// </summary>
        /// <param name="view">The <see cref="XForms.View"/>.</param>
        /// <param name="parent">The element whose platform is used.</param>
        /// <returns><see cref="IVisualElementRenderer"/></returns>
        private static IVisualElementRenderer CreateRenderer(XForms.View view, XForms.Element parent)
        {
            IVisualElementRenderer renderer = Platform.CreateRenderer(view);

            foreach (PropertyInfo property in typeof(XForms.VisualElement).GetRuntimeProperties())
            {
                if (property.Name == "IsPlatformEnabled")
                {
                    property.SetValue(view, true);
                }
            }

            foreach (PropertyInfo property in typeof(XForms.Element).GetRuntimeProperties())
            {
                if (property.Name == "Platform")
                {
                    object platformValue = property.GetValue(parent);
                    property.SetValue(view, platformValue);
                }
            }

            return renderer;
        }
        #endregion

        #endregion
    }
}
