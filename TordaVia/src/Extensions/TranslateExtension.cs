using System;
using System.Reflection;
using TordaVia.Resources;
using Xamarin.Forms.Xaml;

namespace TordaVia.Extensions
{
    /// <summary>
    /// Gives the AppResource text named by Text. An unknown key is returned as it is.
    /// </summary>
    public class TranslateExtension : IMarkupExtension
    {
        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
                return null;
            var property = typeof(AppResource).GetProperty(Text, BindingFlags.Public | BindingFlags.Static);
            return property?.GetValue(null) as string ?? Text;
        }
    }
}
