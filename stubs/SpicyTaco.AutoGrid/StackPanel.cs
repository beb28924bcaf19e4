// Stand-in for SpicyTaco.AutoGrid's StackPanel (not served): a panel that stacks its children in its
// Orientation, where a child marked StackPanelFill.Fill takes the length that the others leave.
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace AutoGrid
{
    public enum StackPanelFill
    {
        Auto,
        Fill,
        Ignored
    }

    /// <summary>
    /// Unlike SpicyTaco.AutoGrid's StackPanel, this stub defines no MarginBetweenChildren property,
    /// so no gap between children can be set.
    /// </summary>
    public class StackPanel : Panel
    {
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(Orientation), typeof(StackPanel),
            new FrameworkPropertyMetadata(Orientation.Vertical, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public static readonly DependencyProperty FillProperty = DependencyProperty.RegisterAttached("Fill", typeof(StackPanelFill), typeof(StackPanel),
            new FrameworkPropertyMetadata(StackPanelFill.Auto, FrameworkPropertyMetadataOptions.AffectsParentMeasure | FrameworkPropertyMetadataOptions.AffectsParentArrange));

        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        public static void SetFill(DependencyObject element, StackPanelFill value) { element.SetValue(FillProperty, value); }
        public static StackPanelFill GetFill(DependencyObject element) { return (StackPanelFill)element.GetValue(FillProperty); }

        bool Horizontal => Orientation == Orientation.Horizontal;
        double Along(Size s) => Horizontal ? s.Width : s.Height;
        double Across(Size s) => Horizontal ? s.Height : s.Width;
        Size Make(double along, double across) => Horizontal ? new Size(along, across) : new Size(across, along);

        protected override Size MeasureOverride(Size availableSize)
        {
            double used = 0, across = 0;
            var children = InternalChildren.Cast<UIElement>().ToList();
            foreach (var child in children.Where(c => GetFill(c) != StackPanelFill.Fill))
            {
                child.Measure(Make(double.PositiveInfinity, Across(availableSize)));
                used += Along(child.DesiredSize);
                across = Math.Max(across, Across(child.DesiredSize));
            }
            var fills = children.Where(c => GetFill(c) == StackPanelFill.Fill).ToList();
            double left = Math.Max(0, Along(availableSize) - used);
            foreach (var child in fills)
            {
                child.Measure(Make(double.IsInfinity(left) ? left : left / fills.Count, Across(availableSize)));
                used += Along(child.DesiredSize);
                across = Math.Max(across, Across(child.DesiredSize));
            }
            return Make(used, across);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            var children = InternalChildren.Cast<UIElement>().ToList();
            var fills = children.Where(c => GetFill(c) == StackPanelFill.Fill).ToList();
            double fixedLength = children.Except(fills).Sum(c => Along(c.DesiredSize));
            double fillLength = fills.Count == 0 ? 0 : Math.Max(0, Along(finalSize) - fixedLength) / fills.Count;
            double offset = 0;
            foreach (var child in children)
            {
                double length = fills.Contains(child) ? fillLength : Along(child.DesiredSize);
                var size = Make(length, Across(finalSize));
                child.Arrange(new Rect(Horizontal ? new Point(offset, 0) : new Point(0, offset), size));
                offset += length;
            }
            return finalSize;
        }
    }
}
