/*
 * Runs the timed dice contest between pitcher and batter. ConfigureWithActivation places a Control
 * die for the pitching team and a Swing die for the batting team in the pass-and-play dice box. A
 * local die rolls freely, a remote die is hidden, and an AI die is driven by coroutines. A side
 * wins by pressing SAFE or OUT while its die shows at least the activation's minimum winning roll,
 * and a press made shortly before such a roll is honored when the die lands. In a multiplayer room
 * each side times itself, sends its elapsed time when it succeeds, and Update gives the win to the
 * faster side once the other time arrives. Cleanup clears handlers, dice, timing and pending
 * presses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DiceMaster;
using Handelabra.Bot9.AI;
using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;
using TMPro;

using UnityEngine;
using UnityEngine.Events;

namespace Handelabra.Bot9.View
{
    public class RunRollsPanel : MonoBehaviour
    {
        // Config
        const float FreeRollingGraceMinPeriod = 0.1f;
        const float FreeRollingGraceMaxPeriod = 0.5f;
        /// <summary>
        /// Bounds in seconds of the window in which a SAFE or OUT press made before a qualifying
        /// roll still counts when the die lands. Both bounds are exclusive in IsWithinGracePeriod.
        /// </summary>
        const float ResultClickGraceMinPeriod = 0.1f;
        const float ResultClickGraceMaxPeriod = 0.5f;

        // Reference
        public GameViewController GameViewController;
        public RunRollsPlayerPanel PitcherPanel;
        public RunRollsPlayerPanel BatterPanel;
        public DiceBox MainDiceBox;
        public DiceBox PassAndPlayDiceBox;
        public GameObject TutorialNotice;
        public TextMeshProUGUI TutorialNoticeLabel;
        public DiceUIPanel DiceUIPanel;

        // Runtime
        Nullable<float> _timeOfSafeClick;
        /// <summary>
        /// Time.time of the last OUT press made while the pitcher die did not qualify, or null when
        /// no press is pending. Every qualifying Control roll clears it, whether the press was
        /// honored or not.
        /// </summary>
        Nullable<float> _timeOfOutClick;
        /// <summary>
        /// Receives the winning role once. ActuallyFinish and Cleanup null it, so a null value
        /// makes later Finish calls do nothing.
        /// </summary>
        Action<TeamRole> _completionHandler;
        /// <summary>
        /// Supplies the minimum winning rolls. Cleanup nulls it, which makes AI coroutines that are
        /// still waiting drop their reaction.
        /// </summary>
        RunRollsActivation _runRollsActivation;

        // Multiplayer Runtime
        bool _timing;
        /// <summary>
        /// Seconds since ConfigureWithActivation in a room, advanced each frame while _timing is
        /// true. This is the value sent to the other side.
        /// </summary>
        float _localElapsedTime;
        TeamRole _localRole;
        /// <summary>
        /// Elapsed time reported by the other side through MultiplayerRunRollSuccessReceived, or
        /// null until that event arrives.
        /// </summary>
        Nullable<float> _remoteElapsedTime;
        TeamRole _remoteRole;

        /// <summary>
        /// While the local side is still timing, a remote time can only end the race once it is
        /// already smaller than the local clock, because a later local success could still beat a
        /// larger remote time. Example: the remote side reports 2.3 s and the local clock reaches
        /// 2.5 s. Local timing stops, 2.5 is sent, and the remote role wins.
        /// </summary>
        void Update()
        {
            if (_timing)
            {
                _localElapsedTime += Time.deltaTime;
            }
            if (_remoteElapsedTime.HasValue)
            {
                bool canFinishNow = false;
                if (_timing)
                {
                    // The remote side finished in less time than has already passed locally, so
                    // the local side has lost and timing stops. The local time is still sent, so
                    // the remote side can settle the race too.
                    if (_remoteElapsedTime.Value < _localElapsedTime)
                    {
                        _timing = false;
                        MultiplayerManager.Instance.Client.OpRaiseEvent(Bot9Client.RunRollSuccessEventCode, _localElapsedTime, true, null);
                        canFinishNow = true;
                    }
                }
                else
                {
                    // Timing has already stopped here, which means Finish sent the local time, so
                    // both times are final.
                    canFinishNow = true;
                }
                if (canFinishNow)
                {
                    TeamRole winner;
                    if (_remoteElapsedTime.Value < _localElapsedTime)
                    {
                        winner = _remoteRole;
                    }
                    else if (_remoteElapsedTime.Value > _localElapsedTime)
                    {
                        winner = _localRole;
                    }
                    else // tied
                    {
                        // Equal times go to the batting side.
                        winner = TeamRole.Batting;
                    }
                    // Update reaches this every frame while a remote time is set. The handler
                    // still fires only once, because ActuallyFinish nulls it.
                    ActuallyFinish(winner);
                }
            }
        }

        private void OnDestroy()
        {
            // Pairs with SubscribeToMultiplayerEvents, so a destroyed panel stops receiving remote
            // times.
            UnsubscribeFromMultiplayerEvents();
        }

        /// <summary>
        /// Order of setup: the effects play, the main dice box is emptied and hidden, and the race
        /// clock starts when in a room. The AI roll handler is installed before SetupDie adds the
        /// dice, and the player panels are configured last.
        /// </summary>
        public void ConfigureWithActivation(RunRollsActivation rra, Dictionary<TeamType, AIPlayerController> aiPlayers, Action<TeamRole> completionHandler)
        {
            TutorialNotice.SetActive(false);
            EffectsHelper.PlayEffect("crowd_hit");
            EffectsHelper.PlayEffect("Contact - Loop", false);

            _completionHandler = completionHandler;
            _runRollsActivation = rra;

            MainDiceBox.CleanupAllDice();
            MainDiceBox.gameObject.SetActive(false);

            Team pitchingTeam = rra.GameController.Game.PitchingTeam;
            Team battingTeam = rra.GameController.Game.BattingTeam;

            if (MultiplayerManager.IsInRoom)
            {
                _timing = true;
                _localElapsedTime = 0f;
                _remoteElapsedTime = null;
                // Both roles are worked out from the pitching team's flags alone. A team not
                // flagged local counts as batting.
                _localRole = pitchingTeam.IsLocalPlayer ? TeamRole.Pitching : TeamRole.Batting;
                _remoteRole = pitchingTeam.IsRemotePlayer ? TeamRole.Pitching : TeamRole.Batting;
            }

            // For each shown roll of an AI team's die, the handler checks the roll against that
            // side's minimum. It then starts a reaction that either claims the win or rolls again.
            // Rolls of non-AI dice leave aiPlayer null and are ignored.
            if (battingTeam.IsAIPlayer || pitchingTeam.IsAIPlayer) {
                // monkey-patch the DieRolled handler to have AI play react to die rolls
                PassAndPlayDiceBox.DieRolledHandler = (die, number) => 
                {
                    // Dice are named after their DieType, so the name parses back to the type. Any
                    // other name makes Enum.Parse throw.
                    DieType type = (DieType)Enum.Parse(typeof(DieType), die.name);
                    AIPlayerController aiPlayer = null;
                    bool isReactionSuccess = false;
                    TeamRole role = TeamRole.Batting;
                    if (type == DieType.Control && pitchingTeam.IsAIPlayer)
                    {
                        aiPlayer = aiPlayers[pitchingTeam.TeamType];
                        isReactionSuccess = number >= rra.PitcherMinWinningRoll;
                        role = TeamRole.Pitching;
                    }
                    else if (type == DieType.Swing && battingTeam.IsAIPlayer)
                    {
                        aiPlayer = aiPlayers[battingTeam.TeamType];
                        isReactionSuccess = number >= rra.BatterMinWinningRoll;
                        role = TeamRole.Batting;
                    }
                    if (aiPlayer != null)
                    {
                        StartCoroutine(PerformAIReaction(aiPlayer, role, die, isReactionSuccess));
                    }
                };
            }

            PassAndPlayDiceBox.gameObject.SetActive(true);
            // Emptied before SetupDie so that only this contest's local dice roll freely.
            PassAndPlayDiceBox.FreeRollingDice.Clear();
            
            // The Control die is added before the Swing die. SafeClicked reads the last active die
            // and OutClicked reads the first, so they depend on this order.
            SetupDie(pitchingTeam, DieType.Control, aiPlayers);
            SetupDie(battingTeam, DieType.Swing, aiPlayers);

            BatterPanel.ConfigureForRunRolls(rra);
            PitcherPanel.ConfigureForRunRolls(rra);

            // Starting a random roll removes the die's highlight, and MyDieRolled restores it once
            // the result shows.
            PassAndPlayDiceBox.DieRandomRollingHandler = die =>
            {
                DieType type = (DieType)Enum.Parse(typeof(DieType), die.name);
                DiceUIPanel.HighlightDie(PassAndPlayDiceBox, type, false);
            };
        }

        /// <summary>
        /// The die is placed at a random spot with x between -3 and 3 and z between -1.5 and 1.5.
        /// An AI die gets a first reaction with success set to false, so after its reaction time it
        /// is always rolled.
        /// </summary>
        private Dice SetupDie(Team team, DieType type, Dictionary<TeamType, AIPlayerController> aiPlayers)
        {
            Vector3 dieLocation = Vector3.zero;
            dieLocation.x = UnityEngine.Random.Range(-3f, 3f);
            dieLocation.z = UnityEngine.Random.Range(-1.5f, 1.5f);
            Dice die = PassAndPlayDiceBox.AddDie(type, true, 1, DiceBox.DiceLocation.Active, dieLocation);
            if (team.IsLocalPlayer)
            {
                PassAndPlayDiceBox.FreeRollingDice.Add(die);
                die.onShowNumber.AddListener(MyDieRolled);
                DiceUIPanel.HighlightDie(PassAndPlayDiceBox, type, true);
            }
            else if (team.IsRemotePlayer)
            {
                die.MeshRenderer.enabled = false;
            }
            else if (team.IsAIPlayer)
            {
                AIPlayerController aiPlayer = aiPlayers[team.TeamType];
                StartCoroutine(PerformAIReaction(aiPlayer, team.TeamRole, die, false));
            }
            return die;
        }

        /// <summary>
        /// Only plays the effects and moves both player panels into the base-path layout. No dice
        /// or completion handler are set up here.
        /// </summary>
        public void ConfigureForBasePathVariant(RollDiceActivation rda)
        {
            EffectsHelper.PlayEffect("crowd_hit");
            EffectsHelper.PlayEffect("Contact - Loop", false);

            BatterPanel.ConfigureForBasePathVariant(rda);
            PitcherPanel.ConfigureForBasePathVariant(rda);
        }

        /// <summary>
        /// Example: SAFE is pressed at 10.0 s while the die shows 3, and the Swing die then lands
        /// on 5 at 10.3 s with a minimum of 4. The elapsed 0.3 s lies inside the window, so
        /// SafeClicked runs again against the new number and the die stays unhighlighted. A
        /// non-qualifying roll only re-highlights the die.
        /// </summary>
        void MyDieRolled(Dice die, int value)
        {
            Debug.Log("My die rolled: " + value);

            string tutorialNoticeText = null;
            if (die.name == DieType.Swing.ToString())
            {
                bool didReenableCollider = true;
                if (value >= _runRollsActivation.BatterMinWinningRoll)
                {
                    Debug.Log("It's good!");
                    if (this.GameViewController.IsTutorial)
                    {
                        tutorialNoticeText = string.Format("You rolled a {0}, now press SAFE!", value);
                    }

                    if (IsWithinGracePeriod(_timeOfSafeClick, ResultClickGraceMinPeriod, ResultClickGraceMaxPeriod))
                    {
                        SafeClicked();
                        didReenableCollider = false;
                    }
                    // A pending press is used at most once: any qualifying roll clears it, even if
                    // the press fell outside the window.
                    _timeOfSafeClick = null;
                }
                DiceUIPanel.HighlightDie(PassAndPlayDiceBox, DieType.Swing, didReenableCollider);
            }
            else if (die.name == DieType.Control.ToString())
            {
                bool didReenableCollider = true;
                if (value >= _runRollsActivation.PitcherMinWinningRoll)
                {
                    Debug.Log("It's good!");
                    if (this.GameViewController.IsTutorial)
                    {
                        tutorialNoticeText = string.Format("You rolled a {0}, now press OUT!", value);
                    }
                    if (IsWithinGracePeriod(_timeOfOutClick, ResultClickGraceMinPeriod, ResultClickGraceMaxPeriod))
                    {
                        OutClicked();
                        didReenableCollider = false;
                    }
                    _timeOfOutClick = null;
                }
                DiceUIPanel.HighlightDie(PassAndPlayDiceBox, DieType.Control, didReenableCollider);
            }

            // In the tutorial a qualifying roll freezes the die so the player can press the
            // button. Otherwise the die box is asked to roll again, using the same click bounds.
            if (tutorialNoticeText != null)
            {
                TutorialNotice.SetActive(true);
                TutorialNoticeLabel.text = tutorialNoticeText;
                die.Rigidbody.isKinematic = true;
                die.MeshCollider.enabled = false;
            }
            else
            {
                PassAndPlayDiceBox.RollAgainIfAllowed(die, ResultClickGraceMinPeriod, ResultClickGraceMaxPeriod);
            }
        }

        /// <summary>
        /// Returns true only when the elapsed time is strictly between the bounds. A null click
        /// time returns false without logging. Example: a click at 4.0 checked at 4.3 gives 0.3 and
        /// returns true, while a check at 4.05 gives 0.05 and returns false.
        /// </summary>
        private bool IsWithinGracePeriod(Nullable<float> timeOfClick, float minElapsedTimeSinceClick, float maxElapsedTimeSinceClick)
        {
            bool result = false;
            if (timeOfClick.HasValue)
            {
                Nullable<float> elapsedTime = Time.time - timeOfClick;
                if (elapsedTime.HasValue && minElapsedTimeSinceClick < elapsedTime && elapsedTime < maxElapsedTimeSinceClick)
                {
                    result = true;
                }
                Debug.LogFormat("IsWithinGracePeriod: min = {0}, max = {1}, elapsed = {2}, result = {3}", minElapsedTimeSinceClick, maxElapsedTimeSinceClick, elapsedTime, result);
            }
            return result;
        }

        /// <summary>
        /// Nulling the handler makes Finish and ActuallyFinish do nothing. Nulling the activation
        /// makes waiting AI coroutines drop their reaction, and removing the box handlers stops new
        /// AI reactions.
        /// </summary>
        public void Cleanup()
        {
            _completionHandler = null;
            _runRollsActivation = null;
            DiceUIPanel.HighlightDie(PassAndPlayDiceBox, DieType.Swing, false);
            DiceUIPanel.HighlightDie(PassAndPlayDiceBox, DieType.Control, false);
            PassAndPlayDiceBox.CleanupAllDice();
            PassAndPlayDiceBox.gameObject.SetActive(false);
            PassAndPlayDiceBox.DieRolledHandler = null;
            PassAndPlayDiceBox.DieRandomRollingHandler = null;
            // The main dice box, hidden during the contest, is shown again.
            MainDiceBox.gameObject.SetActive(true);

            _timing = false;
            _localElapsedTime = 0f;
            _remoteElapsedTime = null;

            _timeOfOutClick = null;
            _timeOfSafeClick = null;
        }

        private RunRollsPlayerPanel GetPanel(TeamRole role)
        {
            return (role == TeamRole.Batting ? BatterPanel : PitcherPanel);
        }

        /// <summary>
        /// In a room a local win is not final. The clock stops, the local time is sent, local dice
        /// stop rolling freely and the winner's panel shows a waiting message. Update then decides
        /// the race once the remote time is known.
        /// </summary>
        private void Finish(TeamRole winner)
        {
            if (_completionHandler != null)
            {
                if (MultiplayerManager.IsInRoom)
                {
                    _timing = false;
                    // Bot9Client.RunRollSuccessEventCode is raised with the local elapsed time as its
                    // content. The opponent compares this time against its own.
                    MultiplayerManager.Instance.Client.OpRaiseEvent(Bot9Client.RunRollSuccessEventCode, _localElapsedTime, true, null);
                    PassAndPlayDiceBox.FreeRollingDice.Clear();
                    GetPanel(winner).DisplayMultiplayerResolution("Sending...");
                }
                else
                {
                    ActuallyFinish(winner);
                }
            }
        }

        /// <summary>
        /// Calls the handler at most once per configuration, then nulls it.
        /// </summary>
        private void ActuallyFinish(TeamRole winner)
        {
            if (_completionHandler != null)
            {
                _completionHandler(winner);
                _completionHandler = null;
            }
        }

        /// <summary>
        /// Wins for the batter if the Swing die currently shows a qualifying number. Otherwise the
        /// press time is stored so that MyDieRolled can honor it if a qualifying roll lands soon
        /// after.
        /// </summary>
        public void SafeClicked()
        {
            bool isAIContest = false;
            Dice batterDie = PassAndPlayDiceBox.ActiveDice.Last();

            if (isAIContest || (batterDie.CanCheckNumber() && batterDie.GetShownNumber() >= _runRollsActivation.BatterMinWinningRoll))
            {
                Finish(TeamRole.Batting);
            }
            else
            {
                _timeOfSafeClick = Time.time;
            }
        }

        public void OutClicked()
        {
            bool isAIContest = false;
            // Reads the first active die as the Control die, matching the order in which
            // ConfigureWithActivation adds the dice.
            Dice pitcherDie = PassAndPlayDiceBox.ActiveDice.First();
            if (isAIContest || (pitcherDie.CanCheckNumber() && pitcherDie.GetShownNumber() >= _runRollsActivation.PitcherMinWinningRoll))
            {
                Finish(TeamRole.Pitching);
            }
            else
            {
                _timeOfOutClick = Time.time;
            }
        }

        /// <summary>
        /// Waits the AI's reaction time, then either finishes for its role or rolls the die again.
        /// A new shown roll can start the next reaction through the handler installed in
        /// ConfigureWithActivation.
        /// </summary>
        IEnumerator PerformAIReaction(AIPlayerController aiPlayer, TeamRole role, Dice die, bool reactionIsSuccess)
        {
            Debug.Log("PerformAIReaction");
            float reactionTime = aiPlayer.RunRollsReactionTime;
            yield return new WaitForSeconds(reactionTime);
            // A null activation means Cleanup ran during the wait, so the reaction is dropped.
            if (_runRollsActivation != null)
            {
                if (reactionIsSuccess)
                {
                    Debug.Log("PerformAIReaction success!");
                    Finish(role);
                }
                else
                {
                    Debug.Log("PerformAIReaction rolling");
                    PassAndPlayDiceBox.RollRandom(die, true);
                }
            }
        }

        /// <summary>
        /// Remote times reach Update only after this has been called. It returns silently when the
        /// manager or its client is not ready.
        /// </summary>
        public void SubscribeToMultiplayerEvents()
        {
            Debug.Log("RunRollsPanel SubscribeToMultiplayerEvents");
            if (MultiplayerManager.Initialized && MultiplayerManager.Instance.Client != null)
            {
                MultiplayerManager.Instance.Client.OnRunRollSuccessReceived += MultiplayerRunRollSuccessReceived;
            }
        }

        private void UnsubscribeFromMultiplayerEvents()
        {
            Debug.Log("RunRollsPanel UnsubscribeFromMultiplayerEvents");
            if (MultiplayerManager.Initialized && MultiplayerManager.Instance.Client != null)
            {
                MultiplayerManager.Instance.Client.OnRunRollSuccessReceived -= MultiplayerRunRollSuccessReceived;
            }
        }

        /// <summary>
        /// Only stores the time; Update settles the race on the next frame.
        /// </summary>
        void MultiplayerRunRollSuccessReceived(float timeElapsed)
        {
            _remoteElapsedTime = timeElapsed;
        }
    }


}
