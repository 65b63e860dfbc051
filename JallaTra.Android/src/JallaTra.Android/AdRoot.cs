/*
 * Root of the deserialized ad JSON, wrapping its list of banners.
 */
using System.Collections.Generic;

namespace JallaTra.Android
{
    public class AdRoot
    {
        public List<AdBanner> ads { get; set; }
    }
}
