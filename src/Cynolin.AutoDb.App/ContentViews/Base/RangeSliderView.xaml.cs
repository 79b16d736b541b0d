/*
 * Runs a two-handle range slider: the handles are dragged along a track with a line stretched
 * between them, and the two-way bound SliderMinValue and SliderMaxValue follow their positions.
 * The left handle's translation counts up from the track start and the right handle's counts down
 * from its layout position at the track end. Android moves handles incrementally, while other
 * platforms move them relative to a drag origin saved when a drag completes. After every pan
 * update the positions are turned into values, and InitializeRangeSlider places the handles from
 * the values. InitializeRangeSlider alone sets the scale used by the exponential mapping, so it
 * must run before exponential values are computed.
 */
using Microsoft.Maui.Controls.Shapes;

namespace Cynolin.AutoDb.App.ContentViews.Base
{
    public partial class RangeSliderView : ContentView
    {
        public static readonly BindableProperty SliderHeadlineProperty = BindableProperty.Create(nameof(SliderHeadline), typeof(string), typeof(RangeSliderView));
        public static readonly BindableProperty SliderMinProperty = BindableProperty.Create(nameof(SliderMin), typeof(int), typeof(RangeSliderView), 0);
        public static readonly BindableProperty SliderMaxProperty = BindableProperty.Create(nameof(SliderMax), typeof(int), typeof(RangeSliderView), 0);
        /// <summary>
        /// The two value properties default to TwoWay, so values computed from a drag flow back to
        /// the bound source.
        /// </summary>
        public static readonly BindableProperty SliderMinValueProperty = BindableProperty.Create(nameof(SliderMinValue), typeof(int), typeof(RangeSliderView), 0, BindingMode.TwoWay);
        public static readonly BindableProperty SliderMaxValueProperty = BindableProperty.Create(nameof(SliderMaxValue), typeof(int), typeof(RangeSliderView), 0, BindingMode.TwoWay);
        public static readonly BindableProperty UnitProperty = BindableProperty.Create(nameof(Unit), typeof(string), typeof(RangeSliderView), string.Empty, BindingMode.TwoWay);
        public static readonly BindableProperty ExponentialProperty = BindableProperty.Create(nameof(Exponential), typeof(bool), typeof(RangeSliderView), false);
        /// <summary>
        /// Has no explicit default; it is read only when Exponential is true.
        /// </summary>
        public static readonly BindableProperty ExponentialPowerProperty = BindableProperty.Create(nameof(ExponentialPower), typeof(double), typeof(RangeSliderView));


        /// <summary>
        /// Latest translation of whichever handle is being dragged on non-Android platforms. Both
        /// handles share it, which holds because it is read only when that handle's drag completes.
        /// </summary>
        private double _moveX;
        /// <summary>
        /// Drag origins on non-Android platforms, updated only on completion or initialization; the
        /// clamps keep the left one at or above 0 and the right one at or below 0.
        /// </summary>
        private double _translationXLeft;
        private double _translationXRight;
        /// <summary>
        /// Scale of the power curve, set only in InitializeRangeSlider and chosen so that
        /// ConvertLinToExp maps SliderMax to itself.
        /// </summary>
        private double _divisor;

        public RangeSliderView()
        {
            InitializeComponent();
        }

        public string SliderHeadline
        {
            get => (string)GetValue(SliderHeadlineProperty);
            set => SetValue(SliderHeadlineProperty, value);
        }

        public int SliderMin
        {
            get => (int)GetValue(SliderMinProperty);
            set => SetValue(SliderMinProperty, value);
        }

        public int SliderMax
        {
            get => (int)GetValue(SliderMaxProperty);
            set => SetValue(SliderMaxProperty, value);
        }

        public int SliderMinValue
        {
            get => (int)GetValue(SliderMinValueProperty);
            set => SetValue(SliderMinValueProperty, value);
        }

        public int SliderMaxValue
        {
            get => (int)GetValue(SliderMaxValueProperty);
            set => SetValue(SliderMaxValueProperty, value);
        }

        public string Unit
        {
            get => (string)GetValue(UnitProperty);
            set => SetValue(UnitProperty, value);
        }

        public bool Exponential
        {
            get => (bool)GetValue(ExponentialProperty);
            set => SetValue(ExponentialProperty, value);
        }

        public double ExponentialPower
        {
            get => (double)GetValue(ExponentialPowerProperty);
            set => SetValue(ExponentialPowerProperty, value);
        }

        /// <summary>
        /// Pan updates from either handle arrive here, and sender tells which handle moved. Values
        /// are recomputed on every update, so bound sources change while the drag is still in
        /// progress.
        /// </summary>
        private void PanGestureRecognizer_PanUpdated(object sender, PanUpdatedEventArgs e)
        {
            var ellipse = (Ellipse)sender;

            if (ellipse == LeftEllipse)
            {
                if (Microsoft.Maui.Devices.DeviceInfo.Current.Platform == Microsoft.Maui.Devices.DevicePlatform.Android)
                    MoveLeftEllipse(e.TotalX);
                else
                    MoveLeftEllipseIOS(
                        e.TotalX,
                        RightEllipse.X,
                        e.StatusType == GestureStatus.Completed,
                        false);
            }
            else
            {
                if (Microsoft.Maui.Devices.DeviceInfo.Current.Platform == Microsoft.Maui.Devices.DevicePlatform.Android)
                    MoveRightEllipse(e.TotalX);
                else
                    MoveRightEllipseIOS(
                        e.TotalX,
                        RightEllipse.X,
                        e.StatusType == GestureStatus.Completed,
                        false);
            }
            CalculateSliderMinMaxValue();

            if (e.StatusType == GestureStatus.Completed)
            {
                // The handle just dragged is raised above the other, so when both sit at the same
                // point the most recently moved one is on top.
                LeftEllipse.ZIndex = ellipse == LeftEllipse ? 3 : 2;
                RightEllipse.ZIndex = ellipse == RightEllipse ? 3 : 2;
            }
        }

        /// <summary>
        /// Adds x to the left handle's translation, clamped between the track start and the right
        /// handle's current position. Example: translation 40, right handle at 200 and x 180 give
        /// moveX 160, landing at 200.
        /// </summary>
        private void MoveLeftEllipse(double x)
        {
            if (x == 0)
            {
                return;
            }

            var rightEllipseX = RightEllipse.X + RightEllipse.TranslationX;
            var moveX = LeftEllipse.TranslationX + x > rightEllipseX ? rightEllipseX - LeftEllipse.TranslationX : x;
            // This second clamp wins: an overshoot below the start moves back by exactly the
            // current translation, ending at 0.
            moveX = LeftEllipse.TranslationX + x < 0 ? -LeftEllipse.TranslationX : moveX;

            LeftEllipse.TranslationX += moveX;
            AktivLine.TranslationX += moveX;
            AktivLine.WidthRequest = rightEllipseX - LeftEllipse.TranslationX;
        }

        /// <summary>
        /// Keeps the right handle's translation at or below 0 and its position at or right of the
        /// left handle. Example: translation -30 and x 50 give 20 &gt; 0, so moveX is 30 and the
        /// translation ends at 0.
        /// </summary>
        private void MoveRightEllipse(double x)
        {
            if (x == 0)
            {
                return;
            }

            var rightEllipseX = RightEllipse.X + RightEllipse.TranslationX;
            var moveX = rightEllipseX + x < LeftEllipse.TranslationX ? LeftEllipse.TranslationX - rightEllipseX : x;
            moveX = RightEllipse.TranslationX + x > 0 ? Math.Abs(RightEllipse.TranslationX) : moveX;

            RightEllipse.TranslationX += moveX;

            AktivLine.WidthRequest = RightEllipse.X + RightEllipse.TranslationX - LeftEllipse.TranslationX;
        }

        /// <summary>
        /// Here x is the total pan distance since the drag began, added to the saved origin, and
        /// rightEllipseX is the track length. The first clamp yields a distance; the second turns
        /// it into an absolute translation. Example: origin 60 and x 30, with the right handle at
        /// 200, give 90; origin 60 and x -80 give 0.
        /// </summary>
        private void MoveLeftEllipseIOS(double x, double rightEllipseX, bool completed, bool initialize)
        {
            var rightEllipseAX = rightEllipseX + RightEllipse.TranslationX;
            var moveX = 0.0;

            if (x != 0)
            {
                moveX = _translationXLeft + x > rightEllipseAX ? rightEllipseAX - _translationXLeft : x;
                moveX = _translationXLeft + x < 0 ? 0 : _translationXLeft + moveX;

                LeftEllipse.TranslationX = moveX;
                AktivLine.TranslationX = moveX;
                AktivLine.WidthRequest = rightEllipseAX - LeftEllipse.TranslationX;
            }

            // Every update of the drag keeps this handle's position, a clamped 0 included, in
            // _moveX, so on completion, where x is 0, it becomes the new drag origin. During
            // initialization the computed position is used instead.
            if (completed)
            {
                _translationXLeft = initialize ? moveX : _moveX;
            }
            else
            {
                _moveX = LeftEllipse.TranslationX;
            }
        }

        private void MoveRightEllipseIOS(double x, double rightEllipseX, bool completed, bool initialize)
        {
            // Unlike the left variant, this is the proposed position, origin plus x, not the
            // current one.
            var rightEllipseAX = rightEllipseX + _translationXRight + x;
            var moveX = 0.0;

            if (x != 0)
            {
                // On a crossing, this offset lands the handle exactly on the left one. Example:
                // layout X 250, origin -40, x -250 and left handle at 50 give -160, so the
                // translation is -200 and the position is 50.
                moveX = rightEllipseAX < LeftEllipse.TranslationX ? LeftEllipse.TranslationX - _translationXRight - rightEllipseX : x;
                moveX = _translationXRight + x > 0 ? 0 : _translationXRight + moveX;

                RightEllipse.TranslationX = moveX;
                AktivLine.WidthRequest = rightEllipseX + moveX - LeftEllipse.TranslationX;
            }

            if (completed)
            {
                _translationXRight = initialize ? moveX : _moveX;
            }
            else
            {
                _moveX = RightEllipse.TranslationX;
            }
        }

        private void CalculateSliderMinMaxValue()
        {
            // Value units per pixel of track. For example, with SliderMin 0, SliderMax 100000 and
            // RightEllipse.X 250, this is 400, so a left handle at 50 px gives 20000; the left
            // handle counts up from SliderMin.
            var divisor = (SliderMax - SliderMin) / RightEllipse.X;
            var minValue = SliderMin + divisor * LeftEllipse.TranslationX;
            // The right translation is at most 0, so it counts down from SliderMax; -50 px at 400
            // per pixel gives 80000.
            var maxValue = SliderMax + divisor * RightEllipse.TranslationX;

            if (Exponential)
            {
                minValue = ConvertLinToExp(minValue);
                maxValue = ConvertLinToExp(maxValue);
            }

            // A handle at its end reports the exact bound instead of the power-curve result or the
            // value truncated by the (int) cast.
            SliderMinValue = (LeftEllipse.TranslationX == 0) ? SliderMin : (int)minValue;
            SliderMaxValue = (RightEllipse.TranslationX == 0) ? SliderMax : (int)maxValue;
        }

        /// <summary>
        /// Inverse of CalculateSliderMinMaxValue: converts the current values to pixel offsets and
        /// moves the handles there.
        /// </summary>
        public void InitializeRangeSlider()
        {
            if (RightEllipse == null) // noch nicht geladen
            {
                return;
            }

            var minValue = SliderMinValue;
            var maxValue = SliderMaxValue;

            if (Exponential)
            {
                // Example: SliderMin 0, SliderMax 100 and power 2 give 10000 / 100 = 100, so
                // ConvertLinToExp(50) is 25 and ConvertExpToLin(25) is 50.
                _divisor = Math.Pow(SliderMax, ExponentialPower) / (SliderMax - SliderMin);

                minValue = Convert.ToInt32(ConvertExpToLin(minValue));
                maxValue = Convert.ToInt32(ConvertExpToLin(maxValue));
            }
            
            double AktivLineX;
            if (Microsoft.Maui.Devices.DeviceInfo.Current.Platform == Microsoft.Maui.Devices.DevicePlatform.Android)
                AktivLineX = RightEllipse.X;
            else
                AktivLineX = Grid.Width - RightEllipse.WidthRequest;
            // The line is reset to the full track, so it stays full when both values sit at their
            // bounds and neither handle moves.
            AktivLine.WidthRequest = AktivLineX;

            if (AktivLineX != 0)
            {
                // Example: range 0 to 100000 over a 250 px track gives 400 per pixel, so minValue
                // 20000 moves the left handle 50 px and maxValue 80000 moves the right handle -50
                // px. A zero track length skips this division.
                var divisor = (SliderMax - SliderMin) / AktivLineX;
                if (Microsoft.Maui.Devices.DeviceInfo.Current.Platform == Microsoft.Maui.Devices.DevicePlatform.Android)
                {
                    if (minValue > SliderMin)
                    {
                        MoveLeftEllipse((minValue - SliderMin) / divisor);
                    }
                    if (maxValue < SliderMax)
                    {
                        MoveRightEllipse((maxValue - SliderMax) / divisor);
                    }
                }
                else
                {
                    if (minValue > SliderMin)
                    {
                        // Completed and initialize are both true, so the computed position becomes
                        // the stored drag origin for the next pan.
                        MoveLeftEllipseIOS((minValue - SliderMin) / divisor, AktivLineX, true, true);
                    }
                    if (maxValue < SliderMax)
                    {
                        MoveRightEllipseIOS((maxValue - SliderMax) / divisor, AktivLineX, true, true);
                    }
                }
            }
        }

        private double ConvertLinToExp(double value)
        {
            // With a positive power, a linear 0 maps to SliderMin and SliderMax maps to SliderMax.
            return (Math.Pow(value, ExponentialPower) / _divisor) + SliderMin;
        }

        private double ConvertExpToLin(double value)
        {
            // Exact inverse of ConvertLinToExp, solving for the linear value.
            return Math.Pow((value - SliderMin) * _divisor, 1 / ExponentialPower);
        }
    }
}
