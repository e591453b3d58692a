/*
 * Builds this page from its XAML at runtime, then looks up two named elements and stores them in
 * private fields so the code-behind can reach them.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace TordaVia.Views.Ship
{
	[global::Xamarin.Forms.Xaml.XamlFilePath("Views/Ship/PelniSummaryPage.xaml")]
	public partial class PelniSummaryPage : global::Xamarin.Forms.ContentPage
	{
		[global::System.CodeDom.Compiler.GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
		private global::Xamarin.Forms.ScrollView ScrollViewBody;
		[global::System.CodeDom.Compiler.GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
		private global::AiForms.Layouts.RepeatableWrapLayout RepeatLayout;
		private void __InitComponentRuntime()
		{
			// This load must come first, because the FindByName lookups below only find names that
			// this load creates.
			global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(PelniSummaryPage));
			// The string must match the element's x:Name in the XAML.
			ScrollViewBody = this.FindByName<global::Xamarin.Forms.ScrollView>("ScrollViewBody");
			RepeatLayout = this.FindByName<global::AiForms.Layouts.RepeatableWrapLayout>("RepeatLayout");
		}
	}
}
