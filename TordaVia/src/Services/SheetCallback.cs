/*
 * Declares a one-method callback contract that receives an integer options value.
 */
namespace TordaVia.Services
{
    public interface SheetCallback
    {
        void Callback(int options);
    }
}
