/*
 * Builds one departure row of the class selection page, fresh on each call: a white header card
 * with an airline logo, a route and time line, a flight number and a red price, followed by a
 * horizontally scrolling strip of fares. LoadDataTemplate creates every element first, then sets
 * properties, bindings and resource lookups, and attaches children innermost first before
 * returning the outer StackLayout. Plain bindings resolve against the row's inherited
 * BindingContext. The scroll and tap commands instead reach the page through a "Root" reference,
 * found via the ancestor chain in parentValues. A nested FareChip loader receives this row's
 * ancestors and root, so the fare items it builds later can resolve the same names and resources.
 */
using System;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace TordaVia.Views.Flight {
    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("Views/Flight/ClassSelectorPage.xaml")]
    public partial class ClassSelectorPage : global::Xamarin.Forms.ContentPage {
        private sealed partial class DepartureRow {
            /// <summary>
            /// Returns a new StackLayout on every call, so no element is shared between rows built
            /// from the same template. It reads the parentValues and root fields, which must be
            /// assigned before the first call; the FareChip setup near the end assigns the same two
            /// fields for its own loader.
            /// </summary>
            internal object LoadDataTemplate() {
                // Every object is created before any property is set, so later steps can refer to
                // any of them, for example the ancestor arrays that list grids and stacks before
                // those containers have children.
                global::Xamarin.Forms.RowDefinition __rowdefinition1 = new global::Xamarin.Forms.RowDefinition();
                global::Xamarin.Forms.RowDefinition __rowdefinition2 = new global::Xamarin.Forms.RowDefinition();
                global::Xamarin.Forms.ColumnDefinition __columndefinition1 = new global::Xamarin.Forms.ColumnDefinition();
                global::Xamarin.Forms.ColumnDefinition __columndefinition2 = new global::Xamarin.Forms.ColumnDefinition();
                // Each BindingExtension yields one Binding for one target property. Those without
                // an explicit Source resolve against the BindingContext the row inherits from its
                // item.
                global::Xamarin.Forms.Xaml.BindingExtension __BindingExtension1 = new global::Xamarin.Forms.Xaml.BindingExtension();
                // FFImageLoading's CachedImage shows the airline logo; its placeholder, scale,
                // source binding and grid placement are set further down.
                global::FFImageLoading.Forms.CachedImage __CachedImage1 = new global::FFImageLoading.Forms.CachedImage();
                global::Xamarin.Forms.Xaml.BindingExtension __BindingExtension2 = new global::Xamarin.Forms.Xaml.BindingExtension();
                global::Xamarin.Forms.Span __Span1 = new global::Xamarin.Forms.Span();
                global::Xamarin.Forms.Span __Span2 = new global::Xamarin.Forms.Span();
                global::Xamarin.Forms.Xaml.BindingExtension __BindingExtension3 = new global::Xamarin.Forms.Xaml.BindingExtension();
                global::Xamarin.Forms.Span __Span3 = new global::Xamarin.Forms.Span();
                global::Xamarin.Forms.Span __Span4 = new global::Xamarin.Forms.Span();
                global::Xamarin.Forms.Xaml.BindingExtension __BindingExtension4 = new global::Xamarin.Forms.Xaml.BindingExtension();
                global::Xamarin.Forms.Span __Span5 = new global::Xamarin.Forms.Span();
                global::Xamarin.Forms.Span __Span6 = new global::Xamarin.Forms.Span();
                global::Xamarin.Forms.Xaml.BindingExtension __BindingExtension5 = new global::Xamarin.Forms.Xaml.BindingExtension();
                global::Xamarin.Forms.Span __Span7 = new global::Xamarin.Forms.Span();
                global::Xamarin.Forms.Span __Span8 = new global::Xamarin.Forms.Span();
                // Collects the route and time spans for Label1; the spans are added in display
                // order before it is assigned.
                global::Xamarin.Forms.FormattedString __FormattedString1 = new global::Xamarin.Forms.FormattedString();
                // Label1 carries the formatted route and time text in the top right cell of Grid1.
                global::Xamarin.Forms.Label __Label1 = new global::Xamarin.Forms.Label();
                global::Xamarin.Forms.RowDefinition __rowdefinition3 = new global::Xamarin.Forms.RowDefinition();
                global::Xamarin.Forms.ColumnDefinition __columndefinition3 = new global::Xamarin.Forms.ColumnDefinition();
                global::Xamarin.Forms.ColumnDefinition __columndefinition4 = new global::Xamarin.Forms.ColumnDefinition();
                global::Xamarin.Forms.Xaml.BindingExtension __BindingExtension6 = new global::Xamarin.Forms.Xaml.BindingExtension();
                global::Xamarin.Forms.Span __Span9 = new global::Xamarin.Forms.Span();
                global::Xamarin.Forms.FormattedString __FormattedString2 = new global::Xamarin.Forms.FormattedString();
                global::Xamarin.Forms.Label __Label2 = new global::Xamarin.Forms.Label();
                global::Xamarin.Forms.Xaml.StaticResourceExtension __StaticResourceExtension1 = new global::Xamarin.Forms.Xaml.StaticResourceExtension();
                global::Xamarin.Forms.Xaml.BindingExtension __BindingExtension7 = new global::Xamarin.Forms.Xaml.BindingExtension();
                global::Xamarin.Forms.Xaml.StaticResourceExtension __StaticResourceExtension2 = new global::Xamarin.Forms.Xaml.StaticResourceExtension();
                global::Xamarin.Forms.Xaml.BindingExtension __BindingExtension8 = new global::Xamarin.Forms.Xaml.BindingExtension();
                global::Xamarin.Forms.Label __Label3 = new global::Xamarin.Forms.Label();
                // Grid2 is nested in Grid1's second row and holds the flight number and the price
                // side by side.
                global::Xamarin.Forms.Grid __Grid2 = new global::Xamarin.Forms.Grid();
                global::Xamarin.Forms.Grid __Grid1 = new global::Xamarin.Forms.Grid();
                // StackLayout2 is the white padded card that wraps Grid1.
                global::Xamarin.Forms.StackLayout __StackLayout2 = new global::Xamarin.Forms.StackLayout();
                global::Xamarin.Forms.Xaml.BindingExtension __BindingExtension9 = new global::Xamarin.Forms.Xaml.BindingExtension();
                global::Xamarin.Forms.Xaml.BindingExtension __BindingExtension10 = new global::Xamarin.Forms.Xaml.BindingExtension();
                global::Xamarin.Forms.Xaml.ReferenceExtension __ReferenceExtension1 = new global::Xamarin.Forms.Xaml.ReferenceExtension();
                global::Xamarin.Forms.Xaml.BindingExtension __BindingExtension11 = new global::Xamarin.Forms.Xaml.BindingExtension();
                global::Prism.Behaviors.EventToCommandBehavior __EventToCommandBehavior1 = new global::Prism.Behaviors.EventToCommandBehavior();
                global::Xamarin.Forms.Xaml.BindingExtension __BindingExtension12 = new global::Xamarin.Forms.Xaml.BindingExtension();
                global::Xamarin.Forms.Xaml.ReferenceExtension __ReferenceExtension2 = new global::Xamarin.Forms.Xaml.ReferenceExtension();
                global::Xamarin.Forms.Xaml.BindingExtension __BindingExtension13 = new global::Xamarin.Forms.Xaml.BindingExtension();
                // Holds the per-fare item template; its load function is wired to a FareChip
                // loader only at the end, after the strip has been configured.
                global::Xamarin.Forms.DataTemplate __DataTemplate1dp = new global::Xamarin.Forms.DataTemplate();
                // The fare strip, which receives the row item's Fares property as ItemsSource, a
                // page-level tap command and the fare template below.
                global::TordaVia.Controls.RepeatableStack __RepeatableStack1 = new global::TordaVia.Controls.RepeatableStack();
                // The horizontal scroller that hosts the fare strip; it is registered under the
                // name "Sdep" and carries the scroll-to-command behavior.
                global::TordaVia.Controls.ScrollViewController __ScrollViewController1 = new global::TordaVia.Controls.ScrollViewController();
                // The root of the row. It gets the name scope and is returned at the end with the
                // card and the scroller as its two children.
                global::Xamarin.Forms.StackLayout __StackLayout_0 = new global::Xamarin.Forms.StackLayout();
                // A new name scope per row keeps "Sdep" local. A single scope shared by several
                // rows would reject the second registration of the same name.
                Xamarin.Forms.Internals.NameScope __namescope1 = new Xamarin.Forms.Internals.NameScope();
                // Attaching the scope to the root StackLayout ties this row's name lookups,
                // including the ones handed to the value providers below, to this scope.
                global::Xamarin.Forms.Internals.NameScope.SetNameScope(__StackLayout_0, __namescope1);
                ((global::Xamarin.Forms.Internals.INameScope)__namescope1).RegisterName("Sdep", __ScrollViewController1);
				// StyleId falls back to the registered name only when it is still null, so a
				// StyleId set elsewhere is kept.
				if (__ScrollViewController1.StyleId == null) __ScrollViewController1.StyleId = "Sdep";
                // Zero spacing makes the header card and the fare strip sit flush against each
                // other.
                __StackLayout_0.SetValue(global::Xamarin.Forms.StackLayout.SpacingProperty, 0D);
                // A white background and 10 units of padding on every side form the header card
                // around Grid1.
                __StackLayout2.SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, global::Xamarin.Forms.Color.White);
                __StackLayout2.SetValue(global::Xamarin.Forms.Layout.PaddingProperty, new global::Xamarin.Forms.Thickness(10D));
                __StackLayout2.SetValue(global::Xamarin.Forms.StackLayout.SpacingProperty, 0D);
                // Zero row spacing keeps the route line and the flight-number line touching.
                __Grid1.SetValue(global::Xamarin.Forms.Grid.RowSpacingProperty, 0D);
                // Two star rows split Grid1's height equally between Label1 and the nested Grid2.
                __rowdefinition1.SetValue(global::Xamarin.Forms.RowDefinition.HeightProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("*"));
                ((global::Xamarin.Forms.DefinitionCollection<Xamarin.Forms.RowDefinition>)__Grid1.GetValue(global::Xamarin.Forms.Grid.RowDefinitionsProperty)).Add(__rowdefinition1);
                __rowdefinition2.SetValue(global::Xamarin.Forms.RowDefinition.HeightProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("*"));
                ((global::Xamarin.Forms.DefinitionCollection<Xamarin.Forms.RowDefinition>)__Grid1.GetValue(global::Xamarin.Forms.Grid.RowDefinitionsProperty)).Add(__rowdefinition2);
                // A fixed 45-unit first column holds the logo; the star column after it takes the
                // rest of the width for text.
                __columndefinition1.SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("45"));
                ((global::Xamarin.Forms.DefinitionCollection<Xamarin.Forms.ColumnDefinition>)__Grid1.GetValue(global::Xamarin.Forms.Grid.ColumnDefinitionsProperty)).Add(__columndefinition1);
                __columndefinition2.SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("*"));
                ((global::Xamarin.Forms.DefinitionCollection<Xamarin.Forms.ColumnDefinition>)__Grid1.GetValue(global::Xamarin.Forms.Grid.ColumnDefinitionsProperty)).Add(__columndefinition2);
                // Scaling to 0.9 draws the logo at 90 percent of its laid-out size without
                // changing the space the grid reserves for it.
                __CachedImage1.SetValue(global::Xamarin.Forms.VisualElement.ScaleProperty, (double)0.9);
                // The placeholder image is shown while the bound logo loads; FFImageLoading's own
                // converter turns the file name into a source.
                __CachedImage1.SetValue(global::FFImageLoading.Forms.CachedImage.LoadingPlaceholderProperty, new global::FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("ic_flight_unknown.png"));
                __CachedImage1.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 0);
                // Binds the image source to the item's AirlineLogo. ProvideValue gets null because
                // a plain binding needs no services.
                __BindingExtension1.Path = "AirlineLogo";
                global::Xamarin.Forms.BindingBase __binding1 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__BindingExtension1).ProvideValue(null);
                __CachedImage1.SetBinding(global::FFImageLoading.Forms.CachedImage.SourceProperty, __binding1);
                // Spanning both rows places the logo beside the route line and the flight-number
                // grid alike.
                __CachedImage1.SetValue(global::Xamarin.Forms.Grid.RowSpanProperty, 2);
                __Grid1.Children.Add(__CachedImage1);
                // Column 1, default row 0, vertically centered within its half of the grid height.
                __Label1.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 1);
                __Label1.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
                // The block that follows converts the named size "Small" into a number. The
                // FontSizeConverter reads the target object from the service provider to pick the
                // named size for that element type, so the provider must list the label as its
                // first target.
                global::Xamarin.Forms.Label __Label3AA = __Label1;
                global::Xamarin.Forms.BindableProperty __Label3AAProp = global::Xamarin.Forms.Label.FontSizeProperty;
                // Used through IExtendedTypeConverter, because only that overload receives the
                // service provider the lookup needs.
                global::Xamarin.Forms.FontSizeConverter __Label3AAPropConv = new global::Xamarin.Forms.FontSizeConverter();
                string __Label3AAPropVal = "Small";
                Xamarin.Forms.Xaml.Internals.XamlServiceProvider __serviceProvider0 = new Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
                Xamarin.Forms.Xaml.Internals.XamlServiceProvider __intermediateService1 = __serviceProvider0;
                var __targetProvider1=typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget);
                // parentValues holds the ancestors outside this row, innermost first. The local
                // ancestors go in front, so the full chain runs from the label out to the page.
                var __parentVals1 = this.parentValues;
                var __valuesSize1 = __parentVals1.Length;
                // Worked example: if parentValues has 3 entries, this array has 7. Slots 0 to 3
                // hold the label, Grid1, StackLayout2 and the root StackLayout, and the copy
                // places the outer entries in slots 4 to 6.
                var __vals1 = new object[__valuesSize1+4];
                System.Array.Copy(__parentVals1, 0, __vals1, 4, __valuesSize1);
                // Order matters: slot 0 is the object whose property is being set, and each later
                // slot is the next container outward.
                __vals1[0] = __Label1;
                __vals1[1] = __Grid1;
                __vals1[2] = __StackLayout2;
                __vals1[3] = __StackLayout_0;
                // The value target provider exposes the target chain, the target property and this
                // row's name scope for name lookups.
                global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider __valueProvider1 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(__vals1, global::Xamarin.Forms.Label.FontSizeProperty, (Xamarin.Forms.Internals.INameScope)__namescope1);
                object __object1 = __valueProvider1;
                // The same provider is registered both as IProvideValueTarget and as
                // IReferenceProvider, since one object answers both target and reference queries.
                __intermediateService1.Add(__targetProvider1, __valueProvider1);
                // The reference provider entry lets name lookups walk the same ancestor chain as
                // the target queries.
                __serviceProvider0.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), __object1);
                Xamarin.Forms.Xaml.Internals.XamlServiceProvider __intermediateService0 = __serviceProvider0;
                var __targetprovidertype0 = typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver);
                // The prefix table mirrors the XAML namespace declarations, so the type resolver
                // can map prefixed type names to their namespaces and assemblies.
                Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver __xmlnamespaceresolver0 = new Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
                __xmlnamespaceresolver0.Add("", "http://xamarin.com/schemas/2014/forms");
                __xmlnamespaceresolver0.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
                __xmlnamespaceresolver0.Add("behaviors", "clr-namespace:Prism.Behaviors;assembly=Prism.Forms");
                __xmlnamespaceresolver0.Add("ffimageloading", "clr-namespace:FFImageLoading.Forms;assembly=FFImageLoading.Forms");
                __xmlnamespaceresolver0.Add("converters", "clr-namespace:TordaVia.Converters");
                __xmlnamespaceresolver0.Add("layouts", "clr-namespace:AiForms.Layouts;assembly=AiForms.Layouts");
                __xmlnamespaceresolver0.Add("controls", "clr-namespace:TordaVia.Controls;assembly=TordaVia");
                __xmlnamespaceresolver0.Add("prism", "clr-namespace:Prism.Mvvm;assembly=Prism.Forms");
                // The type resolver is tied to the assembly that contains DepartureRow, which it
                // uses as the default for unqualified local types.
                __intermediateService0.Add(__targetprovidertype0, new Xamarin.Forms.Xaml.Internals.XamlTypeResolver(__xmlnamespaceresolver0, typeof(global::TordaVia.Views.Flight.ClassSelectorPage.DepartureRow).GetTypeInfo().Assembly));
                // A XAML source position is attached so that conversion errors can point back to
                // the markup.
                __serviceProvider0.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new Xamarin.Forms.Xaml.XmlLineInfo(46, 93)));
                // The size is applied only after the provider is complete, because the converter
                // reads the target and type services during this call.
                __Label3AA.SetValue(__Label3AAProp, ((global::Xamarin.Forms.IExtendedTypeConverter)__Label3AAPropConv).ConvertFromInvariantString(__Label3AAPropVal, __serviceProvider0));
                // Label1's text is built from eight spans in order: Std, " • ", Sta, " (", Etd, "
                // - ", Eta, ")". With Std "A", Sta "B" and both times set, the label reads "A • B
                // (time - time)".
                __BindingExtension2.Path = "Std";
                global::Xamarin.Forms.BindingBase __binding2 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__BindingExtension2).ProvideValue(null);
                // Each bound span follows its own property on the row item, so a change to one of
                // them updates only that part of the line.
                __Span1.SetBinding(global::Xamarin.Forms.Span.TextProperty, __binding2);
                __FormattedString1.Spans.Add(__Span1);
                // The literal spans are constant text; only the four bound spans change with the
                // item.
                __Span2.SetValue(global::Xamarin.Forms.Span.TextProperty, " • ");
                __FormattedString1.Spans.Add(__Span2);
                __BindingExtension3.Path = "Sta";
                global::Xamarin.Forms.BindingBase __binding3 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__BindingExtension3).ProvideValue(null);
                __Span3.SetBinding(global::Xamarin.Forms.Span.TextProperty, __binding3);
                __FormattedString1.Spans.Add(__Span3);
                __Span4.SetValue(global::Xamarin.Forms.Span.TextProperty, " (");
                __FormattedString1.Spans.Add(__Span4);
                // The format shows a two-digit day, an abbreviated month, and 24-hour hours and
                // minutes. The quoted colon is written literally instead of using the culture's
                // time separator.
                __BindingExtension4.StringFormat = "{0:dd MMM HH':'mm}";
                __BindingExtension4.Path = "Etd";
                global::Xamarin.Forms.BindingBase __binding4 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__BindingExtension4).ProvideValue(null);
                __Span5.SetBinding(global::Xamarin.Forms.Span.TextProperty, __binding4);
                __FormattedString1.Spans.Add(__Span5);
                __Span6.SetValue(global::Xamarin.Forms.Span.TextProperty, " - ");
                __FormattedString1.Spans.Add(__Span6);
                // Eta uses the same format as Etd, so both times in the brackets read alike.
                __BindingExtension5.StringFormat = "{0:dd MMM HH':'mm}";
                __BindingExtension5.Path = "Eta";
                global::Xamarin.Forms.BindingBase __binding5 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__BindingExtension5).ProvideValue(null);
                __Span7.SetBinding(global::Xamarin.Forms.Span.TextProperty, __binding5);
                __FormattedString1.Spans.Add(__Span7);
                __Span8.SetValue(global::Xamarin.Forms.Span.TextProperty, ")");
                __FormattedString1.Spans.Add(__Span8);
                // All spans are added before the FormattedString is assigned, and the label shows
                // them in insertion order.
                __Label1.SetValue(global::Xamarin.Forms.Label.FormattedTextProperty, __FormattedString1);
                __Grid1.Children.Add(__Label1);
                // Grid2 sits in Grid1's second row and in column 1, so it lies under the route
                // text and does not overlap the logo column.
                __Grid2.SetValue(global::Xamarin.Forms.Grid.RowProperty, 1);
                __Grid2.SetValue(global::Xamarin.Forms.Grid.ColumnSpanProperty, 1);
                __Grid2.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 1);
                // One star row and two equal star columns split the remaining width in half:
                // flight number on the left, price on the right.
                __rowdefinition3.SetValue(global::Xamarin.Forms.RowDefinition.HeightProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("*"));
                ((global::Xamarin.Forms.DefinitionCollection<Xamarin.Forms.RowDefinition>)__Grid2.GetValue(global::Xamarin.Forms.Grid.RowDefinitionsProperty)).Add(__rowdefinition3);
                __columndefinition3.SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("*"));
                ((global::Xamarin.Forms.DefinitionCollection<Xamarin.Forms.ColumnDefinition>)__Grid2.GetValue(global::Xamarin.Forms.Grid.ColumnDefinitionsProperty)).Add(__columndefinition3);
                __columndefinition4.SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("*"));
                ((global::Xamarin.Forms.DefinitionCollection<Xamarin.Forms.ColumnDefinition>)__Grid2.GetValue(global::Xamarin.Forms.Grid.ColumnDefinitionsProperty)).Add(__columndefinition4);
                // Same font-size conversion as for Label1, but Label2 sits one level deeper,
                // inside Grid2.
                global::Xamarin.Forms.Label __Label3AB = __Label2;
                global::Xamarin.Forms.BindableProperty __Label3ABProp = global::Xamarin.Forms.Label.FontSizeProperty;
                global::Xamarin.Forms.FontSizeConverter __Label3ABPropConv = new global::Xamarin.Forms.FontSizeConverter();
                string __Label3ABPropVal = "Small";
                Xamarin.Forms.Xaml.Internals.XamlServiceProvider __serviceProvider1 = new Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
                Xamarin.Forms.Xaml.Internals.XamlServiceProvider __intermediateService3 = __serviceProvider1;
                var __targetProvider3=typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget);
                var __parentVals3 = this.parentValues;
                var __valuesSize3 = __parentVals3.Length;
                // Five local slots this time: Label2, Grid2, Grid1, StackLayout2 and the root,
                // then the outer ancestors.
                var __vals3 = new object[__valuesSize3+5];
                System.Array.Copy(__parentVals3, 0, __vals3, 5, __valuesSize3);
                __vals3[0] = __Label2;
                __vals3[1] = __Grid2;
                __vals3[2] = __Grid1;
                __vals3[3] = __StackLayout2;
                __vals3[4] = __StackLayout_0;
                // As before, the target property is Label.FontSizeProperty and the row's own name
                // scope answers name lookups.
                global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider __valueProvider3 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(__vals3, global::Xamarin.Forms.Label.FontSizeProperty, (Xamarin.Forms.Internals.INameScope)__namescope1);
                object __object3 = __valueProvider3;
                __intermediateService3.Add(__targetProvider3, __valueProvider3);
                __serviceProvider1.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), __object3);
                Xamarin.Forms.Xaml.Internals.XamlServiceProvider __intermediateService2 = __serviceProvider1;
                var __targetprovidertype2 = typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver);
                Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver __xmlnamespaceresolver2 = new Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
                __xmlnamespaceresolver2.Add("", "http://xamarin.com/schemas/2014/forms");
                __xmlnamespaceresolver2.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
                __xmlnamespaceresolver2.Add("behaviors", "clr-namespace:Prism.Behaviors;assembly=Prism.Forms");
                __xmlnamespaceresolver2.Add("ffimageloading", "clr-namespace:FFImageLoading.Forms;assembly=FFImageLoading.Forms");
                __xmlnamespaceresolver2.Add("converters", "clr-namespace:TordaVia.Converters");
                __xmlnamespaceresolver2.Add("layouts", "clr-namespace:AiForms.Layouts;assembly=AiForms.Layouts");
                __xmlnamespaceresolver2.Add("controls", "clr-namespace:TordaVia.Controls;assembly=TordaVia");
                __xmlnamespaceresolver2.Add("prism", "clr-namespace:Prism.Mvvm;assembly=Prism.Forms");
                __intermediateService2.Add(__targetprovidertype2, new Xamarin.Forms.Xaml.Internals.XamlTypeResolver(__xmlnamespaceresolver2, typeof(global::TordaVia.Views.Flight.ClassSelectorPage.DepartureRow).GetTypeInfo().Assembly));
                // This provider carries its own XAML source position, so an error here is reported
                // at Label2's markup rather than Label1's.
                __serviceProvider1.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new Xamarin.Forms.Xaml.XmlLineInfo(68, 56)));
                __Label3AB.SetValue(__Label3ABProp, ((global::Xamarin.Forms.IExtendedTypeConverter)__Label3ABPropConv).ConvertFromInvariantString(__Label3ABPropVal, __serviceProvider1));
                // Each RGB channel at 0.4 with full alpha gives an opaque medium gray for the
                // flight number.
                __Label2.SetValue(global::Xamarin.Forms.Label.TextColorProperty, new global::Xamarin.Forms.Color(0.4000000059604645, 0.4000000059604645, 0.4000000059604645, 1D));
                // Tail truncation cuts a long flight number at the end with an ellipsis instead of
                // wrapping it onto another line.
                __Label2.SetValue(global::Xamarin.Forms.Label.LineBreakModeProperty, global::Xamarin.Forms.LineBreakMode.TailTruncation);
                // The only span binds FlightNo; the same property also feeds the scroller's
                // ListenId further down.
                __BindingExtension6.Path = "FlightNo";
                global::Xamarin.Forms.BindingBase __binding6 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__BindingExtension6).ProvideValue(null);
                __Span9.SetBinding(global::Xamarin.Forms.Span.TextProperty, __binding6);
                __FormattedString2.Spans.Add(__Span9);
                __Label2.SetValue(global::Xamarin.Forms.Label.FormattedTextProperty, __FormattedString2);
                __Grid2.Children.Add(__Label2);
                // The price converter is looked up under the key "idr". A StaticResourceExtension
                // searches the resources of the objects in the target chain and then the
                // application's resources, and raises an error if the key is not found.
                __StaticResourceExtension1.Key = "idr";
                global::Xamarin.Forms.Xaml.StaticResourceExtension __StaticResourceExtension01 = __StaticResourceExtension1;
                Xamarin.Forms.Xaml.Internals.XamlServiceProvider __serviceProvider2 = new Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
                Xamarin.Forms.Xaml.Internals.XamlServiceProvider __intermediateService5 = __serviceProvider2;
                var __targetProvider5=typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget);
                var __parentVals5 = this.parentValues;
                var __valuesSize5 = __parentVals5.Length;
                // Six local slots, because the target is the BindingExtension itself, one level
                // inside Label3, followed by Grid2, Grid1, StackLayout2 and the root.
                var __vals5 = new object[__valuesSize5+6];
                System.Array.Copy(__parentVals5, 0, __vals5, 6, __valuesSize5);
                __vals5[0] = __BindingExtension7;
                __vals5[1] = __Label3;
                __vals5[2] = __Grid2;
                __vals5[3] = __Grid1;
                __vals5[4] = __StackLayout2;
                __vals5[5] = __StackLayout_0;
                // The target property here is BindingExtension.Converter, found by reflection by
                // its name; FirstOrDefault yields null if no property has that name.
                global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider __valueProvider5 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(__vals5, typeof(global::Xamarin.Forms.Xaml.BindingExtension).GetRuntimeProperties().FirstOrDefault(pi => pi.Name == "Converter"), (Xamarin.Forms.Internals.INameScope)__namescope1);
                object __object5 = __valueProvider5;
                __intermediateService5.Add(__targetProvider5, __valueProvider5);
                __serviceProvider2.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), __object5);
                Xamarin.Forms.Xaml.Internals.XamlServiceProvider __intermediateService4 = __serviceProvider2;
                var __targetprovidertype4 = typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver);
                Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver __xmlnamespaceresolver4 = new Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
                __xmlnamespaceresolver4.Add("", "http://xamarin.com/schemas/2014/forms");
                __xmlnamespaceresolver4.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
                __xmlnamespaceresolver4.Add("behaviors", "clr-namespace:Prism.Behaviors;assembly=Prism.Forms");
                __xmlnamespaceresolver4.Add("ffimageloading", "clr-namespace:FFImageLoading.Forms;assembly=FFImageLoading.Forms");
                __xmlnamespaceresolver4.Add("converters", "clr-namespace:TordaVia.Converters");
                __xmlnamespaceresolver4.Add("layouts", "clr-namespace:AiForms.Layouts;assembly=AiForms.Layouts");
                __xmlnamespaceresolver4.Add("controls", "clr-namespace:TordaVia.Controls;assembly=TordaVia");
                __xmlnamespaceresolver4.Add("prism", "clr-namespace:Prism.Mvvm;assembly=Prism.Forms");
                __intermediateService4.Add(__targetprovidertype4, new Xamarin.Forms.Xaml.Internals.XamlTypeResolver(__xmlnamespaceresolver4, typeof(global::TordaVia.Views.Flight.ClassSelectorPage.DepartureRow).GetTypeInfo().Assembly));
                // This position marks the converter reference inside Label3's text binding; the
                // visibility converter below gets a different position on the same element.
                __serviceProvider2.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new Xamarin.Forms.Xaml.XmlLineInfo(75, 56)));
                // The resource must be resolved before the binding is produced, since ProvideValue
                // below reads the Converter already set on the extension.
                var __StaticResourceExtension01Val = __StaticResourceExtension01.ProvideValue(__serviceProvider2);
                // The cast throws InvalidCastException if the "idr" resource is not an
                // IValueConverter.
                __BindingExtension7.Converter = (global::Xamarin.Forms.IValueConverter)__StaticResourceExtension01Val;
                // The converter runs first and its result is then placed into this format, so the
                // label shows "IDR " followed by whatever the converter returns for SelectedPrice.
                __BindingExtension7.StringFormat = "IDR {0}";
                // SelectedPrice is read from the row item, the same context as the other plain
                // bindings.
                __BindingExtension7.Path = "SelectedPrice";
                global::Xamarin.Forms.BindingBase __binding7 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__BindingExtension7).ProvideValue(null);
                // The binding is attached to Text, so a change to SelectedPrice refreshes the
                // shown price.
                __Label3.SetBinding(global::Xamarin.Forms.Label.TextProperty, __binding7);
                // A second converter, "ZeroToBoolean", drives Label3's visibility from the same
                // SelectedPrice value, so the text and the visibility change together.
                __StaticResourceExtension2.Key = "ZeroToBoolean";
                global::Xamarin.Forms.Xaml.StaticResourceExtension __StaticResourceExtension02 = __StaticResourceExtension2;
                Xamarin.Forms.Xaml.Internals.XamlServiceProvider __serviceProvider3 = new Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
                Xamarin.Forms.Xaml.Internals.XamlServiceProvider __intermediateService7 = __serviceProvider3;
                var __targetProvider7=typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget);
                var __parentVals7 = this.parentValues;
                var __valuesSize7 = __parentVals7.Length;
                var __vals7 = new object[__valuesSize7+6];
                System.Array.Copy(__parentVals7, 0, __vals7, 6, __valuesSize7);
                __vals7[0] = __BindingExtension8;
                __vals7[1] = __Label3;
                __vals7[2] = __Grid2;
                __vals7[3] = __Grid1;
                __vals7[4] = __StackLayout2;
                __vals7[5] = __StackLayout_0;
                // Same chain as the "idr" lookup, with this second binding extension at slot 0 as
                // the target.
                global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider __valueProvider7 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(__vals7, typeof(global::Xamarin.Forms.Xaml.BindingExtension).GetRuntimeProperties().FirstOrDefault(pi => pi.Name == "Converter"), (Xamarin.Forms.Internals.INameScope)__namescope1);
                object __object7 = __valueProvider7;
                __intermediateService7.Add(__targetProvider7, __valueProvider7);
                __serviceProvider3.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), __object7);
                Xamarin.Forms.Xaml.Internals.XamlServiceProvider __intermediateService6 = __serviceProvider3;
                var __targetprovidertype6 = typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver);
                Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver __xmlnamespaceresolver6 = new Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
                __xmlnamespaceresolver6.Add("", "http://xamarin.com/schemas/2014/forms");
                __xmlnamespaceresolver6.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
                __xmlnamespaceresolver6.Add("behaviors", "clr-namespace:Prism.Behaviors;assembly=Prism.Forms");
                __xmlnamespaceresolver6.Add("ffimageloading", "clr-namespace:FFImageLoading.Forms;assembly=FFImageLoading.Forms");
                __xmlnamespaceresolver6.Add("converters", "clr-namespace:TordaVia.Converters");
                __xmlnamespaceresolver6.Add("layouts", "clr-namespace:AiForms.Layouts;assembly=AiForms.Layouts");
                __xmlnamespaceresolver6.Add("controls", "clr-namespace:TordaVia.Controls;assembly=TordaVia");
                __xmlnamespaceresolver6.Add("prism", "clr-namespace:Prism.Mvvm;assembly=Prism.Forms");
                __intermediateService6.Add(__targetprovidertype6, new Xamarin.Forms.Xaml.Internals.XamlTypeResolver(__xmlnamespaceresolver6, typeof(global::TordaVia.Views.Flight.ClassSelectorPage.DepartureRow).GetTypeInfo().Assembly));
                __serviceProvider3.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new Xamarin.Forms.Xaml.XmlLineInfo(75, 143)));
                // Resolved through the same resource search as "idr", from Label3 outward to the
                // application.
                var __StaticResourceExtension02Val = __StaticResourceExtension02.ProvideValue(__serviceProvider3);
                // As with the text converter, the resolved object must be an IValueConverter or
                // the cast throws.
                __BindingExtension8.Converter = (global::Xamarin.Forms.IValueConverter)__StaticResourceExtension02Val;
                __BindingExtension8.Path = "SelectedPrice";
                global::Xamarin.Forms.BindingBase __binding8 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__BindingExtension8).ProvideValue(null);
                // IsVisible follows the converter's result for SelectedPrice; Label3 has no other
                // visibility setting.
                __Label3.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, __binding8);
                // Red bold text, end-aligned in column 1, keeps the price against the right edge
                // of the card.
                __Label3.SetValue(global::Xamarin.Forms.Label.TextColorProperty, global::Xamarin.Forms.Color.Red);
                __Label3.SetValue(global::Xamarin.Forms.Label.FontAttributesProperty, new global::Xamarin.Forms.FontAttributesConverter().ConvertFromInvariantString("Bold"));
                __Label3.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 1);
                __Label3.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.End);
                __Grid2.Children.Add(__Label3);
                // Children are attached innermost first: Grid2 into Grid1, Grid1 into the card,
                // and the card into the root, so each container is complete when it is added.
                __Grid1.Children.Add(__Grid2);
                __StackLayout2.Children.Add(__Grid1);
                __StackLayout_0.Children.Add(__StackLayout2);
                // The scroller's ListenId takes the item's FlightNo, bound like the labels above
                // so it follows the row item.
                __BindingExtension9.Path = "FlightNo";
                global::Xamarin.Forms.BindingBase __binding9 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__BindingExtension9).ProvideValue(null);
                __ScrollViewController1.SetBinding(global::TordaVia.Controls.ScrollViewController.ListenIdProperty, __binding9);
                __BindingExtension10.Path = "Std";
                global::Xamarin.Forms.BindingBase __binding10 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__BindingExtension10).ProvideValue(null);
                // ListenIdd takes the item's Std in the same way.
                __ScrollViewController1.SetBinding(global::TordaVia.Controls.ScrollViewController.ListenIddProperty, __binding10);
                // Horizontal orientation with the scroll bar hidden; the 20-unit left padding
                // offsets the first fare from the edge.
                __ScrollViewController1.SetValue(global::Xamarin.Forms.ScrollView.OrientationProperty, global::Xamarin.Forms.ScrollOrientation.Horizontal);
                __ScrollViewController1.SetValue(global::Xamarin.Forms.Grid.RowProperty, 0);
                __ScrollViewController1.SetValue(global::Xamarin.Forms.ScrollView.HorizontalScrollBarVisibilityProperty, global::Xamarin.Forms.ScrollBarVisibility.Never);
                __ScrollViewController1.SetValue(global::Xamarin.Forms.Layout.PaddingProperty, new global::Xamarin.Forms.Thickness(20D, 0, 0, 0));
                // The Prism behavior listens for the scroller's Scrolled event and runs its bound
                // command each time the event fires.
                __EventToCommandBehavior1.SetValue(Prism.Behaviors.EventToCommandBehavior.EventNameProperty, "Scrolled");
                // "Root" is not registered in this row's scope, which holds only "Sdep", so it has
                // to be resolved through the outer ancestors copied in from parentValues.
                __ReferenceExtension1.Name = "Root";
                global::Xamarin.Forms.Xaml.ReferenceExtension __ReferenceExtension01 = __ReferenceExtension1;
                Xamarin.Forms.Xaml.Internals.XamlServiceProvider __serviceProvider4 = new Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
                Xamarin.Forms.Xaml.Internals.XamlServiceProvider __intermediateService9 = __serviceProvider4;
                var __targetProvider9=typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget);
                var __parentVals9 = this.parentValues;
                var __valuesSize9 = __parentVals9.Length;
                // Four local slots: the binding extension, the behavior, the scroller and the
                // root, ahead of the outer ancestors that must contain "Root".
                var __vals9 = new object[__valuesSize9+4];
                System.Array.Copy(__parentVals9, 0, __vals9, 4, __valuesSize9);
                __vals9[0] = __BindingExtension11;
                __vals9[1] = __EventToCommandBehavior1;
                __vals9[2] = __ScrollViewController1;
                __vals9[3] = __StackLayout_0;
                // The target property for this reference is BindingExtension.Source, found by
                // reflection by its name.
                global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider __valueProvider9 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(__vals9, typeof(global::Xamarin.Forms.Xaml.BindingExtension).GetRuntimeProperties().FirstOrDefault(pi => pi.Name == "Source"), (Xamarin.Forms.Internals.INameScope)__namescope1);
                object __object9 = __valueProvider9;
                __intermediateService9.Add(__targetProvider9, __valueProvider9);
                __serviceProvider4.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), __object9);
                Xamarin.Forms.Xaml.Internals.XamlServiceProvider __intermediateService8 = __serviceProvider4;
                var __targetprovidertype8 = typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver);
                Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver __xmlnamespaceresolver8 = new Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
                __xmlnamespaceresolver8.Add("", "http://xamarin.com/schemas/2014/forms");
                __xmlnamespaceresolver8.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
                __xmlnamespaceresolver8.Add("behaviors", "clr-namespace:Prism.Behaviors;assembly=Prism.Forms");
                __xmlnamespaceresolver8.Add("ffimageloading", "clr-namespace:FFImageLoading.Forms;assembly=FFImageLoading.Forms");
                __xmlnamespaceresolver8.Add("converters", "clr-namespace:TordaVia.Converters");
                __xmlnamespaceresolver8.Add("layouts", "clr-namespace:AiForms.Layouts;assembly=AiForms.Layouts");
                __xmlnamespaceresolver8.Add("controls", "clr-namespace:TordaVia.Controls;assembly=TordaVia");
                __xmlnamespaceresolver8.Add("prism", "clr-namespace:Prism.Mvvm;assembly=Prism.Forms");
                __intermediateService8.Add(__targetprovidertype8, new Xamarin.Forms.Xaml.Internals.XamlTypeResolver(__xmlnamespaceresolver8, typeof(global::TordaVia.Views.Flight.ClassSelectorPage.DepartureRow).GetTypeInfo().Assembly));
                __serviceProvider4.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new Xamarin.Forms.Xaml.XmlLineInfo(81, 100)));
                // The referenced object becomes the binding source in place of the row's
                // BindingContext for this binding only.
                var __ReferenceExtension01Val = __ReferenceExtension01.ProvideValue(__serviceProvider4);
                __BindingExtension11.Source = __ReferenceExtension01Val;
                // The path walks from the referenced object into its BindingContext, so the
                // command comes from the page-level context instead of the row item that the plain
                // bindings use.
                __BindingExtension11.Path = "BindingContext.ScrollClassDep";
                global::Xamarin.Forms.BindingBase __binding11 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__BindingExtension11).ProvideValue(null);
                // The command binding sits on the behavior, which is why the behavior appears in
                // the ancestor chain for this reference.
                __EventToCommandBehavior1.SetBinding(Prism.Behaviors.EventToCommandBehavior.CommandProperty, __binding11);
                // EventArgsParameterPath "ScrollX" passes the event argument's horizontal offset
                // as the command parameter instead of the whole event args. The behavior is then
                // added to the scroller's Behaviors collection, which attaches it.
                __EventToCommandBehavior1.SetValue(Prism.Behaviors.EventToCommandBehavior.EventArgsParameterPathProperty, "ScrollX");
                ((global::System.Collections.Generic.ICollection<global::Xamarin.Forms.Behavior>)__ScrollViewController1.GetValue(global::Xamarin.Forms.VisualElement.BehaviorsProperty)).Add(__EventToCommandBehavior1);
                // The strip lays the fares out side by side with 5 units of padding.
                __RepeatableStack1.SetValue(global::Xamarin.Forms.StackLayout.OrientationProperty, global::Xamarin.Forms.StackOrientation.Horizontal);
                __RepeatableStack1.SetValue(global::Xamarin.Forms.Layout.PaddingProperty, new global::Xamarin.Forms.Thickness(5D));
                // ItemsSource takes the row item's Fares property.
                __BindingExtension12.Path = "Fares";
                global::Xamarin.Forms.BindingBase __binding12 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__BindingExtension12).ProvideValue(null);
                __RepeatableStack1.SetBinding(global::TordaVia.Controls.RepeatableStack.ItemsSourceProperty, __binding12);
                // A second "Root" reference, resolved the same way through the outer ancestors,
                // supplies the source for the tap command.
                __ReferenceExtension2.Name = "Root";
                global::Xamarin.Forms.Xaml.ReferenceExtension __ReferenceExtension02 = __ReferenceExtension2;
                Xamarin.Forms.Xaml.Internals.XamlServiceProvider __serviceProvider5 = new Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
                Xamarin.Forms.Xaml.Internals.XamlServiceProvider __intermediateService11 = __serviceProvider5;
                var __targetProvider11=typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget);
                var __parentVals11 = this.parentValues;
                var __valuesSize11 = __parentVals11.Length;
                var __vals11 = new object[__valuesSize11+4];
                System.Array.Copy(__parentVals11, 0, __vals11, 4, __valuesSize11);
                __vals11[0] = __BindingExtension13;
                __vals11[1] = __RepeatableStack1;
                __vals11[2] = __ScrollViewController1;
                __vals11[3] = __StackLayout_0;
                // Here the strip replaces the behavior in the chain, so the reference is looked up
                // from the strip outward.
                global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider __valueProvider11 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(__vals11, typeof(global::Xamarin.Forms.Xaml.BindingExtension).GetRuntimeProperties().FirstOrDefault(pi => pi.Name == "Source"), (Xamarin.Forms.Internals.INameScope)__namescope1);
                object __object11 = __valueProvider11;
                __intermediateService11.Add(__targetProvider11, __valueProvider11);
                __serviceProvider5.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), __object11);
                Xamarin.Forms.Xaml.Internals.XamlServiceProvider __intermediateService10 = __serviceProvider5;
                var __targetprovidertype10 = typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver);
                Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver __xmlnamespaceresolver10 = new Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
                __xmlnamespaceresolver10.Add("", "http://xamarin.com/schemas/2014/forms");
                __xmlnamespaceresolver10.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
                __xmlnamespaceresolver10.Add("behaviors", "clr-namespace:Prism.Behaviors;assembly=Prism.Forms");
                __xmlnamespaceresolver10.Add("ffimageloading", "clr-namespace:FFImageLoading.Forms;assembly=FFImageLoading.Forms");
                __xmlnamespaceresolver10.Add("converters", "clr-namespace:TordaVia.Converters");
                __xmlnamespaceresolver10.Add("layouts", "clr-namespace:AiForms.Layouts;assembly=AiForms.Layouts");
                __xmlnamespaceresolver10.Add("controls", "clr-namespace:TordaVia.Controls;assembly=TordaVia");
                __xmlnamespaceresolver10.Add("prism", "clr-namespace:Prism.Mvvm;assembly=Prism.Forms");
                __intermediateService10.Add(__targetprovidertype10, new Xamarin.Forms.Xaml.Internals.XamlTypeResolver(__xmlnamespaceresolver10, typeof(global::TordaVia.Views.Flight.ClassSelectorPage.DepartureRow).GetTypeInfo().Assembly));
                __serviceProvider5.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new Xamarin.Forms.Xaml.XmlLineInfo(83, 134)));
                // Resolved before ProvideValue, because the binding reads Source from the
                // extension when it is produced.
                var __ReferenceExtension02Val = __ReferenceExtension02.ProvideValue(__serviceProvider5);
                __BindingExtension13.Source = __ReferenceExtension02Val;
                // The tap command comes from the page's BindingContext under ClassClikced, again
                // bypassing the row item's context.
                __BindingExtension13.Path = "BindingContext.ClassClikced";
                global::Xamarin.Forms.BindingBase __binding13 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__BindingExtension13).ProvideValue(null);
                // Bound to ItemTapCommand, so the strip and not each fare item holds the command.
                __RepeatableStack1.SetBinding(global::TordaVia.Controls.RepeatableStack.ItemTapCommandProperty, __binding13);
                // The fare item loader is set up before it is handed to the DataTemplate, so the
                // template can call it on demand.
                ClassSelectorPage.DepartureRow.FareChip __template1 = new ClassSelectorPage.DepartureRow.FareChip();
                var __parentVals12 = this.parentValues;
                var __valuesSize12 = __parentVals12.Length;
                // Its ancestor chain starts with the DataTemplate, then the strip, the scroller
                // and the root, ahead of this row's outer ancestors, so "Root" and resources stay
                // reachable from each fare item.
                var __vals12 = new object[__valuesSize12+4];
                System.Array.Copy(__parentVals12, 0, __vals12, 4, __valuesSize12);
                __vals12[0] = __DataTemplate1dp;
                __vals12[1] = __RepeatableStack1;
                __vals12[2] = __ScrollViewController1;
                __vals12[3] = __StackLayout_0;
                // parentValues and root must be set before LoadTemplate can run. The next
                // statement points LoadTemplate at the loader's method, so each fare item is built
                // by FareChip.LoadDataTemplate when a fare item is needed.
                __template1.parentValues = __vals12;
                // The root is passed down unchanged, so every nested loader shares the same root
                // as this row.
                __template1.root = this.root;
                ((Xamarin.Forms.Internals.IDataTemplate)__DataTemplate1dp).LoadTemplate = new System.Func<object>(__template1.LoadDataTemplate);
                // The template is assigned only after its load function is set, so the strip never
                // receives a template without one.
                __RepeatableStack1.SetValue(global::TordaVia.Controls.RepeatableStack.ItemTemplateProperty, __DataTemplate1dp);
                // The strip becomes the scroller's only content.
                __ScrollViewController1.Content = __RepeatableStack1;
                // The scroller is added after the card, making it the root's second child and
                // placing it below the header.
                __StackLayout_0.Children.Add(__ScrollViewController1);
                // The returned root carries this row's name scope, so "Sdep" resolves within this
                // tree.
                return __StackLayout_0;
            }
        }
    }
}
