/*
 * Drives the main menu screen. Awake sets up analytics, social services and the card view prefabs
 * before anything else runs. Start sets the continue button, music, tutorial hint animations and
 * back-button handling. ShowTutorialPopupIfNecessary is a coroutine that holds back a new-game
 * action until the first-time tutorial popup is closed; both the local game button and the
 * multiplayer panel use it. The remaining handlers start tutorials, show social overlays, quit, or
 * download a save file over HTTP and continue it as a game for debugging.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.View
{
    public class MainMenuViewController : MonoBehaviour
    {
        /// <summary>
        /// Static, so it lasts across reloads of the menu within one run: only the first Start asks
        /// for vocal music, and later Starts pass null.
        /// </summary>
        private static bool _playVocalMusic = true;

        public MainMenuGridButton ContinueButton;

        // Debug continue game.
        public InputField DebugURLInputField;
        public Text DebugErrorLabel;
        public Dropdown DebugFileDropdown;

        public CardViewPrefabs CardViewPrefabs;


        public GameObject TutorialPopup;
        public Image TutorialHintImage;
        public Vector3 TutorialHintBounceVector;
        public float TutorialHintBounceDuration;
        public Image RegularImage;
        public Image TutorialButton;
        public Vector3 TutorialButtonHintScale;

        public GameObject QuitConfirmPopup;

        private void Awake()
        {
            AnalyticsHelper.Initialize();
            SocialHelper.InitializeStuff();

            // Set in Awake so the factory has its prefabs before any Start method creates card
            // views.
            CardViewFactory.CardViewPrefabs = this.CardViewPrefabs;
        }

        private void Start()
        {
            // Can only continue if a suspend was done previously.
            this.ContinueButton.SetVisibilityPreservingSpacing(GameSerializer.HasContinue());

            bool? playVocalMusic = null;
            // Vocal music is only forced when the instrumental preference is off; otherwise null
            // is passed and the helper decides.
            if (_playVocalMusic && !PlayerPrefsX.GetBool("InstrumentalMusic", false))
            {
                // First time just always play vocal music in case they don't like instrumental.
                playVocalMusic = true;
                _playVocalMusic = false;
            }

            MusicHelper.EnsureMainMenuMusicIsPlaying(playVocalMusic);
            SocialHelper.AuthenticateIfNecessary();

            // Discards the end-of-game data left by a finished match on returning to the menu.
            if (EndGameDataContainer.Instance != null)
            {
                Destroy(EndGameDataContainer.Instance);
            }

            PluginListener.ActOnURLIfNecessary();

            // Set up back button.
            MenuController.RegisterForBackButton(this);

            // Set up tutorial button highlight.
            bool shouldShowTutorialPopup = this.ShouldShowTutorialPopup();
            this.TutorialHintImage.gameObject.SetActive(shouldShowTutorialPopup);
            this.RegularImage.gameObject.SetActive(!shouldShowTutorialPopup);

            if (shouldShowTutorialPopup)
            {
                // Three endless yoyo tweens with one ease and one duration keep the bounce, the
                // button scale and the fade in step.
                this.TutorialHintImage.rectTransform.DOBlendableMoveBy(this.TutorialHintBounceVector, this.TutorialHintBounceDuration).SetEase(Ease.InOutCubic).SetLoops(-1, LoopType.Yoyo);
                this.TutorialButton.transform.DOBlendableScaleBy(this.TutorialButtonHintScale, this.TutorialHintBounceDuration).SetEase(Ease.InOutCubic).SetLoops(-1, LoopType.Yoyo);
                this.TutorialButton.DOFade(1.0f, this.TutorialHintBounceDuration).SetEase(Ease.InOutCubic).SetLoops(-1, LoopType.Yoyo);
            }

            // Development.
            DebugURLInputField.text = PlayerPrefs.GetString("DebugContinueURL");
        }

        private void Update()
        {
            // A back press opens the quit confirmation instead of leaving directly.
            if (MenuController.ShouldGoBack(this))
            {
                Debug.Log("Back pressed!");
                QuitConfirmPopup.SetActive(true);
            }
        }

        private bool ShouldShowTutorialPopup()
        {
            return !PlayerPrefsX.GetBool("TutorialPopupShown") && !PlayerPrefsX.GetBool("CompletedBattingTutorial") && !PlayerPrefsX.GetBool("CompletedPitchingTutorial");
        }

        /// <summary>
        /// Polls every frame until something else deactivates the popup, then records that it was
        /// shown so later calls skip it. The action runs whenever the coroutine finishes, whether
        /// the popup appeared or not.
        /// </summary>
        public IEnumerator ShowTutorialPopupIfNecessary(System.Action actionIfCancelled)
        {
            if (this.ShouldShowTutorialPopup())
            {
                this.TutorialPopup.SetActive(true);
                while (this.TutorialPopup.activeSelf)
                {
                    yield return null;
                }

                PlayerPrefsX.SetBool("TutorialPopupShown", true);
                PlayerPrefsX.Save();
                AnalyticsHelper.LogTutorialSkip();
            }

            if (actionIfCancelled != null)
            {
                actionIfCancelled();
            }
        }

        public void NewLocalGameClicked()
        {
            StartCoroutine(ShowTutorialPopupIfNecessary(() =>
            {
                MenuController.PushViewController("NewGame");
            }));
        }

        public void ContinueGameClicked()
        {
            MenuController.PushViewController("Loading");
        }

        public void BattingTutorialClicked()
        {
            StartTutorial(TeamRole.Batting);
        }

        public void PitchingTutorialClicked()
        {
            StartTutorial(TeamRole.Pitching);
        }

        void StartTutorial(TeamRole tutorialMode)
        {
            // The container is created and configured here so that the Loading view can find the
            // tutorial setup.
            NewGameDataContainer ngdc = NewGameDataContainer.CreateInstance(true);
            ngdc.ConfigureForTutorial(tutorialMode);

            AnalyticsHelper.LogTutorialStart(tutorialMode);

            MenuController.PushViewController("Loading");
        }

        public void ShowAchievementsClicked()
        {
            // Signs in first if needed; the overlay only opens on success, and failure is silently
            // ignored.
            SocialHelper.AuthenticateIfNecessary((success, error) =>
            {
                if (success)
                {
                    Social.ShowAchievementsUI();
                }
            });
        }

        public void ShowLeaderboardsClicked()
        {
            SocialHelper.AuthenticateIfNecessary((success, error) =>
            {
                if (success)
                {
                    Social.ShowLeaderboardUI();
                }
            });
        }

        public void DebugContinueFromURLPressed()
        {
            string url = DebugURLInputField.text;
            StartCoroutine(DebugDownloadFile(url, System.IO.Path.GetFileName(url)));
        }

        IEnumerator DebugDownloadFile(string url, string name)
        {
            Debug.Log("Downloading " + url);
            this.DebugErrorLabel.text = "Downloading " + name + "...";

            WWW www = new WWW(url);
            yield return www;

            Debug.Log("Downloaded " + www.bytesDownloaded + " bytes");
            // Success needs a finished request, at least one byte and no error; otherwise the
            // error text is shown.
            if (www.isDone && www.bytesDownloaded > 0 && www.error == null)
            {
                Debug.Log("Saving to continue file");
                // Removes the old continue game before writing the download, then loads it back so
                // that only a file that parses starts a game.
                GameSerializer.RemoveContinue(false);
                GameSerializer.WriteGameData("ContinueGame", www.bytes);

                Game game = GameSerializer.LoadContinue();
                if (game != null)
                {
                    // The URL is saved only after a successful load, so Start fills the field with
                    // the last URL that worked.
                    PlayerPrefs.SetString("DebugContinueURL", DebugURLInputField.text);
                    PlayerPrefs.Save();

                    Debug.Log("Starting game");
                    ContinueGameClicked();
                }
                else
                {
                    this.DebugErrorLabel.text = "Could not load game file. Please report a feedback which will include the error.";
                }
            }
            else
            {
                this.DebugErrorLabel.text = "Could not download file: " + www.error;
            }
        }

        public void QuitClicked()
        {
            Application.Quit();
        }
    }
}
