/*
 * Lists two update modes; Force is implicitly zero and so the default.
 */
namespace TordaVia.Services
{
    public enum UpdateAppType
    {
        Force,
        Flexible
    }
}
