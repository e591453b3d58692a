/*
 * Lists three outcome values; Ok is zero, so a default-initialized value reads as Ok.
 */
namespace TordaVia.Services
{
    public enum UpdateAppResult
    {
        Ok = 0,
        Cancel,
        Failed
    }
}
