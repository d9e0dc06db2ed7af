using System;
using System.Collections;
using System.IO;
using System.Linq;
using Handelabra.Bot9.View;
using Trello;
using UnityEngine;
using Xunit;

namespace HandelabraBot9.Tests
{
    /// <summary>
    /// FeedbackSender against the Trello stand-in, with GameConstants.TrelloApiURL pointed at it; the
    /// sender's coroutine is stepped with MoveNext as Unity steps it.
    /// </summary>
    public class FeedbackTests : IDisposable
    {
        private readonly TrelloServer _trello = new TrelloServer();

        public FeedbackTests()
        {
            GameConstants.TrelloApiURL = _trello.ApiURL;
        }

        public void Dispose()
        {
            _trello.Dispose();
        }

        private static void Run(IEnumerator coroutine)
        {
            while (coroutine.MoveNext())
            {
                Assert.IsAssignableFrom<AsyncOperation>(coroutine.Current);
            }
        }

        [Fact]
        public void BugReportWithScreenshotBecomesCard()
        {
            TrelloServer.Member member = _trello.AddMember("tester", "Test User");
            string screenshot = Path.Combine(Application.persistentDataPath, "FeedbackTestsScreenshot.png");
            ScreenCapture.CaptureScreenshot(screenshot);
            var sender = new FeedbackSender();
            Run(sender.Send("tester", "Dice stuck", "The dice never stop.", true, screenshot));

            Assert.Null(sender.Error);
            TrelloServer.Card card = Assert.Single(_trello.Cards);
            Assert.Equal(card.Url, sender.Card.url);
            Assert.Equal(("Dice stuck", "The dice never stop.", GameConstants.TrelloListID), (card.Name, card.Desc, card.IdList));
            Assert.Equal(new[] { member.Id }, card.IdMembers);
            Assert.Equal(new[] { _trello.Labels.Single(l => l.Name == "Bug").Id }, card.IdLabels);
            Assert.Equal(File.ReadAllBytes(screenshot), Assert.Single(card.Attachments).Data);
        }

        [Fact]
        public void UnknownTrelloNameEndsWithError()
        {
            var sender = new FeedbackSender();
            Run(sender.Send("nobody", "Subject", "Details", false, null));

            Assert.Equal("There is no Trello user named nobody.", sender.Error);
            Assert.Null(sender.Card);
            Assert.Empty(_trello.Cards);
        }
    }
}
