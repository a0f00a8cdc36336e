using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Interactivity;
using System.Windows.Media;

namespace HeicConverter.Behaviors
{
    /// <summary>
    /// Enable Rubberband selection for a WPF listbox object.
    /// </summary>
    [Description("Enable Rubberband selection for a WPF listbox object.")]
    public sealed class RubberBandBehavior : Behavior<ListBox>
    {
        #region Props

        private RubberBandAdorner _rubberBandAdorner;

        #endregion Props

        #region Methods (Constructors)

        /// <summary>
        /// instantiates a new <see cref="RubberBandBehavior"/> type.
        /// </summary>
        public RubberBandBehavior()
        {
        }

        #endregion Methods (Constructors)

        /// <summary>
        /// Called after the behavior is attached to an AssociatedObject.
        /// </summary>
        /// <remarks>
        /// Override this to hook up functionality to the AssociatedObject.
        /// </remarks>
        protected override void OnAttached()
        {
            // Waits for Loaded because the adorner layer is found by walking up the visual tree.
            AssociatedObject.Loaded += OnLoaded;
            base.OnAttached();
        }

        private void OnLoaded(Object sender, RoutedEventArgs e)
        {
            // One adorner serves every load: a reload moves it into the current layer instead of
            // adding another one with its own mouse handlers.
            var rubberBandAdorner = _rubberBandAdorner ?? (_rubberBandAdorner = new RubberBandAdorner(AssociatedObject));
            var layer = AdornerLayer.GetAdornerLayer(AssociatedObject);
            // Without an adorner layer above the list, rubber-band selection is not added.
            if (layer == null)
            {
                return;
            }

            (VisualTreeHelper.GetParent(rubberBandAdorner) as AdornerLayer)?.Remove(rubberBandAdorner);
            layer.Add(rubberBandAdorner);
        }

        /// <summary>
        /// Called when the behavior is being detached from its AssociatedObject, but before it has actually occurred.
        /// </summary>
        /// <remarks>
        /// Override this to unhook functionality from the AssociatedObject.
        /// </remarks>
        protected override void OnDetaching()
        {
            // Only stops later Loaded handling; an adorner already added stays in the layer.
            AssociatedObject.Loaded -= OnLoaded;
            base.OnDetaching();
        }
    }
}
