/*
 * Posts metric strings as form fields to trackingUrl through one component reached via the static
 * use field, which Send creates on demand. Every form carries an id fetched once from the server
 * and kept in PlayerPrefs. Until the id arrives, Send queues metrics; Update flushes the queue
 * when the request finishes, or drops it on failure. Nothing is sent offline, or over a carrier
 * network when that preference is off.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Elsatia/Metrics/SendMetrics")]
public class SendMetrics : MonoBehaviour {
    const string GENUDIDTITLE = "genudid";
    const string SPICETITLE = "spice";
    const string METRICTITLE = "metric";

    /// <summary>
    /// Separates the parts inside one metric string, as in the id request message.
    /// </summary>
    public const string METRICDELIMINATOR = "|";
    public const string SENDCARRIERTITLE = "sendovercarrier";

    public const string GENUDIDERROR = "error";

    string _genUdid = string.Empty;
    public string genUdid { get { return _genUdid; } }
    /// <summary>
    /// Id request in flight; Update polls it and clears it when done.
    /// </summary>
    private WWW pendingGenUdid;

    /// <summary>
    /// Metrics sent before the id arrives; Update flushes or discards them together.
    /// </summary>
    List<string> pendingMetrics = new List<string>();
    public void AddPendingMetric(string metric) {
        pendingMetrics.Add(metric);
    }

    public string trackingUrl = "http://tracking.metrics.example";
    public bool canSendOverCarrierNetwork = true;

    public static SendMetrics use;
    public void Awake() {
        // Keeps the first instance; a later one removes only its own component, not its
        // GameObject.
        if (use != null && use != this) {
            Debug.Log("There can be only one Send Metrics");
            Destroy(this);
            return;
        }
        use = this;

        GetGenUdid();
    }

    public void Update() {
        // While paused, a finished id request is not processed and queued metrics wait.
        if (!GamePauser.isPlaying) return;

        if (pendingGenUdid != null)
            if (pendingGenUdid.isDone) {
                // Stores the error marker when the request fails, the reply is empty, or it starts
                // with the request title rather than an id.
                _genUdid = (!string.IsNullOrEmpty(pendingGenUdid.error)
                            || pendingGenUdid.text.Length == 0
                            || pendingGenUdid.text.ToLower().StartsWith(GENUDIDTITLE)
                            ) ?
                    GENUDIDERROR : pendingGenUdid.text;
                // A stored id is loaded again on the next launch and not requested again; after
                // the error marker a new id is requested then.
                PlayerPrefs.SetString(GENUDIDTITLE, _genUdid);
                PlayerPrefs.Save();
                pendingGenUdid = null;
                if (_genUdid != GENUDIDERROR)
                    foreach (string metric in pendingMetrics) Send(metric);
                // Queued metrics are discarded when the id request failed.
                pendingMetrics.Clear();
            }
    }

    void GetGenUdid() {
        // An empty stored string or the error marker counts as no id and starts a request.
        string storedGenUdid = PlayerPrefs.GetString(GENUDIDTITLE);
        // -1 marks no saved choice and keeps the inspector setting; only a saved 0 changes it.
        int checkForCarrierNetwork = PlayerPrefs.GetInt(SENDCARRIERTITLE, -1);
        if (checkForCarrierNetwork == 0)
            canSendOverCarrierNetwork = false;
        if (storedGenUdid.Length > 0 && storedGenUdid != GENUDIDERROR) {
            _genUdid = storedGenUdid;
            return;
        }
        WWWForm form = CreateForm();
        form.AddField(METRICTITLE, GetGenUdidMess());
        pendingGenUdid = SendForm(form);
    }

    private string GetGenUdidMess() {
        string mess = "needgenudid" + METRICDELIMINATOR + Application.genuine;
        mess += METRICDELIMINATOR + Application.platform;
        return mess;
    }
    
    /// <summary>
    /// Requires use to exist. Flips the setting and saves 1 or 0 so GetGenUdid restores it on the
    /// next launch.
    /// </summary>
    public static void ToggleCarrierNetworkPref() {
        use.canSendOverCarrierNetwork = !use.canSendOverCarrierNetwork;
        PlayerPrefs.SetInt(SENDCARRIERTITLE, use.canSendOverCarrierNetwork ? 1 : 0);
        PlayerPrefs.Save();
    }

    static void GenerateMetricsSender() {
        GameObject send = new GameObject("SendMetrics");
        send.AddComponent(typeof(SendMetrics));
    }

    public static bool Send(string metric) {
        // AddComponent runs Awake at once, which sets use and starts the id request.
        if (use == null) GenerateMetricsSender();

        // Returns false without queuing when sending is not allowed or after a failed id request.
        if (CheckInternet() == false || use.genUdid == GENUDIDERROR) return false;

        // With no id yet, metrics are queued until the id arrives and the call still reports success.
        if (use.genUdid.Length <= 0) {
            use.AddPendingMetric(metric);
            return true;
        }
        WWWForm form = CreateForm();
        form.AddField(METRICTITLE, metric);
        // The request is fired and not kept, so its result is never checked.
        SendForm(form);

        return true;
    }

    static WWWForm CreateForm() {
        WWWForm form = new WWWForm();
        form.AddField(SPICETITLE, "YOUR_SPICE_KEY");
        // Every form, including the id request itself, carries the current id field.
        form.AddField(GENUDIDTITLE, use.genUdid);
        return form;
    }

    static WWW SendForm(WWWForm form) {
        return new WWW(use.trackingUrl, form);
    }

    public static bool CheckInternet() {
        switch (Application.internetReachability) {
            case NetworkReachability.NotReachable: // No internet
                return false;
            case NetworkReachability.ReachableViaCarrierDataNetwork: // possibly 3g/4g
                return use.canSendOverCarrierNetwork;
            case NetworkReachability.ReachableViaLocalAreaNetwork:
                return true;
        }
        // Any other reachability value falls through to false.
        return false;
    }
}
