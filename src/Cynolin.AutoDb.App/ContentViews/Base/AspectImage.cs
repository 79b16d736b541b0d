/*
 * An image that keeps its height tied to its current width, recomputing HeightRequest each time
 * layout changes its size.
 */
using System;
using Microsoft.Maui.Controls;

namespace Cynolin.AutoDb.App.ContentViews.Base
{
    internal class AspectImage : Image
    {
        public static readonly BindableProperty AspectRatioProperty =
            BindableProperty.Create(nameof(AspectRatio), typeof(double), typeof(AspectImage), null);


        public double AspectRatio
        {
            get => (double)GetValue(AspectRatioProperty);
            set => SetValue(AspectRatioProperty, value);
        }


        public AspectImage()
        {
            SizeChanged += HandleSizeChanged;
        }


        void HandleSizeChanged(object sender, EventArgs e)
        {
            // Height is width times AspectRatio, so a 300-wide image with ratio 0.5 asks for 150;
            // an unmeasured width or a non-positive ratio leaves height alone.
            if (Width > 0 && AspectRatio > 0)
            {
                var newHeight = Width * AspectRatio;

                // Comparing truncated values ignores fractional differences, so the resize this
                // causes settles on the next size change instead of repeating.
                if ((int)newHeight != (int)HeightRequest)
                {
                    HeightRequest = (int)newHeight;
                    InvalidateMeasure();
                }
            }
        }
    }
}
