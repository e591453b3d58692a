/*
 * Declares messaging calls: long and short alerts, a Show and Hide pair, and printing data.
 */
using Newtonsoft.Json;
using Xamarin.Forms;

namespace TordaVia.Services
{
    public interface IMessage
    {
        void LongAlert(string message);
        void ShortAlert(string message);
        void Show(string message);
        void Hide();
        void PrintThis(string data);
    }
}
