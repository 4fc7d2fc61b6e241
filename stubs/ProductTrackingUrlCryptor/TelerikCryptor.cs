// Stand-in for the thank-you page's URL-parameter cipher (ProductTrackingUrlCryptor), the maker's
// library, which is not served here. Only the member part 018 calls. It enciphers nothing: the
// parameters go out as they are, escaped for a URL when asked.
using System;

namespace ProductTrackingUrlCryptor
{
    public class TelerikCryptor
    {
        public string Encrypt(string value, bool urlEncode)
        {
            return urlEncode ? Uri.EscapeDataString(value) : value;
        }
    }
}
