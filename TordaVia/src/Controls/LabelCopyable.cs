using System.Linq;
using TordaVia.Services;
using Xamarin.Forms;

namespace TordaVia.Controls
{
    /// <summary>
    /// A Label whose text is copied to the clipboard when tapped. With CopyAsNumber only the
    /// digits are copied, e.g. "IDR 150.000" gives "150000".
    /// </summary>
    public class LabelCopyable : Label
    {
        public static readonly BindableProperty CopyAsNumberProperty =
            BindableProperty.Create(nameof(CopyAsNumber), typeof(bool), typeof(LabelCopyable), false);

        public LabelCopyable()
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => Copy();
            GestureRecognizers.Add(tap);
        }

        public bool CopyAsNumber
        {
            get { return (bool)GetValue(CopyAsNumberProperty); }
            set { SetValue(CopyAsNumberProperty, value); }
        }

        void Copy()
        {
            var text = Text ?? "";
            if (CopyAsNumber)
                text = new string(text.Where(char.IsDigit).ToArray());
            Xamarin.Essentials.Clipboard.SetTextAsync(text);
            DependencyService.Get<IMessage>().ShortAlert("Disalin");
        }
    }
}
