using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;

public class RequestHandler : MonoBehaviour {
    public static RequestHandler instance { get; private set; }
    private static class Headers {
        public const string ContentMd5 = "TORRIFEN-Content-MD5";
        public const string ClientVersion = "TORRIFEN-Client-Version";
    }
    private struct RequestData {
        public Request request;
        public WWW www;
    }

    private List<RequestData> requests = new List<RequestData>();

    void Update() {
        // The index advances only when nothing is removed, because RemoveAt shifts later entries
        // down. Count is re-read each pass, so requests queued by completion callbacks are checked
        // in the same frame.
        int i = 0;
        while (i < requests.Count) {
            RequestData r = requests[i]; ;
            if (r.www.isDone) {
                // The entry is removed before Decode and the callbacks run, so a callback that
                // cancels or re-executes this request does not see a stale entry.
                requests.RemoveAt(i);
                r.request.Decode(r.www);
                r.request.CompleteRequest();
                r.www.Dispose();
            } else {
                i++;
            }
        }
    }

    public static void Init() {
        if (instance == null) {
            // GameObject.Find returns null when no object is named "Globals", and AddComponent
            // then fails.
            var go = GameObject.Find("Globals");
            instance = go.AddComponent<RequestHandler>();
        }
    }

    public void ExecuteRequest(Request request) {
        RequestData requestData = new RequestData();
        requestData.request = request;
        byte[] content = request.content;
        Dictionary<string, string> headers = request.headers;
        MD5 md5 = MD5.Create();
        // The body's MD5 hash, Base64-encoded, goes into a custom header next to the client
        // version.
        string contentMd5header = System.Convert.ToBase64String(md5.ComputeHash(content));
        headers[Headers.ContentMd5] = contentMd5header;
        headers[Headers.ClientVersion] = EnvironmentConfig.instance.versionNumber;
        // request.headers is read again here, and for the default headers it is the same
        // dictionary that just received the MD5 and version entries.
        requestData.www = WWWFactory.instance.Create(request.url, content, request.headers);
        requests.Add(requestData);
    }

    /// <summary>
    /// Does nothing for a request that is not queued, such as one already completed by Update or
    /// never executed.
    /// </summary>
    public void CancelRequest(Request request) {
        int requestIndex = FindRequestData(request);
        if (requestIndex != -1) {
            requests[requestIndex].www.Dispose();
            requests[requestIndex].request.state = Request.State.Canceled;
            requests.RemoveAt(requestIndex);
            request.CompleteRequest();
        }
    }

    /// <summary>
    /// Matches by reference, returning the first queued entry for this exact Request object, or -1
    /// if there is none.
    /// </summary>
    private int FindRequestData(Request request) {
        for (int i = 0; i < requests.Count; i++) {
            if (requests[i].request == request) {
                return i;
            }
        }
        return -1;
    }
}
