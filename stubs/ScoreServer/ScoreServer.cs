// Stand-in of the game's score server: a small HTTP server that keeps the submitted scores in memory
// and answers the game's "savescore" and "getranks" actions, whatever the host and path asked for
// (the game reaches it as its proxy).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Threading;

public class ScoreServer
{
    readonly TcpListener listener;
    // Per track 1-3, each pseudo's best score: its value and its text as submitted.
    readonly Dictionary<string, KeyValuePair<float, string>>[] best = new Dictionary<string, KeyValuePair<float, string>>[3];

    public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

    public ScoreServer(int port)
    {
        for (int i = 0; i < 3; i++) best[i] = new Dictionary<string, KeyValuePair<float, string>>();
        listener = new TcpListener(IPAddress.Any, port);
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public static void Main(string[] args)
    {
        ScoreServer server = new ScoreServer(int.Parse(args[0]));
        Console.WriteLine("score server listening on port " + server.Port);
        Thread.Sleep(Timeout.Infinite);
    }

    public void Stop() { listener.Stop(); }

    void Serve()
    {
        while (true)
        {
            TcpClient client;
            try { client = listener.AcceptTcpClient(); }
            catch (SocketException) { return; }
            catch (ObjectDisposedException) { return; }
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                string[] request = (reader.ReadLine() ?? "").Split(' ');
                while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                string target = request.Length > 1 ? request[1] : "";
                int q = target.IndexOf('?');
                string body;
                int status = Answer(q < 0 ? "" : target.Substring(q + 1), out body);
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + (status == 200 ? " OK" : " Bad Request") +
                    "\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\n\r\n");
                stream.Write(head, 0, head.Length);
                stream.Write(bytes, 0, bytes.Length);
            }
        }
    }

    int Answer(string query, out string body)
    {
        Dictionary<string, string> fields = new Dictionary<string, string>();
        foreach (string pair in query.Split('&'))
        {
            int eq = pair.IndexOf('=');
            if (eq > 0) fields[pair.Substring(0, eq)] = WebUtility.UrlDecode(pair.Substring(eq + 1));
        }
        fields.TryGetValue("action", out string action);
        lock (best)
        {
            if (action == "savescore"
                && fields.TryGetValue("email", out string email) && email.Length > 0
                && fields.TryGetValue("pseudo", out string pseudo) && pseudo.Length > 0
                && fields.TryGetValue("scoreid", out string id) && int.TryParse(id, out int track) && track >= 1 && track <= 3
                && fields.TryGetValue("score", out string text) && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float score))
            {
                if (!best[track - 1].TryGetValue(pseudo, out KeyValuePair<float, string> old) || score < old.Key)
                    best[track - 1][pseudo] = new KeyValuePair<float, string>(score, text);
                body = "ok";
                return 200;
            }
            if (action == "getranks")
            {
                StringBuilder xml = new StringBuilder("<ranks>");
                for (int i = 0; i < 3; i++)
                {
                    List<KeyValuePair<string, KeyValuePair<float, string>>> ranks = new List<KeyValuePair<string, KeyValuePair<float, string>>>(best[i]);
                    ranks.Sort((a, b) => a.Value.Key.CompareTo(b.Value.Key));
                    xml.Append("<track id=\"" + (i + 1) + "\"" + (ranks.Count == 0 ? "/>" : ">"));
                    for (int r = 0; r < ranks.Count && r < 100; r++)
                        xml.Append("<rank name=\"" + SecurityElement.Escape(ranks[r].Key) + "\" score=\"" + SecurityElement.Escape(ranks[r].Value.Value) + "\"/>");
                    if (ranks.Count > 0) xml.Append("</track>");
                }
                body = xml.Append("</ranks>").ToString();
                return 200;
            }
        }
        body = "bad request";
        return 400;
    }
}
