/*
 * Two states, Locked (0) and Unlocked (1), numbered by declaration order.
 */
namespace Micro.Pi.Models
{
    public enum ConversionStatus
    {
        Locked,
        Unlocked
    }
}
