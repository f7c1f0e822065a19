/*
 * Describes one purchasable conversion for display. Type, Status and Price are the only settable
 * inputs, and every other property is recomputed from Type or Status on each read. The product ID
 * comes from IAPConstants, so it follows the device package name.
 */
using Xamarin.Forms;
using Micro.Pi.IAP;

namespace Micro.Pi.Models
{
    public class ConversionModel
    {
        public ConversionType Type { get; set; }

        public string Name => GetName();

        public string Icon => GetIcon();

        public ConversionStatus Status { get; set; }

        public string StatusIcon => GetStatusIcon();

        public Color StatusColor => GetStatusColor();

        public string ProductId => GetProductId();

        public string Price { get; set; }

        private string GetIcon()
        {
            // Any type other than the two known ones gets an empty icon, an empty name and an
            // empty product ID.
            switch(Type)
            {
                case ConversionType.Unlimited:
                    return "ic_all_inclusive_black_24dp";
                case ConversionType.RemoveAds:
                    return "ic_block_black_24dp";
                default:
                    return string.Empty;
            }
        }

        private string GetName()
        {
            switch (Type)
            {
                case ConversionType.Unlimited:
                    return "Unlimited Conversion";
                case ConversionType.RemoveAds:
                    return "Remove Ads";
                default:
                    return string.Empty;
            }
        }

        private string GetStatusIcon()
        {
            // Only Unlocked shows the done icon with the primary color; every other status gets
            // the lock icon and red.
            if (Status == ConversionStatus.Unlocked)
            {
                return "ic_done_black_24dp";
            }
            else
            {
                return "ic_lock_outline_black_24dp";
            }
        }

        private Color GetStatusColor()
        {
            if (Status == ConversionStatus.Unlocked)
            {
                return ColorEx.Primary;
            }
            else
            {
                return Color.Red;
            }
        }

        /// <summary>
        /// PurchasePage reads this value from a tapped row and passes it to PurchaseAsync, so an
        /// unknown type sends an empty ID.
        /// </summary>
        private string GetProductId()
        {
            switch (Type)
            {
                case ConversionType.Unlimited:
                    return IAPConstants.UnlimitedConversion;
                case ConversionType.RemoveAds:
                    return IAPConstants.RemoveAds;
                default:
                    return string.Empty;
            }
        }
    }
}
