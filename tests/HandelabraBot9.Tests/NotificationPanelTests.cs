/*
 * Shows a 0.01-second timed notification and then an untimed one with a continue action, and
 * checks the timeout of the first does not hide the second. The panel must stay up with the newer
 * title until ContinueClicked runs its callback and hides it.
 */
using System.Threading;
using Handelabra.Bot9.View;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace HandelabraBot9.Tests
{
    [Collection("Frames")]
    public class NotificationPanelTests
    {
        [Fact]
        public void ANewerNotificationStaysUpWhenTheOlderOnesTimeRunsOut()
        {
            var panel = new GameObject("NotificationPanel").AddComponent<NotificationPanel>();
            panel.TitleLabel = new GameObject("Title").AddComponent<TextMeshProUGUI>();
            panel.DescriptionLabel = new GameObject("Description").AddComponent<TextMeshProUGUI>();
            panel.ContinueButton = new GameObject("Continue").AddComponent<Button>();
            bool newerDone = false;

            panel.ShowNotification("Safe!", "The runner is safe.", 0.01f);
            panel.ShowNotification("Game Over!", "Home wins.", null, true, () => newerDone = true);
            // Sleeping 50 ms, five times the first notification's 0.01 s, before stepping
            // coroutines makes its timer end while the newer notification is already showing.
            Thread.Sleep(50);
            MonoBehaviour.StepCoroutines();

            Assert.True(panel.gameObject.activeSelf);
            Assert.Equal("Game Over!", panel.TitleLabel.text);
            panel.ContinueClicked();
            MonoBehaviour.StepCoroutines();
            Assert.True(newerDone);
            Assert.False(panel.gameObject.activeSelf);
            Object.Destroy(panel.gameObject);
        }
    }
}
