// Stand-in for Xceed.Wpf.Toolkit.WatermarkTextBox: a text box that shows Watermark in grey while it is empty.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Xceed.Wpf.Toolkit
{
    public class WatermarkTextBox : TextBox
    {
        public static readonly DependencyProperty WatermarkProperty = DependencyProperty.Register(
            nameof(Watermark), typeof(object), typeof(WatermarkTextBox),
            new PropertyMetadata(null, (d, e) => ((WatermarkTextBox)d).RefreshWatermark()));

        WatermarkAdorner adorner;
        AdornerLayer adornerLayer;

        public WatermarkTextBox()
        {
            Loaded += (s, e) => RefreshWatermark();
            Unloaded += (s, e) => RemoveWatermark();
            TextChanged += (s, e) => RefreshWatermark();
        }

        public object Watermark
        {
            get { return GetValue(WatermarkProperty); }
            set { SetValue(WatermarkProperty, value); }
        }

        void RefreshWatermark()
        {
            // Focus is not checked, so the watermark stays while the empty box has focus; Xceed's
            // hides it there by default.
            bool show = IsLoaded && Watermark != null && string.IsNullOrEmpty(Text);
            if (!show)
            {
                RemoveWatermark();
                return;
            }
            if (adorner == null)
            {
                adornerLayer = AdornerLayer.GetAdornerLayer(this);
                if (adornerLayer == null) return;
                adorner = new WatermarkAdorner(this);
                adornerLayer.Add(adorner);
            }
            adorner.InvalidateVisual();
        }

        void RemoveWatermark()
        {
            if (adorner == null) return;
            adornerLayer.Remove(adorner);
            adorner = null;
            adornerLayer = null;
        }

        // Draws the watermark text over the empty box; clicks pass through to the box.
        sealed class WatermarkAdorner : Adorner
        {
            readonly WatermarkTextBox box;

            public WatermarkAdorner(WatermarkTextBox box) : base(box)
            {
                this.box = box;
                IsHitTestVisible = false;
            }

            protected override void OnRender(DrawingContext drawingContext)
            {
                var text = new FormattedText(box.Watermark?.ToString() ?? string.Empty, CultureInfo.CurrentUICulture,
                    box.FlowDirection, new Typeface(box.FontFamily, box.FontStyle, box.FontWeight, box.FontStretch),
                    box.FontSize, Brushes.Gray, VisualTreeHelper.GetDpi(box).PixelsPerDip);
                drawingContext.DrawText(text, new Point(box.Padding.Left + box.BorderThickness.Left + 3, box.Padding.Top + box.BorderThickness.Top + 1));
            }
        }
    }
}
