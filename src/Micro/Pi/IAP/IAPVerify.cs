using System;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Plugin.InAppBilling.Abstractions;

namespace Micro.Pi.IAP
{
    /// <summary>
    /// Checks the store's RSA signature of the signed purchase data against the store's public key.
    /// </summary>
    public class IAPVerify : IInAppBillingVerifyPurchase
    {
        /// <summary>
        /// The app's base64 public key from the store console; until it is set, every check refuses.
        /// </summary>
        public static string PublicKey = "YOUR_STORE_PUBLIC_KEY";

        public Task<bool> VerifyPurchase(string signedData, string signature, string productId = null, string transactionId = null)
        {
            try
            {
                using (var rsa = RSA.Create())
                {
                    rsa.ImportSubjectPublicKeyInfo(Convert.FromBase64String(PublicKey), out _);
                    return Task.FromResult(rsa.VerifyData(Encoding.UTF8.GetBytes(signedData), Convert.FromBase64String(signature),
                        HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1));
                }
            }
            catch (Exception)
            {
                return Task.FromResult(false);
            }
        }
    }
}
