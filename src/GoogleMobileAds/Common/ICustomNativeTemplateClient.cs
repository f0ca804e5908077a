/*
 * Declares what a custom native template client must provide: its template id, named text and
 * image-byte assets, a list of asset names, and click and impression reporting.
 */
using System.Collections.Generic;
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Common
{
    public interface ICustomNativeTemplateClient
    {
        string GetTemplateId();

        byte[] GetImageByteArray(string key);

        List<string> GetAvailableAssetNames();

        string GetText(string key);

        void PerformClick(string assetName);

        void RecordImpression();
    }
}
