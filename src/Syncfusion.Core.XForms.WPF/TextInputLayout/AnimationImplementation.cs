/*
 * Moves and scales the native TextBlock behind a Forms Label, either at once or through a
 * storyboard. Each AnimateTo call first gets the label's renderer and puts a new
 * scale-then-translate TransformGroup on the TextBlock. It then either sets the transforms
 * directly or builds four animations that reach those transforms by their index in the group.
 * prevTranslatedX and prevTranslatedY carry the last position between calls, so a restore
 * animation can start where the earlier move ended. Dispose stops and empties the last storyboard.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Xamarin.Forms;
using Xamarin.Forms.Platform.WPF;

[assembly: Xamarin.Forms.Dependency(typeof(Syncfusion.XForms.UWP.TextInputLayout.AnimationImplementation))]

namespace Syncfusion.XForms.UWP.TextInputLayout
{
    using Syncfusion.XForms.TextInputLayout;
    internal class AnimationImplementation : IAnimateInNative
    {
        TextBlock nativeTextBlock;
        Storyboard storyboard;
        /// <summary>
        /// Last position set by a direct update or a non-restore animation. Restore animations
        /// start from it and leave it unchanged.
        /// </summary>
        double prevTranslatedY;
        private ScaleTransform scaleTransform;
        private TranslateTransform translateTransform;
        double prevTranslatedX;

        /// <summary>
        /// duration is in milliseconds. A scale of exactly 1 marks a restore animation; any other
        /// value is the target scale.
        /// </summary>
        public void AnimateTo(Xamarin.Forms.Label label, double xPosition, double yPosition, int duration, double scale, bool canAnimate,bool isRTL)
        {
            SetTextBlock(label);
            nativeTextBlock.FlowDirection = isRTL ? System.Windows.FlowDirection.RightToLeft : System.Windows.FlowDirection.LeftToRight;
            if (isRTL && Xamarin.Forms.Device.RuntimePlatform == ("WPF"))
                xPosition = -xPosition;
            // Without animation the transforms are set at once, and the position is recorded for a
            // later restore.
            if (!canAnimate)
            {
                translateTransform.X = xPosition;
                translateTransform.Y = yPosition;
                scaleTransform.ScaleX = scale;
                scaleTransform.ScaleY =scale;
                prevTranslatedX = xPosition;
                prevTranslatedY = yPosition;
            }
            else
            {
                // Each animated call builds a new storyboard; a duration of 250 gives 0.25 s for
                // all four animations.
                SetStoryboard(duration);

                // These indexes follow the order in which SetStoryboard adds the animations:
                // translate X, translate Y, scale X, scale Y.
                var xanimation = (storyboard.Children[0] as DoubleAnimation);
                var yanimation = (storyboard.Children[1] as DoubleAnimation);
                var xscale = (storyboard.Children[2] as DoubleAnimation);
                var yscale = (storyboard.Children[3] as DoubleAnimation);

                // A restore always grows from a fixed 0.75 to 1.0, whatever scale was used before.
                if (scale == 1)
                {
                    //  it is the restore scale animation
                    xscale.From = 0.75;
                    xscale.To = 1.0;

                    yscale.From = 0.75;
                    yscale.To = 1.0;
                }
                else
                {
                    xscale.To = scale;
                    yscale.To = scale;
                }

                // A restore moves from the recorded position back to the target. Otherwise only
                // the end values are set, and the new position is recorded.
                if (scale == 1)
                {
                    //  it is the restore scale animation
                    xanimation.From = prevTranslatedX;
                    xanimation.To = xPosition;

                    yanimation.From = prevTranslatedY;
                    yanimation.To = yPosition;
                }
                else
                {
                    xanimation.To = xPosition;
                    yanimation.To = yPosition;

                    prevTranslatedX = xPosition;
                    prevTranslatedY = yPosition;
                }

                storyboard.Begin(); 
            }
        }

        public void Dispose()
        {
            ClearStoryboard();
        }

        void SetTextBlock(Xamarin.Forms.Label label)
        {
            // A renderer is created and attached when the label has none, so a native element
            // exists even before the label is laid out.
            if (Platform.GetRenderer(label) == null)
                Platform.SetRenderer(label, Platform.CreateRenderer(label));
            var renderer = Platform.GetRenderer(label);

            if (renderer != null)
            {
                nativeTextBlock = renderer.GetNativeElement() as TextBlock;

                if (nativeTextBlock != null) {
                    // A new group is built on every call. Scale must stay at index 0 and translate
                    // at index 1, because the property paths in SetStoryboard name those indexes.
                    TransformGroup myTransformGroup = new TransformGroup();
                    scaleTransform = new ScaleTransform();
                    translateTransform = new TranslateTransform();
                    myTransformGroup.Children = new TransformCollection
                    {
                        scaleTransform,
                        translateTransform
                    };
                    nativeTextBlock.RenderTransform = myTransformGroup;
                }
            }
        }

        void SetStoryboard(int duration)
        {
            storyboard = new Storyboard();
            SineEase sineEase = new SineEase() { EasingMode = EasingMode.EaseInOut };
            var xPositionAnimation = new DoubleAnimation
            {
                Duration = new Duration(TimeSpan.FromMilliseconds(duration)),
                AutoReverse = false,
                EasingFunction = sineEase
            };

            var yPositionAnimation = new DoubleAnimation
            {
                Duration = new Duration(TimeSpan.FromMilliseconds(duration)),
                AutoReverse = false,
                EasingFunction = sineEase
            };

            var xScalable = new DoubleAnimation
            {
                Duration = new Duration(TimeSpan.FromMilliseconds(duration)),
                AutoReverse = false,
                EasingFunction = sineEase
            };

            var yScalable = new DoubleAnimation
            {
                Duration = new Duration(TimeSpan.FromMilliseconds(duration)),
                AutoReverse = false,
                EasingFunction = sineEase
            };

            Storyboard.SetTarget(xPositionAnimation, nativeTextBlock);
            Storyboard.SetTarget(yPositionAnimation, nativeTextBlock);
            Storyboard.SetTarget(xScalable, nativeTextBlock);
            Storyboard.SetTarget(yScalable, nativeTextBlock);

            // These paths lead through the TransformGroup that SetTextBlock put on the TextBlock.
            Storyboard.SetTargetProperty(xPositionAnimation, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[1].(TranslateTransform.X)"));
            Storyboard.SetTargetProperty(yPositionAnimation, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[1].(TranslateTransform.Y)"));

            Storyboard.SetTargetProperty(xScalable, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[0].(ScaleTransform.ScaleX)"));
            Storyboard.SetTargetProperty(yScalable, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[0].(ScaleTransform.ScaleY)"));

            storyboard.Children.Add(xPositionAnimation);
            storyboard.Children.Add(yPositionAnimation);
            storyboard.Children.Add(xScalable);
            storyboard.Children.Add(yScalable);
        }

        void ClearStoryboard()
        {
            if(storyboard != null)
            {
                // Stopping before clearing removes the animated values from the transforms, and
                // the storyboard is then dropped.
                storyboard.Stop();
                storyboard.Children.Clear();
                storyboard = null;
            }
        }
    }
}
