/*
 * Two kinds, Unlimited (0) and RemoveAds (1), numbered by declaration order.
 */
namespace Micro.Pi.Models
{
    public enum ConversionType
    {
        Unlimited,
        RemoveAds
    }
}
