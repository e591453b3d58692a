// Stand-in for AiForms.Layouts (WrapLayout, RepeatableWrapLayout). WrapLayout places its children in rows,
// wrapping at its width; with UniformColumns each row has that many equal columns, and IsSquare makes each
// child as tall as it is wide. RepeatableWrapLayout makes one child per ItemsSource item from ItemTemplate
// (BindingContext = the item), remakes them when the collection changes, and runs ItemTapCommand with the
// item when a child is tapped.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Input;
using Xamarin.Forms;

namespace AiForms.Layouts
{
    public class WrapLayout : Layout<View>
    {
        public static readonly BindableProperty SpacingProperty =
            BindableProperty.Create(nameof(Spacing), typeof(double), typeof(WrapLayout), 0d, propertyChanged: OnLayoutPropertyChanged);

        public static readonly BindableProperty IsSquareProperty =
            BindableProperty.Create(nameof(IsSquare), typeof(bool), typeof(WrapLayout), false, propertyChanged: OnLayoutPropertyChanged);

        public static readonly BindableProperty UniformColumnsProperty =
            BindableProperty.Create(nameof(UniformColumns), typeof(int), typeof(WrapLayout), 0, propertyChanged: OnLayoutPropertyChanged);

        public double Spacing
        {
            get { return (double)GetValue(SpacingProperty); }
            set { SetValue(SpacingProperty, value); }
        }

        public bool IsSquare
        {
            get { return (bool)GetValue(IsSquareProperty); }
            set { SetValue(IsSquareProperty, value); }
        }

        public int UniformColumns
        {
            get { return (int)GetValue(UniformColumnsProperty); }
            set { SetValue(UniformColumnsProperty, value); }
        }

        private static void OnLayoutPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((WrapLayout)bindable).InvalidateLayout();
        }

        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            var width = double.IsInfinity(widthConstraint) ? 0d : widthConstraint;
            var height = Arrange(width, null);
            return new SizeRequest(new Size(width, height));
        }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            Arrange(width, (child, bounds) => LayoutChildIntoBoundingRegion(child, new Rectangle(x + bounds.X, y + bounds.Y, bounds.Width, bounds.Height)));
        }

        // Places the visible children in rows within width and returns the height used.
        private double Arrange(double width, Action<View, Rectangle> place)
        {
            double left = 0, top = 0, rowHeight = 0;
            var columns = UniformColumns;
            var columnWidth = columns > 0 ? Math.Max(0, (width - Spacing * (columns - 1)) / columns) : 0;
            var column = 0;
            foreach (var child in Children)
            {
                if (!child.IsVisible)
                {
                    continue;
                }
                Size size;
                if (columns > 0)
                {
                    size = new Size(columnWidth, IsSquare ? columnWidth : child.Measure(columnWidth, double.PositiveInfinity, MeasureFlags.IncludeMargins).Request.Height);
                    if (column == columns)
                    {
                        column = 0;
                    }
                    if (column == 0 && left > 0)
                    {
                        left = 0;
                        top += rowHeight + Spacing;
                        rowHeight = 0;
                    }
                    column++;
                }
                else
                {
                    size = child.Measure(width > 0 ? width : double.PositiveInfinity, double.PositiveInfinity, MeasureFlags.IncludeMargins).Request;
                    if (IsSquare)
                    {
                        size = new Size(size.Width, size.Width);
                    }
                    if (left > 0 && width > 0 && left + size.Width > width)
                    {
                        left = 0;
                        top += rowHeight + Spacing;
                        rowHeight = 0;
                    }
                }
                place?.Invoke(child, new Rectangle(left, top, size.Width, size.Height));
                left += size.Width + Spacing;
                rowHeight = Math.Max(rowHeight, size.Height);
            }
            return top + rowHeight;
        }
    }

    public class RepeatableWrapLayout : WrapLayout
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(RepeatableWrapLayout), null, propertyChanged: OnItemsSourceChanged);

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(RepeatableWrapLayout), null, propertyChanged: (b, o, n) => ((RepeatableWrapLayout)b).MakeChildren());

        public static readonly BindableProperty ItemTapCommandProperty =
            BindableProperty.Create(nameof(ItemTapCommand), typeof(ICommand), typeof(RepeatableWrapLayout));

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        public ICommand ItemTapCommand
        {
            get { return (ICommand)GetValue(ItemTapCommandProperty); }
            set { SetValue(ItemTapCommandProperty, value); }
        }

        private static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var layout = (RepeatableWrapLayout)bindable;
            if (oldValue is INotifyCollectionChanged oldCollection)
            {
                oldCollection.CollectionChanged -= layout.OnCollectionChanged;
            }
            if (newValue is INotifyCollectionChanged newCollection)
            {
                newCollection.CollectionChanged += layout.OnCollectionChanged;
            }
            layout.MakeChildren();
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            MakeChildren();
        }

        private void MakeChildren()
        {
            Children.Clear();
            if (ItemsSource == null || ItemTemplate == null)
            {
                return;
            }
            foreach (var item in ItemsSource)
            {
                var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
                var content = template.CreateContent();
                var view = content as View ?? ((ViewCell)content).View;
                view.BindingContext = item;
                view.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = new Command(() =>
                    {
                        if (ItemTapCommand?.CanExecute(item) == true)
                        {
                            ItemTapCommand.Execute(item);
                        }
                    })
                });
                Children.Add(view);
            }
        }
    }
}
