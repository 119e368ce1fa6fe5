/*
 * Reads the Android manifest under Plugins/Android when the component starts and logs the
 * android:name of each uses-permission entry. It then empties the loaded document and saves a new
 * file holding a single activity element to Application.dataPath.
 */
using UnityEngine;
using System.Xml;

public class ManifestHelper : MonoBehaviour
{
    string[] requiredPermissions = {
        "com.android.vending.BILLING",
        "android.permission.INTERNET",
        "android.permission.ACCESS_NETWORK_STATE",
        "android.permission.WRITE_EXTERNAL_STORAGE",
        "android.permission.GET_ACCOUNTS",
        "android.permission.USE_CREDENTIALS"
    };

    string[] requiredActivities = {
        "<activity android:name=\"com.chartboost.sdk.CBImpressionActivity\" android:configChanges=\"keyboardHidden|orientation|screenSize\" android:excludeFromRecents=\"true\" android:hardwareAccelerated=\"true\" android:theme=\"@android:style/Theme.Translucent.NoTitleBar.Fullscreen\" />",
        "<activity android:name=\"com.applovin.adview.AppLovinInterstitialActivity\" android:clearTaskOnLaunch=\"false\" />",
        "<activity android:name=\"com.applovin.adview.AppLovinConfirmationActivity\" android:clearTaskOnLaunch=\"false\" />",
        "android.permission.WRITE_EXTERNAL_STORAGE",
        "android.permission.GET_ACCOUNTS",
        "android.permission.USE_CREDENTIALS"
    };

    void Start()
    {
        XmlDocument doc = new XmlDocument();
        // With no resolver, external resources such as a DTD are not fetched while loading.
        doc.XmlResolver = null;
        doc.Load(Application.dataPath + "/Plugins/Android/AndroidManifest.xml");
        XmlNodeList nodelist = doc.GetElementsByTagName("uses-permission");

        for (int i = 0; i < nodelist.Count; i++)
        {
            // Each uses-permission element needs an android:name attribute; otherwise GetNamedItem
            // returns null and reading Value throws.
            Debug.Log(nodelist.Item(i).Attributes.GetNamedItem("android:name").Value);
        }

        // RemoveAll clears every node of the loaded manifest, so the saved file contains only the
        // element built below.
        doc.RemoveAll();

        Debug.Log(doc.NamespaceURI);
        XmlElement activity = doc.CreateElement("activity");
        activity.SetAttribute("name", doc.NamespaceURI, "AppLovinConfirmationActivity");
        doc.AppendChild(activity);
        // Save replaces any file already at that path.
        doc.Save(Application.dataPath + "/AndroidManifest.xml");
    }
}
