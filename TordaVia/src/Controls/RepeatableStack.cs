/*
 * Changing ItemsSource moves the CollectionChanged subscription from the old collection to the new
 * one and then rebuilds. A template change or any collection event also rebuilds. Each rebuild
 * drops every child and makes fresh views, so per-view state is lost and the cost grows with the
 * item count. Until ItemsSource and ItemTemplate are both set, the stack stays empty.
 */
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Input;
using Xamarin.Forms;

namespace TordaVia.Controls
{
    /// <summary>
    /// A StackLayout that holds one view per ItemsSource item, made from ItemTemplate with the item
    /// as its BindingContext. The views are made again whenever the source, the template or the
    /// collection changes. A tap on a view runs ItemTapCommand with that view's item.
    /// </summary>
    public class RepeatableStack : StackLayout
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(RepeatableStack), null, propertyChanged: OnItemsSourceChanged);

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(RepeatableStack), null,
                propertyChanged: (b, o, n) => ((RepeatableStack)b).Populate());

        public static readonly BindableProperty ItemTapCommandProperty =
            BindableProperty.Create(nameof(ItemTapCommand), typeof(ICommand), typeof(RepeatableStack), null);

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

        static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var stack = (RepeatableStack)bindable;
            // Unhooking the old collection stops it from rebuilding this stack after it has been
            // replaced, and drops its reference to this stack.
            if (oldValue is INotifyCollectionChanged oldItems)
                oldItems.CollectionChanged -= stack.OnCollectionChanged;
            if (newValue is INotifyCollectionChanged newItems)
                newItems.CollectionChanged += stack.OnCollectionChanged;
            stack.Populate();
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Populate();
        }

        void Populate()
        {
            Children.Clear();
            if (ItemsSource == null || ItemTemplate == null)
                return;

            foreach (var item in ItemsSource)
            {
                // A DataTemplateSelector is asked once per item, so one source can mix layouts; a
                // plain DataTemplate is used as it is.
                var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
                var content = template.CreateContent();
                // The template may give a View directly or a ViewCell, as ListView templates do;
                // for a ViewCell, its View is used. Any other content makes the cast fail.
                var view = content as View ?? ((ViewCell)content).View;
                view.BindingContext = item;

                var tap = new TapGestureRecognizer();
                // The handler captures this view's item and reads ItemTapCommand only when tapped,
                // so a command bound after the views were made is still used. CanExecute is
                // checked with the same item.
                tap.Tapped += (s, e) =>
                {
                    var command = ItemTapCommand;
                    if (command != null && command.CanExecute(item))
                        command.Execute(item);
                };
                view.GestureRecognizers.Add(tap);
                Children.Add(view);
            }
        }
    }
}
