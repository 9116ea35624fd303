/*
 * Abstract base for every server call: a subclass supplies url, content and Decode, and
 * RequestHandler drives its life. When the handler reads content, Encode adds the session id and
 * an invocation id to the args, and the result is sent as ASCII JSON. When the WWW finishes,
 * Decode sorts out transport failures, unzips gzip bodies and parses the JSON, then sets state,
 * error and the typed response. OnComplete then fires, either from the handler or from the
 * WaitForComplete coroutine. sessionId, the default headers and the invocation counter are static,
 * so all requests share them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using UnityEngine;
using Prime31;
using TORRIFEN.Extensions;

public abstract class Request {
    public class SessionArgs {
        public string sid;
        public string iid;
        /// <summary>
        /// Set once when the args object is constructed, so it carries the creation time rather
        /// than the send time.
        /// </summary>
        public long now = DateTimeHelper.EncodeUnixMillisecondsUtc(DateTime.UtcNow);
    }

    /// <summary>
    /// Envelope fields common to every reply; Decode treats a non-null error as a server-reported
    /// failure even when the transport succeeded.
    /// </summary>
    public class BaseResponse {
        public string methodName;
        public long now;
        public string status;
        public Baseball.DAO.Results.ErrorResult error;
    }

    public class EmptyResponse : BaseResponse { }

    /// <summary>
    /// Each request subclass nests a Response deriving from this type, so result is deserialized as
    /// that call's own payload type.
    /// </summary>
    public class ResultResponse <T> : BaseResponse {
        public T result;
    }

    /// <summary>
    /// Starts at Initial. Decode sets Failed first and only moves to Ok for a parsed reply with no
    /// error, and Canceled is set only by RequestHandler.CancelRequest.
    /// </summary>
    public enum State {
        Initial,
        Executing,
        Canceled,
        Failed,
        Ok
    }

    public enum TransportError {
        None,
        NoNetwork,
        LocalError,
        RemoteError,
        IncompleteResponse, // finished too early, probably lost connectivity while downloading (WWW reported it completely downloaded)
        InvalidChecksum,    // Content length did not match (WWW reported it completely downloaded)
        FailedToParseResponse // we were unable to interpret the response content
    }

    /// <summary>
    /// Starts as an empty delegate, so invoking it with no subscriber does nothing.
    /// </summary>
    public Action<Request> OnComplete = delegate { };

    public State state;
    public TransportError transportError;
    /// <summary>
    /// Copied from the WWW on each Decode; when a WWW error comes without a status,
    /// GetTransportError reports NoNetwork or LocalError rather than RemoteError.
    /// </summary>
    public int? httpStatus;
    public Baseball.DAO.Results.ErrorResult error;
    private static Dictionary<string, string> _defaultHeaders;
    /// <summary>
    /// Zero means not yet seeded; GetInvocationId replaces it with a random start value on first
    /// use.
    /// </summary>
    private static int _invocationId = 0;

    /// <summary>
    /// Static and copied into sid on every Encode of a SessionArgs, so it must be set before a
    /// request's content is read.
    /// </summary>
    public static string sessionId;

    public abstract string url { get; }

    protected Request() { }

    public abstract void Decode(WWW www);

    private static EnvironmentConfig.GameServer config { get { return EnvironmentConfig.instance.gameServer; } }

    public virtual Dictionary<string, string> headers {
        get {
            return defaultHeaders;
        }
    }

    public virtual byte[] content {
        get {
            return null;
        }
    }

    public void CompleteRequest() {
        OnComplete(this);
    }

    /// <summary>
    /// Polls each frame until Ok, Failed or Canceled; a Canceled request is already completed by
    /// CancelRequest.
    /// </summary>
    public IEnumerator WaitForComplete() {
        // Yields one frame at a time until Decode has set Ok or Failed, or until the request is
        // canceled.
        while (!IsTerminalState(state) && state != State.Canceled) {
            yield return null;
        }
        if (state != State.Canceled) {
            OnComplete(this);
        }
    }

    /// <summary>
    /// When the args are SessionArgs, an iid that is already set is kept, so encoding the same args
    /// twice reuses one invocation id, while sid is always overwritten with the current sessionId.
    /// </summary>
    protected byte[] Encode<T>(T args) {
        var sessionArgs = args as SessionArgs;
        if (sessionArgs != null) {
            if (sessionArgs.iid == null) {
                sessionArgs.iid = GetInvocationId().ToString();
            }
            sessionArgs.sid = sessionId;
        }

        return Encoding.ASCII.GetBytes(Json.encode(args));
    }

    /// <summary>
    /// Copies the stream in 16 KB chunks until Read returns 0 and returns everything read as one
    /// array.
    /// </summary>
    private static byte[] ReadStream(Stream input) {
        byte[] buffer = new byte[16 * 1024];
        using (MemoryStream ms = new MemoryStream()) {
            int bytesRead;
            while ((bytesRead = input.Read(buffer, 0, buffer.Length)) > 0) {
                ms.Write(buffer, 0, bytesRead);
            }
            return ms.ToArray();
        }
    }

    protected void Decode<T>(WWW www, out T response) where T : BaseResponse, new() {
        // Starts pessimistic: state stays Failed and response stays null unless parsing succeeds
        // without a server error.
        state = State.Failed;
        response = null;
        error = null;
        httpStatus = www.GetHttpStatusCode();
        transportError = GetTransportError(www);

        if (transportError == TransportError.None) {
            byte[] content = www.bytes;
            string text = string.Empty;

            string contentEncoding = null;
            // Uses the upper-case header key; if the header is missing, contentEncoding stays null
            // and the plain-text branch is used.
            www.responseHeaders.TryGetValue("CONTENT-ENCODING", out contentEncoding);

            var isGZipEncoding = (contentEncoding == "gzip");
            var isGZipContent = (content != null && content.Length >= 2 && content[0] == 0x1F && content[1] == 0x8B);
            if (isGZipEncoding && isGZipContent) {
                using (MemoryStream cs = new MemoryStream(content)) {
                    using (Stream stream = new ICSharpCode.SharpZipLib.GZip.GZipInputStream(cs)) {
                        byte[] responseBytes = ReadStream(stream);
                        text = Encoding.UTF8.GetString(responseBytes);
                    }
                }
            } else {
                text = www.text;
            }

            // Three outcomes follow: an unparseable body sets FailedToParseResponse, a reply with
            // an error copies it to error, and only a clean reply sets Ok.
            response = Json.decode<T>(text);
            if (response == null) {
                transportError = TransportError.FailedToParseResponse;
            } else if (response.error != null) {
                error = response.error;
            } else {
                state = State.Ok;
            }
        }
    }

    /// <summary>
    /// Built lazily once and shared by all requests; because headers returns this same instance,
    /// entries that RequestHandler writes into it stay there and are overwritten on each execute.
    /// </summary>
    protected static Dictionary<string, string> defaultHeaders {
        get {
            if (_defaultHeaders == null) {
                _defaultHeaders = new Dictionary<string, string>();
                _defaultHeaders.Add("Content-Type", "application/json");
                _defaultHeaders.Add("Accept-Encoding", "gzip");
            }
            return _defaultHeaders;
        }
    }

    /// <summary>
    /// Starts at a random non-negative value and then increments, e.g. a seed of 500 yields 500,
    /// 501, 502. Past int.MaxValue the unchecked increment wraps to negative values, and if the
    /// counter reaches 0 it is reseeded.
    /// </summary>
    protected static int GetInvocationId() {
        if (_invocationId == 0) {
            var r = new System.Random();
            _invocationId = r.Next();
        }
        return _invocationId++;
    }

    /// <summary>
    /// For "getRegistrationData" with isStateless true, this returns baseUrl +
    /// "s/getRegistrationData"; otherwise it returns baseUrl + name.
    /// </summary>
    protected static string GetMethodUrl(string name, bool isStateless = false) {
        return config.baseUrl + (isStateless ? "s/" : string.Empty) + name;
    }

    /// <summary>
    /// Checks run in order: a WWW error with no HTTP status is NoNetwork when the device is
    /// unreachable and LocalError otherwise, and one with a status is RemoteError. After that come
    /// the completeness and content checks, where a null (unknown) result counts as passing.
    /// </summary>
    private TransportError GetTransportError(WWW www) {
        if (www.error != null) {
            if (!www.GetHttpStatusCode().HasValue) {
                return NetworkReachability.NotReachable == Application.internetReachability
                    ? TransportError.NoNetwork
                    : TransportError.LocalError;
            }
            return TransportError.RemoteError;
        }
        if (!www.IsCompleteResponse().GetValueOrDefault(true)) {
            return TransportError.IncompleteResponse;
        }
        if (!www.IsContentValid().GetValueOrDefault(true)) {
            return TransportError.InvalidChecksum;
        }
        return TransportError.None;
    }

    /// <summary>
    /// Canceled is deliberately not terminal here; WaitForComplete checks it separately so it can
    /// skip OnComplete.
    /// </summary>
    private static bool IsTerminalState(State state) {
        switch (state) {
        case State.Ok:
        case State.Failed:
            return true;

        default:
            return false;
        }
    }
}
