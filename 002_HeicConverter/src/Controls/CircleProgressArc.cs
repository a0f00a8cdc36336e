/*
 * Draws a progress ring as an open elliptical arc that starts at the top centre and runs clockwise
 * or counterclockwise for Value percent of a full turn. Value is coerced into 0 to 99.999, and a
 * change to it or to Clockwise redraws the arc from DefiningGeometry. Setting ValueSmooth instead
 * animates Value toward the new number.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace HeicConverter.Controls
{
    public sealed class CircleProgressArc : Shape
    {
        #region Props (Dep. Properies)

        public static readonly DependencyProperty ClockwiseProperty = DependencyProperty.Register("Clockwise", typeof(Boolean),  typeof(CircleProgressArc), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));
        /// <summary>
        /// CoerceValue runs on every set, so the effective value always stays between 0 and 99.999.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(Double), typeof(CircleProgressArc), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender, null, CoerceValue));
        /// <summary>
        /// Has no AffectsRender because it draws nothing itself; it only drives Value through
        /// OnValueSmoothChanged.
        /// </summary>
        public static readonly DependencyProperty ValueSmoothProperty = DependencyProperty.Register("ValueSmooth", typeof(Double), typeof(CircleProgressArc), new PropertyMetadata(0.0, OnValueSmoothChanged));

        #endregion Props (Dep. Properies)

        #region Methods (Constructors)

        static CircleProgressArc()
        {
            // One frozen brush serves as the default stroke for every instance; freezing makes it
            // read-only and shareable.
            var defaultStrokeBrush = new SolidColorBrush(Color.FromArgb(255, 255, 0, 150));
            defaultStrokeBrush.Freeze();

            // Overriding metadata for this type alone changes the defaults here without touching
            // other Shape classes.
            StrokeProperty.OverrideMetadata(typeof(CircleProgressArc), new FrameworkPropertyMetadata(defaultStrokeBrush));
            FillProperty.OverrideMetadata(typeof(CircleProgressArc), new FrameworkPropertyMetadata(Brushes.Transparent));
            StrokeThicknessProperty.OverrideMetadata(typeof(CircleProgressArc), new FrameworkPropertyMetadata(5.0));
        }

        #endregion Methods (Constructors)

        #region Props (Funcs)

        public Boolean Clockwise
        {
            get => (Boolean)GetValue(ClockwiseProperty);
            set => SetValue(ClockwiseProperty, value);
        }

        public Double Value
        {
            get => (Double) GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public Double ValueSmooth
        {
            get => (Double)GetValue(ValueSmoothProperty);
            set => SetValue(ValueSmoothProperty, value);
        }

        #endregion Props (Funcs)

        #region Methods (Funcs)

        /// <summary>
        /// The animation runs over 400 ms, from the previous ValueSmooth to the new one, not from
        /// the arc's current animated Value. By default it holds its end value, which then outranks
        /// any value set on Value directly.
        /// </summary>
        public static void OnValueSmoothChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var animation = new DoubleAnimation
            {
                From = (Double) args.OldValue,
                To = (Double) args.NewValue,
                Duration = new Duration(TimeSpan.FromMilliseconds(400)),
                AccelerationRatio = 0.3,
                DecelerationRatio = 0.7
            };

            if (!(obj is CircleProgressArc arc))
            {
                return;
            }

            arc.BeginAnimation(ValueProperty, animation);
        }

        private static object CoerceValue(DependencyObject depObj, object baseVal)
        {
            // Example: 120 becomes 99.999 and -5 becomes 0. Stopping short of 100 keeps the end
            // point off the start point, because an arc whose ends coincide draws nothing.
            return Math.Max(Math.Min((Double) baseVal, 99.999), 0);
        }

        #endregion Methods (Funcs)

        #region Props (Overriden)

        protected override Geometry DefiningGeometry
        {
            get
            {
                #region Prep

                // Angles are in degrees, with 90 at the top because Y is subtracted from the
                // centre below; each percent is 3.6 degrees. Example: Value 25 gives 0 clockwise
                // (right middle) and 180 counterclockwise (left middle).
                Double endAngle;
                if (Clockwise)
                {
                    endAngle = 90 - (Value / 100.0 * 360);
                }
                else
                {
                    endAngle = 90 + (Value / 100.0 * 360);
                }

                // Shrinking by the stroke thickness keeps the stroke, which straddles the path,
                // inside RenderSize; Max(0, ...) prevents negative radii when the shape is smaller
                // than its stroke.
                var width = Math.Max(0, RenderSize.Width - StrokeThickness);
                var height = Math.Max(0, RenderSize.Height - StrokeThickness);
                var startX = width / 2 * Math.Cos(90 * (Math.PI / 180.0));
                var startY = height / 2 * Math.Sin(90 * (Math.PI / 180.0));
                var endX = width / 2 * Math.Cos(endAngle * (Math.PI / 180.0));
                var endY = height / 2 * Math.Sin(endAngle * (Math.PI / 180.0));

                #endregion Prep

                var geometry = new StreamGeometry();

                using (var ctx = geometry.Open())
                {
                    if (Clockwise)
                    {
                        ctx.BeginFigure(new Point(
                                            RenderSize.Width / 2 + startX,
                                            RenderSize.Height / 2 - startY),
                                            true,
                                            false);

                        // The large-arc flag is set once the sweep passes 180 degrees, meaning
                        // Value is above 50. Example: at 75 the sweep is 270, and only the long
                        // way round reaches the left middle.
                        ctx.ArcTo(new Point(
                                      RenderSize.Width / 2 + endX,
                                      RenderSize.Height / 2 - endY),
                                      new Size(width / 2, height / 2),
                                      0,
                                      (90 - endAngle) > 180,
                                      SweepDirection.Clockwise,
                                      true,
                                      false);
                    }
                    else
                    {
                        ctx.BeginFigure(new Point(
                                            RenderSize.Width / 2 + startX,
                                            RenderSize.Height / 2 - startY),
                                            true,
                                            false);

                        // This mirrors the clockwise case: here 90 - endAngle is the negative
                        // sweep, so the flag tests it against -180.
                        ctx.ArcTo(new Point(
                                      RenderSize.Width / 2 + endX,
                                      RenderSize.Height / 2 - endY),
                                      new Size(width / 2, height / 2),
                                      0,
                                      (90 - endAngle) < -180,
                                      SweepDirection.Counterclockwise,
                                      true,
                                      false);
                    }
                }

                return geometry;
            }
        }

        #endregion Props (Overriden)
    }
}
