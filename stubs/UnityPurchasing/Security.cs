// Stands in for Unity IAP receipt validation (namespace UnityEngine.Purchasing.Security) and for
// the project's generated, obfuscated key classes GooglePlayTangle and AppleTangle, which are
// absent: these stand-ins hold no key, and the validator refuses every receipt.
using System;

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException() { }
        public IAPSecurityException(string message) : base(message) { }
    }

    public class CrossPlatformValidator
    {
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }

        // Always throws: no receipt is valid here.
        public void Validate(string unityIAPReceipt)
        {
            throw new IAPSecurityException("Receipt refused: no store keys in this build");
        }
    }

    // The project's generated key class is absent; this one holds no key.
    public static class GooglePlayTangle
    {
        public static byte[] Data() { return new byte[0]; }
    }

    // The project's generated key class is absent; this one holds no key.
    public static class AppleTangle
    {
        public static byte[] Data() { return new byte[0]; }
    }
}
