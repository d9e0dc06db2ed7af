using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Handelabra.Bot9.View;
using Trello;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace HandelabraBot9.Tests
{
    /// <summary>
    /// MonoBehaviour.StepCoroutines moves on every kept coroutine, so the tests that step frames run alone.
    /// </summary>
    [CollectionDefinition("Frames", DisableParallelization = true)]
    public class FramesCollection
    {
    }

    /// <summary>
    /// FeedbackPanel against the Trello stand-in, with GameConstants.TrelloApiURL pointed at it; frames are
    /// stepped as Unity steps them until the panel's send has finished.
    /// </summary>
    [Collection("Frames")]
    public class FeedbackTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new class instance for every test, so each test has its own server and
        /// card list.
        /// </summary>
        private readonly TrelloServer _trello = new TrelloServer();

        public FeedbackTests()
        {
            // The URL is static, so each test overwrites it before sending.
            GameConstants.TrelloApiURL = _trello.ApiURL;
        }

        public void Dispose()
        {
            _trello.Dispose();
        }

        private static T Make<T>(string name) where T : Component
        {
            return new GameObject(name).AddComponent<T>();
        }

        /// <summary>The panel with its fields, filled in as a user does, then Send pressed.</summary>
        private static FeedbackPanel Send(string trelloName, bool bug)
        {
            var go = new GameObject("FeedbackPanel");
            // The object stays inactive until every field is assigned, so the panel's activation
            // callbacks see a fully wired panel.
            go.SetActive(false);
            var panel = go.AddComponent<FeedbackPanel>();
            panel.SubjectInputField = Make<InputField>("Subject");
            panel.BodyInputField = Make<InputField>("Body");
            panel.TrelloNameInputField = Make<InputField>("TrelloName");
            panel.BugCheckbox = Make<Toggle>("Bug");
            panel.FeatureCheckbox = Make<Toggle>("Feature");
            panel.StatusLabel = Make<Text>("Status");
            panel.SendButton = Make<Button>("Send");
            panel.SendButtonLabel = Make<Text>("SendLabel");
            panel.ViewCardButton = Make<Button>("ViewCard");
            panel.CloseButton = Make<Button>("Close");
            panel.CanvasGroupsToHideForScreenshot = new[] { Make<CanvasGroup>("Game") };
            panel.ShouldCaptureScreenshot = bug;
            go.SetActive(true);

            // The first test passes "@tester " and expects it to match member tester, so the name
            // is given as a user might type it.
            panel.TrelloNameInputField.text = trelloName;
            panel.SubjectInputField.text = "Dice stuck";
            panel.BodyInputField.text = "The dice never stop.";
            panel.BugCheckbox.isOn = bug;
            panel.Send();
            // The 100-frame cap ends the loop if the status never changes; the assertions that
            // follow then fail instead of the test hanging.
            for (int frame = 0; frame < 100 && panel.StatusLabel.text == "Sending..."; frame++)
            {
                MonoBehaviour.StepCoroutines();
            }
            return panel;
        }

        [Fact]
        public void BugReportWithScreenshotBecomesCard()
        {
            TrelloServer.Member member = _trello.AddMember("tester", "Test User");
            FeedbackPanel panel = Send("@tester ", true);

            Assert.Equal("Sent! Thank you for your feedback.", panel.StatusLabel.text);
            Assert.True(panel.ViewCardButton.interactable);
            TrelloServer.Card card = Assert.Single(_trello.Cards);
            // The card URL is private, so reflection reads it to compare with the card the server
            // stored.
            Assert.Equal(card.Url, typeof(FeedbackPanel).GetField("_cardURL", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(panel));
            Assert.Equal(("Dice stuck", "The dice never stop.", GameConstants.TrelloListID), (card.Name, card.Desc, card.IdList));
            Assert.Equal(new[] { member.Id }, card.IdMembers);
            Assert.Equal(new[] { _trello.Labels.Single(l => l.Name == "Bug").Id }, card.IdLabels);
            string screenshot = Path.Combine(Application.persistentDataPath, GameConstants.FeedbackFilenamePrefix + "Screenshot.png");
            // The attached bytes must equal the screenshot file written under persistentDataPath.
            Assert.Equal(File.ReadAllBytes(screenshot), Assert.Single(card.Attachments).Data);
            // Alpha must be 1 after the send, so the canvas group hidden for the screenshot is
            // visible again.
            Assert.Equal(1f, panel.CanvasGroupsToHideForScreenshot[0].alpha);
        }

        [Fact]
        public void UnknownTrelloNameEndsWithError()
        {
            // No member was added, so the name lookup fails; with bug false no screenshot is
            // taken.
            FeedbackPanel panel = Send("nobody", false);

            Assert.Equal("There is no Trello user named nobody.", panel.StatusLabel.text);
            Assert.Equal(Color.red, panel.StatusLabel.color);
            Assert.True(panel.SendButton.interactable);
            Assert.Empty(_trello.Cards);
        }
    }
}
