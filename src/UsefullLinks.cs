/*
 * Holds the program's service addresses as static strings: regional activation bases and
 * endpoints, version and update checks, localized download pages, prefixes for popup and tips
 * content, login, geocoding and help pages. SelectBestLink probes the Europe and Asia activation
 * bases one after the other, times each successful response, then stores and returns the faster
 * one. Static readonly fields are set once, in textual order, when the class is first used. So
 * ActivationUrl and the two endpoints after it are built from selectedBaseActivationUrl as it
 * stands then, the Europe base, and are not rebuilt when SelectBestLink changes it.
 */
using System;
using UnityEngine;
using Zalnorel.Global;
using System.Threading.Tasks;
using System.Linq;
using System.Diagnostics;
using System.Net.Http;
using System.Collections.Generic;
using Debug = UnityEngine.Debug;

public static class UsefullLinks {


    public static readonly string BaseActivationUrl = "https://www.vendor.example/activationRentara/";
    public static readonly string EuropeBaseActivationUrl = "https://adlm-europe.vendor.example/activationRentara/";
    public static readonly string AsiaBaseActivationUrl = "https://adlm-asia.vendor.example/activationRentara/";
    /// <summary>
    /// Must stay above the endpoint fields that read it, since static initializers run top to
    /// bottom; placed below them it would still be null, and they would get only their path part.
    /// </summary>
    static string selectedBaseActivationUrl = EuropeBaseActivationUrl;
    /// <summary>
    /// Returns an empty string when neither base answers with a success status. Because the probes
    /// run one after another, a call can take up to about twice timeoutSeconds.
    /// </summary>
    public static async Task<string> SelectBestLink(int timeoutSeconds = 5) {        
        string url1 = EuropeBaseActivationUrl;
        string url2 = AsiaBaseActivationUrl;
        
        // Keyed by URL, and each URL is added at most once.
        var urlTimings = new Dictionary<string, long>();
        
        using (var client = new HttpClient()) {
            // The timeout applies to each request separately.
            client.Timeout = TimeSpan.FromSeconds(timeoutSeconds);
            
            // Test first URL
            try {
                var stopwatch = Stopwatch.StartNew();
                // By default GetAsync waits for the whole body, so the measured time covers the
                // download and not only the first byte.
                var response = await client.GetAsync(url1);
                // A non-success status is neither timed nor logged, and that base counts as
                // unavailable.
                if (response.IsSuccessStatusCode) {
                    stopwatch.Stop();
                    urlTimings.Add(url1, stopwatch.ElapsedMilliseconds);
                    Debug.Log($"URL1 response time: {stopwatch.ElapsedMilliseconds}ms - {url1}");
                }
            }
            catch (Exception e) {
                Debug.LogWarning($"URL1 failed: {e.Message} - {url1}");
            }
            
            // Test second URL
            try {
                var stopwatch = Stopwatch.StartNew();
                var response = await client.GetAsync(url2);
                if (response.IsSuccessStatusCode) {
                    stopwatch.Stop();
                    urlTimings.Add(url2, stopwatch.ElapsedMilliseconds);
                    Debug.Log($"URL2 response time: {stopwatch.ElapsedMilliseconds}ms - {url2}");
                }
            }
            catch (Exception e) {
                Debug.LogWarning($"URL2 failed: {e.Message} - {url2}");
            }
        }
        
        // If neither URL worked
        if (urlTimings.Count == 0) {
            Debug.LogError($"Both URLs are unavailable");
            return string.Empty;
        }
        
        // Return the URL with the fastest response time
        string fastest = urlTimings.Aggregate((l, r) => l.Value < r.Value ? l : r).Key;
        Debug.Log($"Best URL selected: {fastest} ({urlTimings[fastest]}ms)");

        // Set only when at least one probe succeeded; if both fail, the earlier value stays.
        selectedBaseActivationUrl = fastest;

        return fastest;
    }


    public static readonly string ActivationUrl = selectedBaseActivationUrl + "requests/activation2.php";
    public static readonly string k_ActivationUrlLite = selectedBaseActivationUrl + "requests/activation2.php";
    public static readonly string k_DeactivationUrl = selectedBaseActivationUrl + "requests/deactivation.php";

    /// <summary>
    /// The version checks use the main host directly, not the selected base.
    /// </summary>
    public static readonly string k_CheckNewVersion = "https://www.vendor.example/activationRentara/" + "checkNewVersion.php";
    public static readonly string k_CheckNewVersionMac = "https://www.vendor.example/activationRentara/" + "checkNewVersionMac.php";
    public static readonly string k_CheckNewVersioniOS = "https://www.vendor.example/activationRentara/" + "checkNewVersioniOS.php";
    
    public static readonly string appStoreLink = "https://apps.apple.com/app/rentara-3d/id583293879";
    public static readonly string UpdateCheckJsonFile = "https://downloadapps-europe.vendor.example/rentara3dapp/patcheswindows/update_index.json";
    public static readonly string UpdateCheckJsonFileMacIntel = "https://downloadapps-europe.vendor.example/rentara3dapp/update_macintel/update_macintel.json";
    public static readonly string UpdateCheckJsonFileMacArm = "https://downloadapps-europe.vendor.example/rentara3dapp/update_macsilicon/update_macsilicon.json";

    /// <summary>
    /// The English and German links point to the same page.
    /// </summary>
    public static readonly string downloadLinkEnglish = "https://www.product.example/download/";
    public static readonly string downloadLinkFrench = "https://www.product.example/telecharger/";    
    public static readonly string downloadLinkGerman = "https://www.product.example/download/";
    public static readonly string downloadLinkItalian = "https://www.product.example/scarica/";
    public static readonly string downloadLinkSpanish = "https://www.product.example/descargar/";

    /// <summary>
    /// These three end in an underscore and are prefixes, not complete addresses.
    /// </summary>
    public static readonly string popUpMajUrl = "https://www.vendor.example/activationRentara/00_configs/maj/maj_";
	public static readonly string PopupAnnonceUrl = "https://www.vendor.example/activationRentara/00_configs/annonce/annonce_";
    public static readonly string tipsLink = "https://www.vendor.example/activationRentara/00_configs/tips/tips_";

    /// <summary>
    /// The full and Lite logins use different scripts on the same main host.
    /// </summary>
    public static readonly string LOGIN_ADDRESS = "https://www.vendor.example/activationRentara/requests/getUserInfos_v45.php";
    public static readonly string LOGIN_ADDRESS_LITE = "https://www.vendor.example/activationRentara/requests/getUserInfos2_v45Lite.php";

    public static readonly string mode2dGeoAddressSearchUrl = "https://data.geopf.fr/geocodage";

    public static readonly string helpVideoLink = "https://www.youtube.com/watch?v=-P9-EXoEJtE&list=PLwFAhIpbMJMS_Hb8S04KD_9qvWQ6nJz81";
    public static readonly string helpUserGuideLink = "http://www.vendor-docs.example/01_userguide/";
    public static readonly string helpContactUsLink = "https://www.product.example/#contact";

}
