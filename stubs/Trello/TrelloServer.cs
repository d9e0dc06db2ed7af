// Stands in for the Trello web API that the View's FeedbackSender files feedback cards with: a small ASP.NET Core
// server on the loopback address that answers the same calls, keeps members, labels, cards and attachments in memory
// and makes its own ids and URLs (pointing at itself).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Trello
{
    /// <summary>
    /// Answers, under /1/: GET members/{username}, GET boards/{board}/labels, POST cards and
    /// POST cards/{card}/attachments (multipart forms). There is one board, which has the labels Bug and Feature
    /// from the start; members are added with AddMember.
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

        private readonly WebApplication _app;
        private readonly string _address;

        public List<Member> Members { get; } = new List<Member>();
        public List<Label> Labels { get; } = new List<Label>();
        public List<Card> Cards { get; } = new List<Card>();
        /// <summary>The API's address, e.g. http://127.0.0.1:8421/1/.</summary>
        public string ApiURL { get; }

        /// <summary>Starts listening on 127.0.0.1 at the given port, or at a free one for 0.</summary>
        public TrelloServer(int port = 0)
        {
            WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            _app = builder.Build();
            _app.Urls.Add("http://127.0.0.1:" + port);
            _app.MapGet("/1/members/{username}", GetMember);
            _app.MapGet("/1/boards/{board}/labels", () => Labels.Select(l => new { id = l.Id, name = l.Name }));
            _app.MapPost("/1/cards", (Func<IFormCollection, object>)PostCard).DisableAntiforgery();
            _app.MapPost("/1/cards/{cardId}/attachments", (Func<string, IFormFile, IResult>)PostAttachment).DisableAntiforgery();
            _app.StartAsync().GetAwaiter().GetResult();
            _address = _app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First() + "/";
            ApiURL = _address + "1/";
            Labels.Add(new Label { Id = NewId(), Name = "Bug" });
            Labels.Add(new Label { Id = NewId(), Name = "Feature" });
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
            _app.StopAsync().GetAwaiter().GetResult();
        }

        private static string NewId()
        {
            return Guid.NewGuid().ToString("N").Substring(0, 24);
        }

        private IResult GetMember(string username)
        {
            Member member = Members.FirstOrDefault(m => string.Equals(m.Username, username, StringComparison.OrdinalIgnoreCase));
            return member == null ? Results.NotFound("model not found")
                : Results.Json(new { id = member.Id, fullName = member.FullName, username = member.Username });
        }

        private object PostCard(IFormCollection form)
        {
            var card = new Card
            {
                Id = NewId(), Name = form["name"], Desc = form["desc"], IdList = form["idList"],
                IdMembers = form["idMembers"].ToString().Split(',', StringSplitOptions.RemoveEmptyEntries),
                IdLabels = form["idLabels"].ToString().Split(',', StringSplitOptions.RemoveEmptyEntries),
            };
            card.Url = _address + "c/" + card.Id.Substring(0, 8);
            Cards.Add(card);
            return new { id = card.Id, name = card.Name, desc = card.Desc, idList = card.IdList, idMembers = card.IdMembers, idLabels = card.IdLabels, url = card.Url };
        }

        private IResult PostAttachment(string cardId, IFormFile file)
        {
            Card card = Cards.FirstOrDefault(c => c.Id == cardId);
            if (card == null)
            {
                return Results.NotFound("The requested resource was not found.");
            }
            var data = new MemoryStream();
            file.CopyTo(data);
            var attachment = new Attachment { Id = NewId(), Name = file.FileName, Data = data.ToArray() };
            attachment.Url = ApiURL + "cards/" + card.Id + "/attachments/" + attachment.Id + "/download/" + Uri.EscapeDataString(file.FileName);
            card.Attachments.Add(attachment);
            return Results.Json(new { id = attachment.Id, name = attachment.Name, url = attachment.Url });
        }
    }
}
