/*
 * Keeps save files, screenshots, view counts and likes for gravity systems in a shared online file
 * store, using the Drive v3 files and comments REST endpoints. init must run first: it installs
 * the certificate callback, gets an access token, and fills the cache of the local user's own
 * uploads, while searchOnlineSystems fills a second cache from any name search. Each system is one
 * save file plus one screenshot, both named from the user identifier and system name. Its view
 * count is the content of the first comment on the save file, and each reply to that comment holds
 * the identifier of a user who liked it. Every network failure is logged and clears AUTH_TOKEN, so
 * the next call asks for a fresh token.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;

public class OnlineSaveManager {

    public static void init() {
        // Set on ServicePointManager, so the callback applies to every HttpWebRequest in the
        // process, not only to this class's requests.
        ServicePointManager.ServerCertificateValidationCallback = MyRemoteCertificateValidationCallback;
        if (AUTH_TOKEN == null) {
            initAuthToken();
        }

        // searchOnlineSystems clears and refills the shared searchedSystemsOnline and returns that
        // same dictionary. So the last user search is saved first, the result is copied so
        // ownSystemsOnline does not alias the search cache, and the saved search is then put back.
        if (ownSystemsOnline == null || ownSystemsOnline.Count == 0) {
            Dictionary<string, GravitySystemInfo> lastSearch = new Dictionary<string, GravitySystemInfo>(searchedSystemsOnline);
            ownSystemsOnline = new Dictionary<string, GravitySystemInfo>(searchOnlineSystems(getLocalUserIdentifier()));
            searchedSystemsOnline = lastSearch;
        }
    }

    public static string API_BASE_URL = "https://www.googleapis.com";
    public static string CONTENT_BASE_URL = "https://content.googleapis.com";
    private static string CLIENT_ID = "YOUR_CLIENT_ID";
    private static string CLIENT_SECRET = "YOUR_CLIENT_SECRET";
    private static string REFRESH_TOKEN = "YOUR_REFRESH_TOKEN";

    public static string ONLINE_FILE_PREFIX = "S";
    public static string ONLINE_FILE_SEPARATOR = "--";

    public static string CONTENT_TYPE_IMAGE = "image/png";
    public static string CONTENT_TYPE_SYSTEM = "text/plain";

    private static string AUTH_TOKEN = null;

    private static string DEFAULT_VIEWS_COMMENT_VALUE = "0";

    private static Dictionary<string, GravitySystemInfo> ownSystemsOnline = new Dictionary<string,GravitySystemInfo>();
    private static Dictionary<string, GravitySystemInfo> searchedSystemsOnline = new Dictionary<string, GravitySystemInfo>();

    /// <summary>
    /// True only for systems already in one of the two caches; no network call is made.
    /// </summary>
    public static bool isSystemSavedOnline(string systemId) {
        return ownSystemsOnline.ContainsKey(systemId) || searchedSystemsOnline.ContainsKey(systemId);
    }

    public static bool isOwnOnlineSystem(string systemId) {
        // Own systems are recognised by name prefix, e.g. identifier "S123--" matches system id
        // "S123--Orbit".
        return systemId != null && systemId.StartsWith(getLocalUserIdentifier());
    }

    public static GravitySystemInfo getGravitySystemInfo(string systemId) {
        if (ownSystemsOnline.ContainsKey(systemId)) {
            return ownSystemsOnline[systemId];
        } else if (searchedSystemsOnline.ContainsKey(systemId)) {
            return searchedSystemsOnline[systemId];
        } else {
            return null;
        }
    }

    /// <summary>
    /// Returns the views text and the like count as a string, e.g. { "7", "2" }; an id in neither
    /// cache gives { "0", "0" }.
    /// </summary>
    public static object[] getSystemViewsAndLikes(string systemId) {
        GravitySystemInfo gsi = getGravitySystemInfo(systemId);
        if (gsi != null) {
            return new object[] { gsi.views, gsi.likes.Count.ToString() };
        } else {
            return new object[] { "0", "0" };
        }
    }

    /// <summary>
    /// Cached state of one online system: key is the system identifier (file name without
    /// extension), views keeps the raw text of the views comment, and likes holds the user
    /// identifiers read from that comment's replies.
    /// </summary>
    public class GravitySystemInfo {
        public string key;
        public string systemFileId;
        public string imageFileId;
        public string views;
        public List<string> likes;
        public string viewsCommentId;

        public GravitySystemInfo() {
            key = null;
            systemFileId = null;
            imageFileId = null;
            views = DEFAULT_VIEWS_COMMENT_VALUE;
            likes = new List<string>();
            viewsCommentId = null;
        }
    }

    /// <summary>
    /// JsonUtility fills only public fields whose names match the JSON keys, so the field name must
    /// stay access_token.
    /// </summary>
    [Serializable]
    class AuthInfo {
        public string access_token;
    }

    /// <summary>
    /// Exchanges the stored refresh token for an access token with a POST whose parameters are all
    /// in the query string. It does nothing while a token is held, so callers may call it before
    /// every request; on failure the token stays null.
    /// </summary>
    private static void initAuthToken() {
        if (AUTH_TOKEN == null) {
            try {
                HttpWebRequest tokenRequest = (HttpWebRequest)WebRequest.Create(API_BASE_URL + "/oauth2/v4/token?client_id=" + CLIENT_ID + "&client_secret=" + CLIENT_SECRET + "&refresh_token=" + REFRESH_TOKEN + "&grant_type=refresh_token");
                tokenRequest.Method = "POST";
                tokenRequest.ContentType = "application/x-www-form-urlencoded";
                string response = getResponseString(tokenRequest);
                AuthInfo authInfo = JsonUtility.FromJson<AuthInfo>(response);
                if (authInfo != null) {
                    AUTH_TOKEN = authInfo.access_token;
                }
            } catch (Exception e) {
                AUTH_TOKEN = null;
                Utils.logError(e);
            }
        }
    }

    [Serializable]
    class FileInfo {
        public string id;
        public string name;
    }

    /// <summary>
    /// Shapes for JsonUtility: nested classes inside lists must be [Serializable] and their field
    /// names must equal the JSON keys asked for in each request's fields parameter.
    /// </summary>
    [Serializable]
    class OnlineSearchInfo {
        public bool incompleteSearch;
        public string nextPageToken;
        public List<FileInfo> files;
    }

    [Serializable]
    class CommentsInfo {
        public string nextPageToken;
        public List<CommentData> comments;
    }

    [Serializable]
    public class CommentData {
        public string id;
        public string content;
        public List<ReplyData> replies;
    }

    [Serializable]
    public class ReplyData {
        public string id;
        public string content;
    }

    public static Dictionary<string, GravitySystemInfo> searchOnlineSystems(string searchTerm) {
        // Cleared first so the result holds only this search's matches.
        searchedSystemsOnline.Clear();
        // Backslashes are doubled before quotes are escaped, so the backslash added for a quote is
        // not doubled again; e.g. a'b becomes a\'b inside the quoted query.
        string escapedSearchTerm = searchTerm == null ? null : searchTerm.Replace("\\", "\\\\").Replace("'", "\\'");
        string query = "name contains '" + escapedSearchTerm + "'";
        initAuthToken();
        try {
            string requestedFields = "incompleteSearch,nextPageToken,files(id,name)";
            // Only the first page, up to 250 matching files, is read.
            HttpWebRequest searchRequest = (HttpWebRequest)WebRequest.Create(CONTENT_BASE_URL + "/drive/v3/files?pageSize=250&q=" + WWW.EscapeURL(query) + "&fields=" + WWW.EscapeURL(requestedFields));
            searchRequest.Method = "GET";
            searchRequest.Headers.Add("Authorization", "Bearer " + AUTH_TOKEN);
            string filesMetadata = getResponseString(searchRequest);
            OnlineSearchInfo fileList = JsonUtility.FromJson<OnlineSearchInfo>(filesMetadata);
            if (fileList != null && fileList.files != null && fileList.files.Count > 0) {
                foreach (FileInfo fileInfo in fileList.files) {
                    if (fileInfo.name == null) {
                        continue;
                    }

                    int extensionStartIndex = fileInfo.name.LastIndexOf('.');
                    // Skips names with no dot and names whose only dot is the first character,
                    // since neither leaves a system identifier.
                    if (extensionStartIndex <= 0) {
                        continue;
                    }

                    // The identifier is the name up to its last dot, e.g. "S123--Orbit.dat" gives
                    // "S123--Orbit", so a save file and its screenshot merge into one entry.
                    string gravitySystemIdentifier = fileInfo.name.Substring(0, extensionStartIndex);

                    GravitySystemInfo existingGSI;
                    if (searchedSystemsOnline.ContainsKey(gravitySystemIdentifier)) {
                        existingGSI = searchedSystemsOnline[gravitySystemIdentifier];
                    } else {
                        existingGSI = new GravitySystemInfo();
                        existingGSI.key = gravitySystemIdentifier;
                        searchedSystemsOnline.Add(gravitySystemIdentifier, existingGSI);
                    }

                    // Any file not ending in the screenshot extension counts as the save file and
                    // costs one extra request to read its views comment.
                    if (fileInfo.name.EndsWith(Utils.SCREENSHOT_FILE_EXTENSION)) {
                        existingGSI.imageFileId = fileInfo.id;
                    } else {
                        existingGSI.systemFileId = fileInfo.id;
                        CommentData viewsComment = getViewsCommentWithoutCommentId(existingGSI.systemFileId);
                        if (viewsComment != null) {
                            existingGSI.views = viewsComment.content;
                            existingGSI.viewsCommentId = viewsComment.id;
                            if (viewsComment.replies != null) {
                                foreach (ReplyData rd in viewsComment.replies) {
                                    existingGSI.likes.Add(rd.content);
                                }
                            }
                        } else {
                            existingGSI.views = DEFAULT_VIEWS_COMMENT_VALUE;
                        }
                    }
                }
            }
        } catch (Exception e) {
            AUTH_TOKEN = null;
            Utils.logError(e);
        }

        return searchedSystemsOnline;
    }

    /// <summary>
    /// Returns the views comment, looking it up by id when one is known. When none exists yet it
    /// creates one holding commentContentIfNew and returns null, so the caller skips its own update
    /// for that call.
    /// </summary>
    private static CommentData getViewsComment(string systemFileId, string viewsCommentId, string commentContentIfNew) {
        CommentData viewsComment = null;
        if (viewsCommentId == null) {
            viewsComment = getViewsCommentWithoutCommentId(systemFileId);
            if (viewsComment == null) {
                createViewsComment(systemFileId, commentContentIfNew);
                return null;
            }
        } else {
            viewsComment = getViewsCommentWithCommentId(systemFileId, viewsCommentId);
        }
        return viewsComment;
    }

    /// <summary>
    /// Treats the first comment on the file as the views comment; a comment with null content is
    /// not taken. Returns null on failure or when there are no comments.
    /// </summary>
    private static CommentData getViewsCommentWithoutCommentId(string systemFileId) {
        initAuthToken();
        try {
            string requestedFields = "nextPageToken,comments(id,content,replies(id,content))";
            HttpWebRequest commentSearchRequest = (HttpWebRequest)WebRequest.Create(CONTENT_BASE_URL + "/drive/v3/files/" + systemFileId + "/comments?pageSize=100&fields=" + WWW.EscapeURL(requestedFields));
            commentSearchRequest.Method = "GET";
            commentSearchRequest.Headers.Add("Authorization", "Bearer " + AUTH_TOKEN);
            string commentsMetadata = getResponseString(commentSearchRequest);
            CommentsInfo commentsInfo = JsonUtility.FromJson<CommentsInfo>(commentsMetadata);
            if (commentsInfo.comments != null && commentsInfo.comments.Count > 0 && commentsInfo.comments[0] != null && commentsInfo.comments[0].content != null) {
                return commentsInfo.comments[0];
            }
        } catch (Exception e) {
            AUTH_TOKEN = null;
            Utils.logError(e);
        }
        return null;
    }

    private static CommentData getViewsCommentWithCommentId(string systemFileId, string commentId) {
        initAuthToken();
        try {
            string requestedFields = "id,content,replies(id,content)";
            HttpWebRequest commentSearchRequest = (HttpWebRequest)WebRequest.Create(CONTENT_BASE_URL + "/drive/v3/files/" + systemFileId + "/comments/" + commentId + "?fields=" + WWW.EscapeURL(requestedFields));
            commentSearchRequest.Method = "GET";
            commentSearchRequest.Headers.Add("Authorization", "Bearer " + AUTH_TOKEN);
            string commentsMetadata = getResponseString(commentSearchRequest);
            return JsonUtility.FromJson<CommentData>(commentsMetadata);
        } catch (Exception e) {
            AUTH_TOKEN = null;
            Utils.logError(e);
        }
        return null;
    }

    /// <summary>
    /// Creates the views comment on a save file and returns it with its id; a null viewsAmount
    /// starts the count at "0". Returns null when systemFileId is null or the request fails.
    /// </summary>
    public static CommentData createViewsComment(string systemFileId, string viewsAmount) {

        if (systemFileId != null) {
            initAuthToken();
            try {
                string requestedFields = "id,content";
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(CONTENT_BASE_URL + "/drive/v3/files/" + systemFileId + "/comments?fields=" + WWW.EscapeURL(requestedFields));
                request.Method = "POST";
                request.ContentType = "application/json";
                request.Headers.Add("Authorization", "Bearer " + AUTH_TOKEN);

                string initialViewsValue = viewsAmount;
                if (initialViewsValue == null) {
                    initialViewsValue = DEFAULT_VIEWS_COMMENT_VALUE;
                }
                // The value goes into the JSON text unescaped, so it must contain no quotes or
                // backslashes; the callers pass digits or null.
                string payload = "{\"content\": \"" + initialViewsValue + "\"}";
                byte[] payloadData = System.Text.Encoding.UTF8.GetBytes(payload);
                fillPayloadInRequest(payloadData, request);

                string response = getResponseString(request);
                return JsonUtility.FromJson<CommentData>(response);
            } catch (Exception e) {
                AUTH_TOKEN = null;
                Utils.logError(e);
            }
        }

        return null;
    }

    /// <summary>
    /// Adds one view by reading the comment's text, parsing it with Utils.getIntValue, and PATCHing
    /// it back as the next number, e.g. "7" becomes "8". If no views comment exists it is created
    /// with "1", which counts as this view.
    /// </summary>
    public static void incrementViews(string systemFileId, string viewsCommentId) {

        if (systemFileId == null) {
            return;
        }

        initAuthToken();
        try {
            CommentData viewsComment = getViewsComment(systemFileId, viewsCommentId, "1");

            if (viewsComment != null && viewsComment.content != null && viewsComment.content.Length > 0) {
                int viewsValue = Utils.getIntValue(viewsComment.content);
                viewsValue++;

                string requestedFields = "id,content,replies(id,content)";
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(CONTENT_BASE_URL + "/drive/v3/files/" + systemFileId + "/comments/" + viewsComment.id + "?fields=" + WWW.EscapeURL(requestedFields));
                request.Method = "PATCH";
                request.ContentType = "application/json";
                request.Headers.Add("Authorization", "Bearer " + AUTH_TOKEN);

                string payload = "{\"content\": \"" + viewsValue.ToString() + "\"}";
                byte[] payloadData = System.Text.Encoding.UTF8.GetBytes(payload);
                fillPayloadInRequest(payloadData, request);

                getResponseString(request);
            }
        } catch (Exception e) {
            AUTH_TOKEN = null;
            Utils.logError(e);
        }
    }

    /// <summary>
    /// Records a like as a reply holding the local user identifier, so each identifier counts at
    /// most once. If no views comment exists yet, one is created with "0" and no like is added on
    /// that call.
    /// </summary>
    public static void incrementLikes(string systemFileId, string viewsCommentId) {

        if (systemFileId == null) {
            return;
        }

        initAuthToken();
        try {
            CommentData viewsComment = getViewsComment(systemFileId, viewsCommentId, DEFAULT_VIEWS_COMMENT_VALUE);

            if (viewsComment != null) {
                string localUserIdentifier = getLocalUserIdentifier();
                if (viewsComment.replies != null) {
                    // Returns early when a reply already holds this user's identifier.
                    foreach (ReplyData reply in viewsComment.replies) {
                        if (reply.content != null && reply.content.Equals(localUserIdentifier)) {
                            return;
                        }
                    }
                }

                string requestedFields = "id,content";
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(CONTENT_BASE_URL + "/drive/v3/files/" + systemFileId + "/comments/" + viewsComment.id + "/replies?fields=" + WWW.EscapeURL(requestedFields));
                request.Method = "POST";
                request.ContentType = "application/json";
                request.Headers.Add("Authorization", "Bearer " + AUTH_TOKEN);

                string payload = "{\"content\": \"" + localUserIdentifier + "\"}";
                byte[] payloadData = System.Text.Encoding.UTF8.GetBytes(payload);
                fillPayloadInRequest(payloadData, request);

                getResponseString(request);
            }
        } catch (Exception e) {
            AUTH_TOKEN = null;
            Utils.logError(e);
        }
    }

    /// <summary>
    /// Uploads the local save file and screenshot under the identifier built from the local user
    /// and system name, reusing cached file ids so existing files are overwritten instead of
    /// duplicated.
    /// </summary>
    public static void uploadSaveGame(string systemName) {
        string gravitySystemIdentifier = getSystemIdentifier(getLocalUserIdentifier(), systemName);

        GravitySystemInfo gsi;
        if (ownSystemsOnline.ContainsKey(gravitySystemIdentifier)) {
            gsi = ownSystemsOnline[gravitySystemIdentifier];
        } else {
            gsi = new GravitySystemInfo();
            gsi.key = gravitySystemIdentifier;
            ownSystemsOnline.Add(gravitySystemIdentifier, gsi);
        }

        string updatedSystemFileId = uploadFile(systemName, Utils.SAVE_FILE_EXTENSION, CONTENT_TYPE_SYSTEM, gsi.systemFileId);
        string updatedImageFileId = uploadFile(systemName, Utils.SCREENSHOT_FILE_EXTENSION, CONTENT_TYPE_IMAGE, gsi.imageFileId);

        // A failed upload returns null, so ?? keeps the previously known id.
        gsi.systemFileId = updatedSystemFileId ?? gsi.systemFileId;
        gsi.imageFileId = updatedImageFileId ?? gsi.imageFileId;
        if (gsi.viewsCommentId == null) {
            // The views comment goes on the save file; createViewsComment returns null without a
            // request when the upload gave no id.
            CommentData viewsComment = createViewsComment(updatedSystemFileId, null);
            if (viewsComment != null) {
                gsi.viewsCommentId = viewsComment.id;
            }
        }
    }

    /// <summary>
    /// Uploads in two steps: when no file id is given it first creates the file's metadata (name
    /// and MIME type) to get an id, then PATCHes the bytes of the local storage file to the media
    /// upload endpoint. Returns the file id on success and null on any failure.
    /// </summary>
    public static string uploadFile(string systemName, string extension, string contentType, string fileIdToUpdate) {
        initAuthToken();
        try {
            string fileId = fileIdToUpdate;
            
            string gravitySystemIdentifier = getSystemIdentifier(getLocalUserIdentifier(), systemName);

            string onlineFileName = getOnlineFileName(gravitySystemIdentifier, extension);

            if (fileId == null) {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(CONTENT_BASE_URL + "/drive/v3/files?alt=json&fields=id");
                request.Method = "POST";
                request.ContentType = "application/json";
                request.Headers.Add("Authorization", "Bearer " + AUTH_TOKEN);
                // The name and MIME type go into the JSON unescaped, so a system name with quotes
                // would break the payload.
                string payload = "{\"name\": \"" + onlineFileName + "\", \"mimeType\": \"" + contentType + "\"}";
                byte[] payloadData = System.Text.Encoding.UTF8.GetBytes(payload);
                fillPayloadInRequest(payloadData, request);

                string response = getResponseString(request);
                FileInfo fileInfo = JsonUtility.FromJson<FileInfo>(response);
                if (fileInfo != null) {
                    fileId = fileInfo.id;
                }
            }

            if (fileId != null) {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(API_BASE_URL + "/upload/drive/v3/files/" + fileId + "?uploadType=media&fields=id");
                request.Method = "PATCH";
                request.Headers.Add("Authorization", "Bearer " + AUTH_TOKEN);

                string fullFileName = Utils.getFullStorageFileName(systemName, extension);
                byte[] fileBytes = File.ReadAllBytes(fullFileName);
                fillPayloadInRequest(fileBytes, request);

                getResponseString(request);

                return fileId;
            }
        } catch (Exception e) {
            AUTH_TOKEN = null;
            Utils.logError(e);
        }
        return null;
    }

    /// <summary>
    /// Blocks until the whole file body is read; returns null on failure.
    /// </summary>
    public static byte[] downloadFileSync(string fileId, string contentType) {
        try {
            HttpWebRequest request = prepareFileDownloadRequest(fileId, contentType);
            WebResponse response = request.GetResponse();

            return downloadFullData(response);
        } catch (Exception e) {
            AUTH_TOKEN = null;
            Utils.logError(e);
        }
        return null;
    }

    /// <summary>
    /// postResponseAction is called once the response arrives, with null if the response or the
    /// read failed, so it must handle null. A failure while building or starting the request is
    /// logged and the action is not called.
    /// </summary>
    public static void downloadFileAsync(string fileId, string contentType, System.Action<byte[]> postResponseAction) {
        try {
            HttpWebRequest request = prepareFileDownloadRequest(fileId, contentType);
            request.BeginGetResponse((result) => {
                byte[] fullData = null;
                try {
                    HttpWebRequest req = (HttpWebRequest)result.AsyncState;
                    WebResponse response = req.EndGetResponse(result);

                    fullData = downloadFullData(response);
                } catch (Exception e) {
                    Utils.logError(e);
                }

                postResponseAction(fullData);
            }, request);
        } catch (Exception e) {
            AUTH_TOKEN = null;
            Utils.logError(e);
        }
    }

    /// <summary>
    /// alt=media makes the endpoint return the file's content instead of its metadata.
    /// </summary>
    private static HttpWebRequest prepareFileDownloadRequest(string fileId, string contentType) {
        initAuthToken();
        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(CONTENT_BASE_URL + "/drive/v3/files/" + fileId + "?alt=media");
        request.Method = "GET";
        request.ContentType = contentType;
        request.Headers.Add("Authorization", "Bearer " + AUTH_TOKEN);
        return request;
    }

    /// <summary>
    /// Copies the body in 16 KB chunks into memory until Read returns 0, then returns all bytes as
    /// one array.
    /// </summary>
    private static byte[] downloadFullData(WebResponse response) {
        if (response == null) {
            return null;
        }

        using (Stream responseStream = response.GetResponseStream()) {
            byte[] buffer = new byte[16 * 1024];
            using (MemoryStream fullResponseData = new MemoryStream()) {
                int read;
                while (responseStream.CanRead && (read = responseStream.Read(buffer, 0, buffer.Length)) > 0) {
                    fullResponseData.Write(buffer, 0, read);
                }

                response.Close();

                return fullResponseData.ToArray();
            }
        }
    }

    /// <summary>
    /// Blocks on GetResponse, which throws a WebException for an error status; the callers' catch
    /// blocks handle it. The body is decoded as UTF-8.
    /// </summary>
    private static string getResponseString(WebRequest request) {
        WebResponse response = request.GetResponse();
        string responseString = null;
        using (Stream stream = response.GetResponseStream()) {
            StreamReader reader = new StreamReader(stream, System.Text.Encoding.UTF8);
            responseString = reader.ReadToEnd();
        }
        response.Close();
        return responseString;
    }

    /// <summary>
    /// Uses the social platform's user id when signed in, else the device's unique id, wrapped in
    /// prefix and separator, e.g. id "123" gives "S123--". The separator keeps one user's prefix
    /// from matching another user's systems, and init's "name contains" search on it finds the
    /// user's own files.
    /// </summary>
    public static string getLocalUserIdentifier() {
        string userIdentifier;
        if (Utils.isUserAuthenticatedInSocialPlatform()) {
            userIdentifier = Social.localUser.id;
        } else {
            userIdentifier = SystemInfo.deviceUniqueIdentifier;
        }

        return ONLINE_FILE_PREFIX + userIdentifier + ONLINE_FILE_SEPARATOR;
    }

    /// <summary>
    /// Example: "S123--" and "Orbit" give "S123--Orbit"; the online file name then adds the
    /// extension.
    /// </summary>
    public static string getSystemIdentifier(string userIdentifier, string systemName) {
        return userIdentifier + systemName;
    }

    private static string getOnlineFileName(string systemIdentifier, string extension) {
        return systemIdentifier + extension;
    }

    /// <summary>
    /// ContentLength must be set before the request stream is opened; an empty payload sends no
    /// body.
    /// </summary>
    private static void fillPayloadInRequest(byte[] payload, HttpWebRequest request) {
        request.ContentLength = payload.Length;
        if (payload.Length > 0) {
            Stream reqStream = request.GetRequestStream();
            reqStream.Write(payload, 0, payload.Length);
            reqStream.Close();
        }
    }

	// necessary to support web requests over https
    public static bool MyRemoteCertificateValidationCallback(System.Object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) {
        // Starts as accepted and is set false only by a failed chain rebuild below.
        bool isOk = true;
        // A name mismatch or missing certificate is rejected at once.
        if ((sslPolicyErrors & (SslPolicyErrors.RemoteCertificateNameMismatch | SslPolicyErrors.RemoteCertificateNotAvailable)) != SslPolicyErrors.None) {
            return false;
        }
        // If there are errors in the certificate chain, look at each error to determine the cause.
        if (sslPolicyErrors != SslPolicyErrors.None) {
            // Every chain status other than an unknown revocation status triggers a rebuild with
            // online revocation checks over the whole chain and a one-minute fetch timeout; any
            // failed rebuild rejects the certificate. When all statuses are unknown revocation,
            // the certificate is accepted.
            for (int i = 0; i < chain.ChainStatus.Length; i++) {
                if (chain.ChainStatus[i].Status != X509ChainStatusFlags.RevocationStatusUnknown) {
                    chain.ChainPolicy.RevocationFlag = X509RevocationFlag.EntireChain;
                    chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;
                    chain.ChainPolicy.UrlRetrievalTimeout = new TimeSpan(0, 1, 0);
                    chain.ChainPolicy.VerificationFlags = X509VerificationFlags.NoFlag;
                    bool chainIsValid = chain.Build((X509Certificate2)certificate);
                    if (!chainIsValid) {
                        isOk = false;
                    }
                }
            }
        }

        return isOk;
    }
}
