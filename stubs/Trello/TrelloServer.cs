// Stands in for the Trello web API that the View's FeedbackSender files feedback cards with: a small HTTP server on
// the loopback address that answers the same calls, keeps members, labels, cards and attachments in memory and makes
// its own ids and URLs (pointing at itself).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;

namespace Trello
{
    /// <summary>
    /// Answers, under /1/ and with key and token in the query: GET members/{username}, GET boards/{board}/labels,
    /// POST cards and POST cards/{card}/attachments (multipart forms). There is one board, which has the labels
    /// Bug and Feature from the start; members are added with AddMember.
    /// </summary>
    public sealed class TrelloServer : IDisposable
    {
        public sealed class Member { public string Id, Username, FullName; }
        public sealed class Label { public string Id, Name; }
        public sealed class Attachment { public string Id, Name, Url; public byte[] Data; }

        public sealed class Card
        {
            public string Id, Name, Desc, IdList, Url;
            public string[] IdMembers, IdLabels;
            public List<Attachment> Attachments = new List<Attachment>();
        }

        private readonly HttpListener _listener = new HttpListener();
        private readonly string _address;

        public List<Member> Members { get; } = new List<Member>();
        public List<Label> Labels { get; } = new List<Label>();
        public List<Card> Cards { get; } = new List<Card>();
        /// <summary>The API's address, e.g. http://127.0.0.1:8421/1/.</summary>
        public string ApiURL { get; }

        /// <summary>Starts listening on 127.0.0.1 at the given port, or at a free one for 0.</summary>
        public TrelloServer(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            _address = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(_address);
            _listener.Start();
            ApiURL = _address + "1/";
            Labels.Add(new Label { Id = NewId(), Name = "Bug" });
            Labels.Add(new Label { Id = NewId(), Name = "Feature" });
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>Usage: Trello [port] [username...]. Runs until stopped.</summary>
        public static void Main(string[] args)
        {
            var server = new TrelloServer(args.Length > 0 ? int.Parse(args[0]) : 8421);
            foreach (string username in args.Skip(1))
            {
                server.AddMember(username, username);
            }
            Console.WriteLine("Trello stand-in listening at " + server.ApiURL);
            Thread.Sleep(Timeout.Infinite);
        }

        public Member AddMember(string username, string fullName)
        {
            var member = new Member { Id = NewId(), Username = username, FullName = fullName };
            Members.Add(member);
            return member;
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private static string NewId()
        {
            return Guid.NewGuid().ToString("N").Substring(0, 24);
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return;
                }
                try
                {
                    Answer(context);
                }
                catch (Exception e)
                {
                    Reply(context, 400, e.Message);
                }
                context.Response.Close();
            }
        }

        private void Answer(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string call = request.HttpMethod + " " + request.Url.AbsolutePath;
            Match match;
            if (string.IsNullOrEmpty(request.QueryString["key"]) || string.IsNullOrEmpty(request.QueryString["token"]))
            {
                Reply(context, 401, "invalid key");
            }
            else if ((match = Regex.Match(call, "^GET /1/members/([^/]+)$")).Success)
            {
                string username = Uri.UnescapeDataString(match.Groups[1].Value);
                Member member = Members.FirstOrDefault(m => string.Equals(m.Username, username, StringComparison.OrdinalIgnoreCase));
                if (member == null)
                {
                    Reply(context, 404, "model not found");
                }
                else
                {
                    Reply(context, new { id = member.Id, fullName = member.FullName, username = member.Username });
                }
            }
            else if (Regex.IsMatch(call, "^GET /1/boards/[^/]+/labels$"))
            {
                Reply(context, Labels.Select(l => new { id = l.Id, name = l.Name }));
            }
            else if (call == "POST /1/cards")
            {
                Dictionary<string, (string FileName, byte[] Data)> form = ReadForm(request);
                Func<string, string> field = name => form.TryGetValue(name, out var part) ? Encoding.UTF8.GetString(part.Data) : "";
                var card = new Card
                {
                    Id = NewId(), Name = field("name"), Desc = field("desc"), IdList = field("idList"),
                    IdMembers = field("idMembers").Split(',', StringSplitOptions.RemoveEmptyEntries),
                    IdLabels = field("idLabels").Split(',', StringSplitOptions.RemoveEmptyEntries),
                };
                card.Url = _address + "c/" + card.Id.Substring(0, 8);
                Cards.Add(card);
                Reply(context, new { id = card.Id, name = card.Name, desc = card.Desc, idList = card.IdList, idMembers = card.IdMembers, idLabels = card.IdLabels, url = card.Url });
            }
            else if ((match = Regex.Match(call, "^POST /1/cards/([^/]+)/attachments$")).Success && Cards.FirstOrDefault(c => c.Id == match.Groups[1].Value) is Card card)
            {
                (string fileName, byte[] data) = ReadForm(request)["file"];
                var attachment = new Attachment { Id = NewId(), Name = fileName, Data = data };
                attachment.Url = ApiURL + "cards/" + card.Id + "/attachments/" + attachment.Id + "/download/" + Uri.EscapeDataString(fileName);
                card.Attachments.Add(attachment);
                Reply(context, new { id = attachment.Id, name = attachment.Name, url = attachment.Url });
            }
            else
            {
                Reply(context, 404, "The requested resource was not found.");
            }
        }

        /// <summary>
        /// Reads a multipart/form-data body into its parts by name: the part's file name (null for a plain field)
        /// and its bytes.
        /// </summary>
        private static Dictionary<string, (string FileName, byte[] Data)> ReadForm(HttpListenerRequest request)
        {
            var body = new MemoryStream();
            request.InputStream.CopyTo(body);
            // Latin-1 turns each byte into one char and back, so the body can be split as text.
            string text = Encoding.Latin1.GetString(body.ToArray());
            string boundary = "--" + Regex.Match(request.ContentType, "boundary=\"?([^\";]+)").Groups[1].Value;
            var form = new Dictionary<string, (string FileName, byte[] Data)>();
            foreach (string part in text.Split(boundary).Skip(1).Where(p => !p.StartsWith("--")))
            {
                int headersEnd = part.IndexOf("\r\n\r\n");
                string headers = part.Substring(0, headersEnd);
                Match fileName = Regex.Match(headers, "filename=\"?([^\";\r]+)");
                string name = Regex.Match(headers, ";\\s*name=\"?([^\";\r]+)").Groups[1].Value;
                // The part's content ends before the line break that precedes the next boundary.
                byte[] data = Encoding.Latin1.GetBytes(part.Substring(headersEnd + 4, part.Length - headersEnd - 6));
                form[name] = (fileName.Success ? fileName.Groups[1].Value : null, data);
            }
            return form;
        }

        private static void Reply(HttpListenerContext context, object json)
        {
            Reply(context, 200, JsonSerializer.Serialize(json), "application/json");
        }

        private static void Reply(HttpListenerContext context, int status, string text, string type = "text/plain")
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            context.Response.StatusCode = status;
            context.Response.ContentType = type + "; charset=utf-8";
            context.Response.OutputStream.Write(bytes);
        }
    }
}
