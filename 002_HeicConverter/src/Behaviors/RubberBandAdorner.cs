using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace HeicConverter.Behaviors
{
    /// <summary>
    /// Adorner to offer rubberband sample for a selection surface.
    /// </summary>
    public sealed class RubberBandAdorner : Adorner
    {
        #region Props

        private Point _startpoint;

        private Point _currentpoint;

        private readonly Brush _brush;

        private Boolean _isSelecting;
        private ScrollViewer _viewer;
        private ScrollBar _scrollbar;

        #endregion Props

        #region Methods (Constructors)

        /// <summary>
        /// instantiates a new <see cref="RubberBandAdorner"/> type.
        /// </summary>
        /// <param name="adornedElement">The element to host the adorner.</param>
        public RubberBandAdorner(UIElement adornedElement)
            : base(adornedElement)
        {
            // Hit testing is off so the overlay never takes clicks meant for the list.
            IsHitTestVisible = false;
            adornedElement.MouseLeftButtonDown += OnElementMouseLeftButtonDown;
            adornedElement.MouseMove += OnElementMouseMove;
            adornedElement.PreviewMouseLeftButtonUp += OnPreviewMouseLeftButtonUp;

            _brush = new SolidColorBrush(SystemColors.HighlightColor) { Opacity = 0.3 };
        }

        private void OnElementMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var selector = AdornedElement as ListBox;

            if (selector?.SelectedItems != null)
            {
                // Selection is cleared only in modes that allow several items; Single mode keeps
                // its item.
                if (selector.SelectionMode == SelectionMode.Extended || selector.SelectionMode == SelectionMode.Multiple)
                {
                    selector.SelectedItems.Clear();
                }
            }

            _startpoint = Mouse.GetPosition(AdornedElement);
            // Capture keeps moves coming after the pointer leaves the list; a non-ListBox gives
            // null, which releases capture instead.
            Mouse.Capture(selector);
            _isSelecting = true;
        }

        private void OnElementMouseMove(object sender, MouseEventArgs e)
        {
            // Moves only count while the button is held after a press on this element.
            if (e.LeftButton != MouseButtonState.Pressed || !_isSelecting)
            {
                return;
            }

            _currentpoint = Mouse.GetPosition(AdornedElement);
            // The scroll checks below need the pointer as it is, before the clamp.
            var pointerY = _currentpoint.Y;

            // The moving corner is kept within 0 to 450 across and 0 to 470 down.
            if (_currentpoint.X < 0)
            {
                _currentpoint.X = 0;
            }
            else if (_currentpoint.X > 450)
            {
                _currentpoint.X = 450;
            }

            if (_currentpoint.Y < 0)
            {
                _currentpoint.Y = 0;
            }
            else if (_currentpoint.Y > 470)
            {
                _currentpoint.Y = 470;
            }

            var selector = AdornedElement as Selector;

            // Found once and cached, as the first match in depth-first order.
            if (_viewer == null)
            {
                _viewer = FindVisualChild<ScrollViewer>(selector);
            }

            if (_scrollbar == null)
            {
                _scrollbar = FindVisualChild<ScrollBar>(_viewer);
            }

            if (selector != null && selector.Items.Count > 0)
            {
                // While the list can scroll, the start corner shifts 50 per move event toward the
                // edge being crossed. The clamped corner never lies past either edge, so the
                // pointer is tested instead.
                if (pointerY > ((FrameworkElement)AdornedElement).ActualHeight && _viewer.VerticalOffset < selector.ActualHeight && _scrollbar.Visibility == Visibility.Visible)
                {
                    _startpoint.Y -= 50;
                }
                else if (pointerY < 0 && _viewer.VerticalOffset > 0 && _scrollbar.Visibility == Visibility.Visible)
                {
                    _startpoint.Y += 50;
                }
            }

            InvalidateVisual();

            if (selector == null)
            {
                return;
            }

            // Only items with a realized container are tested; others keep their selection state.
            foreach (var dataItem in selector.Items)
            {
                if (selector.ItemContainerGenerator.ContainerFromItem(dataItem) is ListBoxItem item)
                {
                    var point = item.TransformToAncestor(AdornedElement).Transform(new Point(0, 0));

                    // Rect accepts the two corners in either order. Items leaving the band are
                    // deselected, and an edge merely touching counts as a hit.
                    var rect = new Rect(_startpoint, _currentpoint);
                    var innerRect = new Rect(point.X, point.Y, item.ActualWidth, item.ActualHeight);
                    item.IsSelected = rect.IntersectsWith(innerRect);
                }
            }
        }

        private void OnPreviewMouseLeftButtonUp(Object sender, MouseButtonEventArgs e)
        {
            Reset();
        }

        /// <summary>
        /// Depth-first search below obj, not including obj itself; returns the first match or null.
        /// </summary>
        public static TChildItem FindVisualChild<TChildItem>(DependencyObject obj) where TChildItem : DependencyObject
        {
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                var child = VisualTreeHelper.GetChild(obj, i);

                if (child is TChildItem item)
                {
                    return item;
                }

                var childOfChild = FindVisualChild<TChildItem>(child);

                if (childOfChild != null)
                {
                    return childOfChild;
                }
            }

            return null;
        }

        #endregion Methods (Constructors)

        /// <summary>
        /// When overridden in a derived class, participates in rendering operations that are directed by the layout system. The rendering instructions for this element are not used directly when this method is invoked, and are instead preserved for later asynchronous use by layout and drawing.
        /// </summary>
        /// <param name="drawingContext">The drawing instructions for a specific element. This context is provided to the layout system.</param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            // A zero-size band has nothing to draw; a null geometry draws nothing.
            if (_startpoint.Equals(_currentpoint))
            {
                drawingContext.DrawGeometry(_brush, null, null);
            }
            else
            {
                var rect = new Rect(_startpoint, _currentpoint);
                drawingContext.DrawGeometry(_brush, new Pen(SystemColors.HighlightBrush, 1), new RectangleGeometry(rect));
            }

            base.OnRender(drawingContext);
        }

        private void Reset()
        {
            // Zeroed corners make the next render draw nothing; clearing the flag ignores moves
            // until the next press.
            _currentpoint = new Point(0, 0);
            _startpoint = new Point(0, 0);
            AdornedElement.ReleaseMouseCapture();
            InvalidateVisual();
            _isSelecting = false;
        }
    }
}
