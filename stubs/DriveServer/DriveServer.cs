// Stand-in for the online storage the game uses (Google's OAuth token endpoint and the Drive v3
// REST API): only the calls OnlineSaveManager makes, on 127.0.0.1, kept in memory. A refresh
// token buys an access token; every other call needs "Authorization: Bearer <a token it issued>".
// Files: create (name, mimeType), upload media, download media, search by "name contains '...'";
// comments: list, get, create, update; replies: create. Answers JSON as the API does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

public sealed class DriveServer : IDisposable
{
    class DriveFile { public string id, name, mimeType; public byte[] content = new byte[0]; public List<Comment> comments = new List<Comment>(); }
    class Comment { public string id, content; public List<Reply> replies = new List<Reply>(); }
    class Reply { public string id, content; }

    readonly HttpListener listener = new HttpListener();
    readonly HashSet<string> tokens = new HashSet<string>();
    readonly List<DriveFile> files = new List<DriveFile>();
    int lastId;

    public string Url { get; }

    // Listens on 127.0.0.1 at the port given, or at a free one for port 0.
    public DriveServer(int port = 0)
    {
        if (port == 0)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
        }
        Url = "http://127.0.0.1:" + port;
        listener.Prefixes.Add(Url + "/");
        listener.Start();
        Task.Run(Serve);
    }

    // The access tokens handed out so far stop being valid, as when they expire.
    public void ExpireTokens() { lock (files) tokens.Clear(); }

    public void Dispose() { listener.Close(); }

    async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = await listener.GetContextAsync(); } catch (Exception) { continue; }
            _ = Task.Run(() => Handle(context));
        }
    }

    void Handle(HttpListenerContext context)
    {
        try
        {
            byte[] body = new byte[0];
            if (context.Request.HasEntityBody)
                using (MemoryStream stream = new MemoryStream()) { context.Request.InputStream.CopyTo(stream); body = stream.ToArray(); }
            lock (files) Answer(context.Request, body, context.Response);
        }
        catch (Exception e) { try { Send(context.Response, 500, Error(500, e.Message)); } catch (Exception) { } }
    }

    void Answer(HttpListenerRequest request, byte[] body, HttpListenerResponse response)
    {
        Dictionary<string, string> query = request.Url.Query.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries)
            .Select(p => p.Split('=', 2)).ToDictionary(p => WebUtility.UrlDecode(p[0]), p => p.Length > 1 ? WebUtility.UrlDecode(p[1]) : "");
        // drive/v3/files/{fileId}/comments/{commentId}/replies, the media upload under "upload/"
        List<string> path = request.Url.AbsolutePath.Trim('/').Split('/').ToList();
        bool upload = path[0] == "upload";
        if (upload) path.RemoveAt(0);
        string route = request.HttpMethod + (upload ? " upload/" : " ") + string.Join("/", path.Select((p, i) => i == 3 || i == 5 ? "*" : p));

        // Any non-empty refresh token is accepted and no client credentials are checked, unlike
        // Google's token endpoint, which rejects unknown or revoked tokens.
        if (route == "POST oauth2/v4/token")
        {
            if (query.GetValueOrDefault("grant_type") != "refresh_token" || string.IsNullOrEmpty(query.GetValueOrDefault("refresh_token")))
            {
                Send(response, 400, new { error = "invalid_grant", error_description = "Bad Request" });
                return;
            }
            string token = "ya29." + Guid.NewGuid().ToString("N");
            tokens.Add(token);
            // The token stays valid until ExpireTokens runs, whereas a real access token lapses
            // after about expires_in seconds.
            Send(response, 200, new { access_token = token, expires_in = 3599, token_type = "Bearer" });
            return;
        }
        string authorization = request.Headers["Authorization"];
        if (authorization == null || !authorization.StartsWith("Bearer ") || !tokens.Contains(authorization.Substring(7)))
        {
            Send(response, 401, Error(401, "Invalid Credentials"));
            return;
        }

        DriveFile file = path.Count > 3 ? files.FirstOrDefault(f => f.id == path[3]) : null;
        Comment comment = file != null && path.Count > 5 ? file.comments.FirstOrDefault(c => c.id == path[5]) : null;
        if ((path.Count > 3 && file == null) || (path.Count > 5 && comment == null))
        {
            Send(response, 404, Error(404, (file == null ? "File not found: " : "Comment not found: ") + path[file == null ? 3 : 5] + "."));
            return;
        }
        // Query parameters other than q and alt, such as fields or uploadType, are not read, so
        // each answer carries the stub's fixed members.
        switch (route)
        {
            case "GET drive/v3/files":
                // Only a q of the form name contains '...' is understood, and it matches any
                // case-insensitive substring, whereas Drive matches name terms by prefix; all hits
                // come back in one page with only id and name.
                string term = SearchTerm(query.GetValueOrDefault("q"));
                if (term == null) { Send(response, 400, Error(400, "Invalid Value")); return; }
                Send(response, 200, new
                {
                    incompleteSearch = false,
                    files = files.Where(f => f.name.Contains(term, StringComparison.OrdinalIgnoreCase)).Select(f => new { f.id, f.name })
                });
                return;
            case "POST drive/v3/files":
                JsonElement metadata = JsonDocument.Parse(body).RootElement;
                file = new DriveFile { id = NewId(), name = Text(metadata, "name"), mimeType = Text(metadata, "mimeType") };
                files.Add(file);
                Send(response, 200, new { file.id });
                return;
            case "PATCH upload/drive/v3/files/*":
                file.content = body;
                Send(response, 200, new { file.id });
                return;
            case "GET drive/v3/files/*":
                // Without alt=media Drive answers with the file's metadata; here such a request
                // falls through to the 404.
                if (query.GetValueOrDefault("alt") != "media") break;
                response.ContentType = file.mimeType;
                response.OutputStream.Write(file.content);
                response.Close();
                return;
            case "GET drive/v3/files/*/comments":
                Send(response, 200, new { comments = file.comments });
                return;
            case "POST drive/v3/files/*/comments":
                comment = new Comment { id = NewId(), content = Text(JsonDocument.Parse(body).RootElement, "content") };
                file.comments.Add(comment);
                Send(response, 200, comment);
                return;
            case "GET drive/v3/files/*/comments/*":
                Send(response, 200, comment);
                return;
            case "PATCH drive/v3/files/*/comments/*":
                comment.content = Text(JsonDocument.Parse(body).RootElement, "content");
                Send(response, 200, comment);
                return;
            case "POST drive/v3/files/*/comments/*/replies":
                Reply reply = new Reply { id = NewId(), content = Text(JsonDocument.Parse(body).RootElement, "content") };
                comment.replies.Add(reply);
                Send(response, 200, reply);
                return;
        }
        Send(response, 404, Error(404, "Not Found"));
    }

    // The text inside name contains '...', with \' and \\ unescaped; null for any other query.
    static string SearchTerm(string q)
    {
        const string start = "name contains '";
        if (q == null || !q.StartsWith(start) || !q.EndsWith("'")) return null;
        StringBuilder term = new StringBuilder();
        for (int i = start.Length; i < q.Length - 1; i++)
        {
            if (q[i] == '\\' && i + 1 < q.Length - 1) i++;
            else if (q[i] == '\'') return null;
            term.Append(q[i]);
        }
        return term.ToString();
    }

    string NewId() { return "id" + (++lastId).ToString("D6"); }
    static string Text(JsonElement json, string name) { return json.TryGetProperty(name, out JsonElement v) ? v.GetString() : null; }
    static object Error(int code, string message) { return new { error = new { code, message } }; }

    static void Send(HttpListenerResponse response, int status, object json)
    {
        byte[] data = JsonSerializer.SerializeToUtf8Bytes(json, new JsonSerializerOptions { IncludeFields = true });
        response.StatusCode = status;
        response.ContentType = "application/json; charset=UTF-8";
        response.OutputStream.Write(data);
        response.Close();
    }
}
