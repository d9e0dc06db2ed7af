/*
 * Mirrors the card game's engine in a 3D stadium by placing batter, pitcher, runner and fielder
 * figures, flying one ball object and switching among cameras in answer to engine callbacks.
 * SetupFromGame rebuilds the scene from a loaded game. After that, AnimateStateChange,
 * AnimateActivation, AnimateActivationProceeded and AnimateGameAction start coroutines, many of
 * which run side by side. Those coroutines coordinate through shared fields such as ActiveBall,
 * ActiveBatter, BaseRunners and the run-roll and home-run flags, which later states or actions set
 * to release waiting loops. A slowdown controller scales figure and ball speeds for slow motion,
 * and UI blocks bracket animations the interface must wait for.
 */
using Handelabra.Bot9.Engine.Model;
using Handelabra.Bot9.Engine.Controller;
using UnityEngine;
using System.Linq;
using UnityStandardAssets.Cameras;
using System.Collections;
using System.Collections.Generic;

namespace Handelabra.Bot9.View
{
    /// <summary>
    /// The GameBackgroundBase overrides are the entry points the engine calls, and the private
    /// coroutines they start share the fields declared below. Coroutines started without being
    /// awaited keep running after the entry point returns, so the flags and references here can
    /// change between frames of any loop.
    /// </summary>
    public class GameBackground : GameBackgroundBase
    {
        /// <summary>
        /// Parent transform for every ball created by CreateActiveBallIfNecessary.
        /// </summary>
        public Transform Stadium;
        /// <summary>
        /// DisableAllCameras searches this transform, including inactive children, so only cameras
        /// placed under it are switched off when another camera is chosen.
        /// </summary>
        public Transform CameraParent;
        /// <summary>
        /// Parent for runner, batter and relief pitcher figures instantiated while the game runs.
        /// </summary>
        public Transform MeepleParent;
        public Transform BatStartPosition;

        /// <summary>
        /// Only one of these cameras is active after SwitchToCamera. Each must sit under
        /// CameraParent, or it stays on when another camera is selected.
        /// </summary>
        public Camera CameraBehindPitcher;
        public Camera CameraBehindBatter;
        public Camera CameraRunRolls;
        public Camera CameraBatterSwitch;
        public Camera CameraPitcherRelief;
        public Camera CameraOutfield;
        public Camera CameraCrush;
        public Camera CameraPitcherCloseUp;
        public Camera CameraInfieldOverhead;
        public Camera CameraDugout;
        public Camera CameraGameOverFireworks;
        public Camera CameraOutfieldHit;

        public GameObject RunnerRunRolls;
        public GameObject PitcherController;

        /// <summary>
        /// Instantiated both for runners restored from a loaded game and for each new batter at
        /// BatterSwitch.
        /// </summary>
        public GameObject BatterPrefab;
        /// <summary>
        /// Instantiated by CreateActiveBallIfNecessary, which keeps at most one ball in ActiveBall.
        /// </summary>
        public GameObject BallPrefab;
        public GameObject PitcherPrefab;
        /// <summary>
        /// Shown after contact when the batter drops the bat, and hidden again at setup, reset,
        /// pitcher relief and when run rolls resolve.
        /// </summary>
        public GameObject BatOnGround;

        /// <summary>
        /// These staged figures stay inactive until AnimateGameOverAction turns on the set that
        /// matches the ending.
        /// </summary>
        public GameObject BatterGameOver0;
        public GameObject BatterGameOver1;
        public GameObject BatterGameOver2;
        public GameObject BatterGameOver3;
        public GameObject BatterGameOver4;
        public GameObject FireworksGameOver;
        public GameObject PitcherGameOver0;
        public GameObject PitcherGameOver1;
        public GameObject FielderGameOver;

        /// <summary>
        /// Null between an out or a walk-off to base and the next BatterSwitch.
        /// MakeActiveBatterARunner moves this figure into BaseRunners and clears the field.
        /// </summary>
        public BackgroundBatter ActiveBatter;
        /// <summary>
        /// Replaced at the end of AnimateChangePitcherAction. Many methods dereference it without a
        /// null check, so a pitcher figure must always exist.
        /// </summary>
        public BackgroundPitcher ActivePitcher;
        /// <summary>
        /// The single ball in play. DestroyBall nulls it, and CreateActiveBallIfNecessary only
        /// creates a new one while it is null.
        /// </summary>
        public BallController ActiveBall;
        /// <summary>
        /// Ordered from trailing to leading runner. CreateRunner appends in first, second, third
        /// order, and MakeActiveBatterARunner inserts the batter at index 0, so LastOrDefault gives
        /// the lead runner and FirstOrDefault the tail.
        /// </summary>
        public List<BackgroundBatter> BaseRunners;
        public BackgroundFielder FielderFirstBase;
        public BackgroundFielder FielderOutfieldRight;
        /// <summary>
        /// MakeBallDoOutfieldHit uses a fielder's index here to pick ForceOutBasePositions, so the
        /// two arrays must list matching fielders and cover spots in the same order. Index 1 and
        /// index 3 are also used directly.
        /// </summary>
        public BackgroundFielder[] Fielders;
        /// <summary>
        /// Candidates for chasing outfield hits and home runs. The covering infielder is excluded
        /// from them during an outfield hit.
        /// </summary>
        public BackgroundFielder[] OutFielders;

        public Transform BatterLeftStartingPosition;
        public Transform BatterRightStartingPosition;
        public Transform BatterSwitchStartingPosition;
        public Transform BatterUpStartingPosition;
        public Transform PitcherLeftStartingPosition;
        public Transform PitcherRightStartingPosition;
        public Transform PitcherSwitchStartingPosition;
        public Transform FielderFirstStartPosition;
        public Transform FielderFirstStopPosition;
        public Transform HomePlatePosition;
        public Transform FirstBasePosition;
        /// <summary>
        /// Indexed 0 for first, 1 for second, 2 for third and 3 for home. MoveRunnersToNextBase
        /// treats index 3 as home, sending the batter from there to index 0 and any other runner
        /// there to the dugout.
        /// </summary>
        public Transform[] BasePositions;
        /// <summary>
        /// Spots where a fielder takes a throw at each base. Index 0 is used for first base and
        /// index 1 for second base coverage.
        /// </summary>
        public Transform[] ForceOutBasePositions;
        public Transform[] InfieldHitPositions;
        public Transform[] OutfieldHitPositions;
        /// <summary>
        /// Parallel to HomeRunLandingPositions: MakeBallDoHomeRun uses one random index into both
        /// arrays, so they need equal length.
        /// </summary>
        public Transform[] HomeRunCatchPositions;
        public Transform[] HomeRunLandingPositions;
        /// <summary>
        /// MakeBallDoAFoul picks an entry uniformly at random, so the array must not be empty.
        /// </summary>
        public Transform[] FoulBallPositions;
        public Transform FirstBaseOverthrowPosition;
        public Transform WildPitchPosition;
        public Transform BallPitchPosition;
        public Transform ReliefPitcherStartingPosition;
        /// <summary>
        /// Cycled round-robin by GetNextDugoutPosition for batters who are out and runners who
        /// score. It must have at least one entry.
        /// </summary>
        public Transform[] HomeDugoutPositions;
        /// <summary>
        /// Next slot in HomeDugoutPositions. It wraps to 0 after the last entry.
        /// </summary>
        int _homeDugoutIndex = 0;
        /// <summary>
        /// Remaining ball distance at which the contact swing starts for an inside pitch, so the
        /// bat meets the ball on arrival. AwayPitchSwingAnimationDistance below plays the same role
        /// for away pitches.
        /// </summary>
        public float InsidePitchSwingAnimationDistance;
        public float AwayPitchSwingAnimationDistance;
        /// <summary>
        /// Added to the z of the contact target when a crush ball is created directly at the plate,
        /// shifting where the ball appears for the swing.
        /// </summary>
        public float CrushedPitchZOffset = -0.65f;
        public Vector2 ContactBallTargetOffset;
        /// <summary>
        /// Lifts ground targets so a rolling or landing ball sits on the turf rather than at the
        /// marker's origin.
        /// </summary>
        public Vector3 BallOnGroundOffset = new Vector3(0, 0.11f, 0);
        /// <summary>
        /// Raises throw targets to catching height above a force-out spot.
        /// </summary>
        public Vector3 BallThrowCatchOffset = new Vector3(0, 0.5f, 0);
        /// <summary>
        /// Horizontal and vertical offset from PitchTargetPosition used when a pitch is shown
        /// hitting the batter.
        /// </summary>
        public Vector2 HitByPitchTargetOffset;
        public Transform PitchTargetPosition;
        /// <summary>
        /// Half-extents GetPitchTarget uses as offsets from PitchTargetPosition: strikes land
        /// inside StrikeZoneSize, and balls land beyond it by up to OutsideZoneSize.
        /// </summary>
        public Vector2 StrikeZoneSize;
        public Vector2 OutsideZoneSize;
        /// <summary>
        /// Passed as the curve argument to BallController.SetTarget. The three values give throws,
        /// ground hits and home runs progressively higher arcs.
        /// </summary>
        public float HeightFactorThrow = 0.05f;
        public float HeightFactorHit = 0.1f;
        public float HeightFactorHomeRun = 0.2f;
        /// <summary>
        /// Speed set on the ball when it leaves for a home run. MakeBallDoHomeRun then rescales it
        /// against the chasing fielder.
        /// </summary>
        public float HomeRunInitialBallSpeed = 20f;
        public float OutfieldHitInitialBallSpeed = 20f;
        /// <summary>
        /// Largest horizontal distance by which the chasing outfielder's first approach misses the
        /// landing spot, giving the chase a visible correction.
        /// </summary>
        public float OutfieldHitFielderMissDistance = 3f;

        /// <summary>
        /// Rebuilt lazily on every enumeration from the current fields, so it always reflects the
        /// present pitcher, batter and runners. Fielders, OutFielders and BaseRunners must not be
        /// null. Distinct drops a figure listed in more than one group, so speed changes apply to
        /// it once.
        /// </summary>
        IEnumerable<BackgroundPlayer> AllPlayers
        {
            get
            {
                IEnumerable<BackgroundPlayer> allPlayers = Fielders.Cast<BackgroundPlayer>();

                allPlayers = allPlayers.Concat(OutFielders.Cast<BackgroundPlayer>());
                allPlayers = allPlayers.Concat(BaseRunners.Cast<BackgroundPlayer>());

                if (ActivePitcher != null)
                {
                    allPlayers = allPlayers.Concat(Enumerable.Repeat<BackgroundPlayer>(ActivePitcher, 1));
                }

                if (ActiveBatter != null)
                {
                    allPlayers = allPlayers.Concat(Enumerable.Repeat<BackgroundPlayer>(ActiveBatter, 1));
                }

                return allPlayers.Distinct();
            }
        }

        // Animation timeouts
        public float ChangePitcherAnimationHalfwayTimeout;
        /// <summary>
        /// Upper bounds, in seconds, handed to SafelyWait so each multi-stage animation moves on
        /// even if its wait condition never clears.
        /// </summary>
        public float ChangePitcherAnimationEndingTimeout;
        public float FoulBallAnimationTimeout;
        public float OutfieldHitAnimationTimeout;
        public float OutfieldThrowAnimationTimeout;

        /// <summary>
        /// Maps the remaining fraction of a movement to a speed percentage. Callers subtract an
        /// offset from the fraction first to shift where the slowdown bites.
        /// </summary>
        public SlowdownController slowdownController;

        /// <summary>
        /// Set when a run-roll animation starts and cleared by AnimateSetRunWinningTeamAction,
        /// EvaluateRunRolls or PitcherRelief. PerformRunRollsSlowdownSequence keeps looping while
        /// it is true, and the RunRolls states skip starting a second animation while it is set.
        /// </summary>
        bool _waitingForRunRolls = false;
        /// <summary>
        /// Null until the run-roll winner is known. True means the batting side won, and
        /// AnimateToRunRollsView then retimes the runner to beat the ball.
        /// </summary>
        bool? _didBatterWinRunRoll = null;

        /// <summary>
        /// Null when no home-run play is running, true while the ball is in flight waiting for the
        /// HomeRunCheck state, and false once that state arrives. The false value ends the
        /// slow-motion loop in MakeBallDoHomeRun.
        /// </summary>
        bool? _waitingForHomeRunRoll = null;
        /// <summary>
        /// Set from the control die at HomeRunCheck and read by DoBlockingHomeRunPlay to decide
        /// whether the fielder reaches the ball first. It returns to false after each home-run
        /// play.
        /// </summary>
        bool? _didFielderCatchHomeRun = null;

        // Unity callbacks

        private void Start()
        {
            // Starts the scene on the overhead infield camera with every other camera under
            // CameraParent switched off.
            DisableAllCameras();
            SwitchToCamera(CameraInfieldOverhead);
        }

        private void Update()
        {
        }

        // GameBackgroundBase methods

        public override void SetupFromGame(GameController gameController)
        {
            // Assumes ActivePitcher and ActiveBatter already exist as scene figures, because both
            // are configured or destroyed directly rather than instantiated.
            base.SetupFromGame(gameController);

            Game game = gameController.Game;

            ActivePitcher.ConfigureWithCard(game.ActivePitcher);
            MovePitcherToStartingPositionInstant(ActivePitcher, game.ActivePitcher.ActiveHandedness);

            // The engine reports no batter at the plate, so the placeholder figure is discarded.
            // StopAllCoroutines runs before Destroy so no running movement touches the figure
            // after it is gone.
            if (gameController.ActiveBatterCardController == null)
            {
                Debug.Log("BG: No active batter, destroying it.");
                ActiveBatter.StopAllCoroutines();
                Destroy(ActiveBatter.gameObject);
                ActiveBatter = null;
            }
            else if (gameController.ActiveBatterCardController.IsOnBase)
            {
                Debug.Log("BG: Active batter is on base..");
                ActiveBatter.StopAllCoroutines();
                Destroy(ActiveBatter.gameObject);
                ActiveBatter = null;
            }
            else
            {
                Debug.Log("BG: Found active batter: " + game.ActiveBatter);
                ActiveBatter.ConfigureWithCard(game.ActiveBatter);
                MoveBatterToStartingPositionInstant(game.ActiveBatter);
            }

            Debug.Log("BG: Runners: " + game.Runners.ToRecursiveString(", "));

            // Runners are created in first, second, third order, leaving the lead runner last in
            // BaseRunners as FindLeadRunner expects.
            if (game.FirstBaseRunner != null)
            {
                CreateRunner(0, game.FirstBaseRunner);
            }
            if (game.SecondBaseRunner != null)
            {
                CreateRunner(1, game.SecondBaseRunner);
            }
            if (game.ThirdBaseRunner != null)
            {
                CreateRunner(2, game.ThirdBaseRunner);
            }

            // Replays the current state with continuingGame set, so cameras and figures match a
            // game resumed mid-turn.
            if (gameController.StateManager.CurrentStateController != null)
            {
                StartCoroutine(AnimateStateChange(gameController.StateManager.CurrentStateController, true));
            }

            BatOnGround.SetActive(false);
        }

        /// <summary>
        /// Runner figures are deactivated and dropped from the list rather than destroyed. The
        /// pitcher and batter references are left as they are.
        /// </summary>
        public override void Reset()
        {
            DestroyBall();

            foreach (BackgroundBatter runner in BaseRunners)
            {
                runner.gameObject.SetActive(false);
            }
            BaseRunners.Clear();

            BatOnGround.SetActive(false);
        }

        // Real fun stuffs

        public void DestroyBall()
        {
            // Does nothing when there is no ball, so it can be called repeatedly at the end of
            // overlapping plays. Clearing the field lets the next CreateActiveBallIfNecessary
            // spawn a fresh ball.
            if (ActiveBall != null)
            {
                Debug.Log("BG: DestroyBall");
                Destroy(ActiveBall.gameObject);
                ActiveBall = null;
            }
        }

        /// <summary>
        /// Places a new figure on the base for baseIndex 0 to 2 and appends it to BaseRunners, so
        /// callers must create runners in base order to keep the lead runner last. The runner layer
        /// is applied so runners can be told apart from the plate batter.
        /// </summary>
        private BackgroundBatter CreateRunner(int baseIndex, BatterCard card)
        {
            GameObject obj = Instantiate(BatterPrefab, MeepleParent);
            Transform basePosition = BasePositions[baseIndex];
            obj.transform.position = basePosition.position;
            obj.transform.rotation = basePosition.rotation;
            BackgroundBatter newRunner = obj.GetComponent<BackgroundBatter>();
            newRunner.ConfigureWithCard(card);
            newRunner.ShowBat(false);
            newRunner.PlayIdleAnimation();
            BaseRunners.Add(newRunner);
            int layer = LayerMask.NameToLayer("Runners");
            newRunner.SetLayer(layer);
            return newRunner;
        }

        /// <summary>
        /// Inserts the batter at the front of BaseRunners, making it the trailing runner behind any
        /// runners already on base. Passing false leaves the bat visible, as for walks and
        /// automatic advances. Does nothing when there is no batter at the plate.
        /// </summary>
        private void MakeActiveBatterARunner(bool dropBat = true)
        {
            if (ActiveBatter != null)
            {
                if (dropBat)
                {
                    ActiveBatter.ShowBat(false);
                }
                BaseRunners.Insert(0, ActiveBatter);
                int layer = LayerMask.NameToLayer("Runners");
                ActiveBatter.SetLayer(layer);
                ActiveBatter = null;
            }
        }

        /// <summary>
        /// The new figure starts at the relief spot holding a ball, but it is not assigned to
        /// ActivePitcher. AnimateChangePitcherAction makes that swap once the walk-on finishes.
        /// </summary>
        private BackgroundPitcher CreatePitcher(PitcherCard card)
        {
            GameObject obj = Instantiate(PitcherPrefab, MeepleParent);
            obj.transform.position = ReliefPitcherStartingPosition.position;
            obj.transform.rotation = ReliefPitcherStartingPosition.rotation;
            BackgroundPitcher newPitcher = obj.GetComponent<BackgroundPitcher>();
            newPitcher.ConfigureWithCard(card);
            newPitcher.ShowBall(true);
            return newPitcher;
        }

        /// <summary>
        /// Applies the card's handedness to ActiveBatter as a side effect, so ActiveBatter must not
        /// be null. A card with no active handedness maps to the switch-hitter spot and leaves the
        /// figure's handedness untouched.
        /// </summary>
        Transform GetBatterStartingPositionAndSetHandedness(BatterCard card)
        {
            Transform startingPosition = BatterSwitchStartingPosition;
            if (card.ActiveHandedness != null)
            {
                ActiveBatter.SetHandedness(card.ActiveHandedness.Value);
                startingPosition = card.ActiveHandedness == Handedness.Left ? BatterLeftStartingPosition : BatterRightStartingPosition;
            }
            return startingPosition;
        }

        /// <summary>
        /// Teleports with no animation. Used when restoring a saved game.
        /// </summary>
        private void MoveBatterToStartingPositionInstant(BatterCard card)
        {
            Transform start = GetBatterStartingPositionAndSetHandedness(card);
            Debug.Log("BG: MoveBatterToStartingPositionInstant: " + card.Identifier + " to " + start.name, start);
            ActiveBatter.transform.SetPositionAndRotation(start.position, start.rotation);
        }

        /// <summary>
        /// When makeViewWait is true, the UI block is held until the walk finishes. It is added
        /// before the first yield and removed only after the movement coroutine completes.
        /// </summary>
        private IEnumerator MoveBatterToStartingPositionAnimated(BatterCard card, bool makeViewWait = true)
        {
            if (makeViewWait)
            {
                AddUIBlock("MoveBatterToStartingPositionAnimated");
            }
            Transform target = GetBatterStartingPositionAndSetHandedness(card);
            Debug.Log("BG: MoveBatterToStartingPositionAnimated: " + card.Identifier + " to " + target.name, target);
            yield return StartCoroutine(ActiveBatter.MoveToPositionWithAnimation(target));
            if (makeViewWait)
            {
                RemoveUIBlock("MoveBatterToStartingPositionAnimated");
            }
        }

        /// <summary>
        /// Null handedness selects the switch position. Otherwise left or right selects the
        /// matching mound spot.
        /// </summary>
        private void MovePitcherToStartingPositionInstant(BackgroundPitcher pitcher, Handedness? handedness)
        {
            Transform start = PitcherSwitchStartingPosition;
            if (handedness != null)
            {
                start = handedness == Handedness.Left ? PitcherLeftStartingPosition : PitcherRightStartingPosition;
            }
            Debug.Log("BG: MovePitcherToStartingPositionInstant: " + pitcher.name + " to " + start.name, start);
            pitcher.transform.SetPositionAndRotation(start.position, start.rotation);
        }

        /// <summary>
        /// Applies the same position choice as the instant version, but walks there and optionally
        /// holds a UI block until the walk completes.
        /// </summary>
        private IEnumerator MovePitcherToStartingPositionAnimated(BackgroundPitcher pitcher, Handedness? handedness, bool makeViewWait = true)
        {
            if (makeViewWait)
            {
                AddUIBlock("MovePitcherToStartingPositionAnimated");
            }
            Transform target = PitcherSwitchStartingPosition;
            if (handedness != null)
            {
                target = handedness == Handedness.Left ? PitcherLeftStartingPosition : PitcherRightStartingPosition;
            }
            Debug.Log("BG: MovePitcherToStartingPositionAnimated: " + pitcher.name + " to " + target.name, target);
            yield return StartCoroutine(pitcher.MoveToPositionWithAnimation(target));
            if (makeViewWait)
            {
                RemoveUIBlock("MovePitcherToStartingPositionAnimated");
            }
        }

        /// <summary>
        /// Reconciles runner figures with the engine's base occupants. Each figure's nearest base
        /// is compared with the card the engine has there. A mismatched figure jumps to the base
        /// where the engine lists its card, or is destroyed if the engine no longer has it on base.
        /// Example: a figure near second whose card the engine holds at index 0 of game.Runners
        /// jumps to BasePositions[0], first base.
        /// </summary>
        private void MoveRunnersToProperPositionsInstant(Game game)
        {
            Debug.Log("BG: MoveRunnersToProperPositionsInstant");
            // Iterates over a copy because mismatched runners may be removed from BaseRunners
            // during the loop.
            List<BackgroundBatter> runners = BaseRunners.ToList();
            foreach (BackgroundBatter runner in runners)
            {
                Transform basePosition = FindClosest(runner.transform.position, BasePositions);
                // The code treats a null result as no matching base.
                int? baseIndex = BasePositions.IndexOf(basePosition);
                BatterCard cardAtIndex = null;
                if (baseIndex != null)
                {
                    switch (baseIndex.Value)
                    {
                        case 0: cardAtIndex = game.FirstBaseRunner; break;
                        case 1: cardAtIndex = game.SecondBaseRunner; break;
                        case 2: cardAtIndex = game.ThirdBaseRunner; break;
                        default: Debug.Log("BG: Runner should not be on base: " + runner.name); break;
                    }
                }
                else
                {
                    Debug.Log("BG: Runner should not be on base: " + runner.name);
                }
                if (cardAtIndex == null || cardAtIndex != runner.Card)
                {
                    Debug.Log("BG: " + runner.name + " should not be on " + (baseIndex.Value + 1) + "B.");
                    // The runner's index in game.Runners is used directly as a base index, so the
                    // engine list is read as ordered first, second, third like BasePositions.
                    int? runnerIndex = game.Runners.IndexOf(runner.Card);
                    if (runnerIndex != null)
                    {
                        Debug.Log("BG: " + runner.name + " should be on " + (runnerIndex.Value + 1) + "B");
                        Transform position = BasePositions.ElementAt(runnerIndex.Value);
                        runner.transform.SetPositionAndRotation(position.position, position.rotation);
                    }
                    else
                    {
                        Debug.Log("BG: Removing " + runner.name);
                        BaseRunners.Remove(runner);
                        Destroy(runner.gameObject);
                    }
                }
            }
        }

        /// <summary>
        /// Maps each engine state to camera moves and figure animation. Cases that start coroutines
        /// without yielding return at once, while cases that yield hold the engine's wait on this
        /// coroutine until their animation ends.
        /// </summary>
        public override IEnumerator AnimateStateChange(StateController stateController, bool continuingGame)
        {
            Debug.Log("BG: AnimateStateChange " + stateController.StateType + " continuing: " + continuingGame);
            Game game = stateController.GameController.Game;
            switch (stateController.StateType)
            {
                case StateType.PrepareToBat:
                    // Pitcher and batter walk to their spots in parallel, while runners snap to
                    // where the engine says they belong.
                    StartCoroutine(MovePitcherToStartingPositionAnimated(ActivePitcher, game.ActivePitcher.ActiveHandedness));
                    StartCoroutine(MoveBatterToStartingPositionAnimated(game.ActiveBatter));
                    MoveRunnersToProperPositionsInstant(game);
                    ActiveBatter.ShowBat(true);
                    ActivePitcher.ShowBall(true);
                    break;
                case StateType.ChoosePitchTokens:
                    SwitchToCamera(CameraBehindPitcher);
                    break;
                case StateType.PitcherRolls:
                    // The wind-up and its slowdown run alongside. After a one-second head start,
                    // the throw animation is awaited.
                    StartCoroutine(AnimateToPitcherView(game.ActivePitcher, game.ActiveBatter));
                    yield return new WaitForSeconds(1.0f);
                    yield return StartCoroutine(ActivePitcher.PlayThrowAnimation());
                    break;
                case StateType.ModifyPitchRoll:
                    SwitchToCamera(CameraPitcherCloseUp);
                    break;
                case StateType.UpdateFatigue:
                    // The ball leaves toward the plate while the pitcher's recovery animation is
                    // awaited.
                    EffectsHelper.PlayEffect("pitch_throw");
                    StartCoroutine(SendBallToPlate(game));
                    yield return StartCoroutine(ActivePitcher.PlayRecoveryAnimation());
                    break;
                case StateType.BatterRolls:
                    // The existing comment explains this guard. SendBallToPlate creates the ball
                    // only if it is still missing, so a second launch is avoided.
                    if (ActiveBall == null)
                    {
                        // in case somehow the batter did something > UpdateFatigue (ex: Stinx using a dice power during UI blocking)
                        StartCoroutine(SendBallToPlate(game));
                    }
                    StartCoroutine(AnimateToBatterView(game.ActivePitcher, game.ActiveBatter));
                    break;
                case StateType.ModifySwingRoll:
                    // Covers arriving at this state with no ball in flight, for example after a
                    // loaded game. It launches the pitch and follows it in one step.
                    if (ActiveBall == null)
                    {
                        SwitchToCamera(CameraBehindBatter);
                        StartCoroutine(SendBallToPlate(game));
                        StartCoroutine(AnimateToBatterView(game.ActivePitcher, game.ActiveBatter));
                    }
                    break;
                case StateType.ThrowPitch:
                    // no animation
                    break;
                case StateType.CrushRoll:
                case StateType.RerollCrushRoll:
                    // inside pitch and outside pitch
                    if (ActiveBall == null)
                    {
                        SwitchToCamera(CameraCrush);
                        Vector3 ballTowards = GetPitchTarget(game, true);
                        ballTowards.z += CrushedPitchZOffset;
                        CreateActiveBallIfNecessary(ballTowards);
                        PitchTokens pitcherTokens = game.PitchingTeam.PitchTokens;
                        yield return StartCoroutine(ActiveBatter.PlaySwingAnimation(pitcherTokens.Location.Value));
                    }
                    break;
                case StateType.EvaluateCrushRoll:
                    EffectsHelper.PlayEffect("crowd_crush");
                    // Repeats the crush setup when no ball exists, adding a short pause after the
                    // swing before any home-run flight.
                    if (ActiveBall == null)
                    {
                        SwitchToCamera(CameraCrush);
                        Vector3 ballTowards = GetPitchTarget(game, true);
                        ballTowards.z += CrushedPitchZOffset;
                        CreateActiveBallIfNecessary(ballTowards);
                        PitchTokens pitcherTokens = game.PitchingTeam.PitchTokens;
                        yield return StartCoroutine(ActiveBatter.PlaySwingAnimation(pitcherTokens.Location.Value));
                        yield return new WaitForSeconds(0.4f);
                    }
                    // A swing roll of 6 on a crush starts the home-run flight; the catch decision
                    // arrives later in HomeRunCheck.
                    if (game.SwingDie.CurrentValue == 6)
                    {
                        StartCoroutine(MakeBallDoHomeRun());
                    }
                    break;
                case StateType.HomeRunCheck:
                    // A control die of 6 means the fielder catches the home run. An empty die
                    // counts as no catch.
                    if (game.ControlDie.CurrentValue != null && game.ControlDie.CurrentValue.Value == 6)
                    {
                        _didFielderCatchHomeRun = true;
                    }
                    else
                    {
                        _didFielderCatchHomeRun = false;
                    }
                    // Setting false, not null, ends the slow-motion loop in MakeBallDoHomeRun,
                    // which then plays the catch or the escape using _didFielderCatchHomeRun.
                    _waitingForHomeRunRoll = false;

                    StartCoroutine(FielderOutfieldRight.PlayJumpAnimation());
                    yield return new WaitForSeconds(1.0f);
                    break;
                case StateType.UnopposedRunRoll:
                    {
                        // Skipped while a run-roll animation is already running, so re-entering
                        // the state does not start a second one. The batter is always treated as
                        // running here.
                        if (!_waitingForRunRolls)
                        {
                            _waitingForRunRolls = true;
                            _didBatterWinRunRoll = null;

                            StartCoroutine(AnimateToRunRollsView(stateController, true));
                        }
                    }
                    break;
                case StateType.RunRolls:
                    {
                        if (!_waitingForRunRolls)
                        {
                            _didBatterWinRunRoll = null;
                            // The Good Jump path keeps the first run-roll animation alive. Setting
                            // _isGoodJumpRunningToSecond makes that running AnimateToRunRollsView
                            // send its first runner on toward second instead of starting a new
                            // animation.
                            if (_waitingForGoodJumpDecision)
                            {
                                // Don't run rolls if Good Jump
                                _waitingForGoodJumpDecision = false;
                                _isGoodJumpRunningToSecond = true;
                            }
                            else
                            {
                                _waitingForRunRolls = true;

                                // IsBatterRunning decides whether the plate batter joins the
                                // runners in the animation.
                                RunRollsStateController runRollsStateController = stateController as RunRollsStateController;
                                StartCoroutine(AnimateToRunRollsView(stateController, runRollsStateController.IsBatterRunning));
                            }
                        }
                    }
                    break;
                case StateType.ChallengeCall:
                    if (continuingGame)
                    {
                        Debug.LogWarning("BG: Loading game in ChallengeCall may not work right now.");
                    }
                    break;
                case StateType.EvaluateRunRolls:
                    // Clearing the flag lets PerformRunRollsSlowdownSequence finish, once the ball
                    // has also been thrown and no Good Jump decision is pending.
                    if (_waitingForRunRolls)
                    {
                        Debug.Log("BG: Clearing _waitingForRunRolls in EvaluateRunRolls");
                        _waitingForRunRolls = false;
                    }
                    break;
                case StateType.PitcherRelief:
                    // Clears any leftover run-roll wait so no slowdown loop keeps running into the
                    // relief sequence.
                    if (_waitingForRunRolls)
                    {
                        Debug.Log("BG: Clearing _waitingForRunRolls in PitcherRelief");
                        _waitingForRunRolls = false;
                    }

                    // Force the camera switch
                    SwitchToCamera(CameraPitcherRelief);
                    // Each infielder walks back to its home position during the pitcher change.
                    foreach (BackgroundFielder fielder in Fielders)
                    {
                        StartCoroutine(fielder.MoveToOriginalPositionWithAnimation());
                    }
                    BatOnGround.SetActive(false);
                    break;
                case StateType.BatterSwitch:
                    // Make the new batter
                    if (ActiveBatter == null)
                    {
                        GameObject obj = Instantiate(BatterPrefab, MeepleParent);
                        ActiveBatter = obj.GetComponent<BackgroundBatter>();
                        ActiveBatter.transform.SetPositionAndRotation(BatterUpStartingPosition.position, BatterUpStartingPosition.rotation);
                    }
                    else
                    {
                        Debug.LogWarning("BG: WARNING: Attempting to add a batter where one already exists");
                    }
                    // The started coroutine sets handedness before its first yield, which is
                    // before the card is applied to the figure on the next lines.
                    StartCoroutine(MoveBatterToStartingPositionAnimated(game.ActiveBatter));
                    ActiveBatter.ConfigureWithCard(game.ActiveBatter);
                    ActiveBatter.PlayIdleAnimation();
                    ActiveBatter.ShowBat(true);
                    SwitchToCamera(CameraBatterSwitch);
                    // A two-second pause on the batter camera before the engine continues.
                    yield return new WaitForSeconds(2.0f);
                    break;
            }
            yield return null;
        }

        /// <summary>
        /// The new ball targets its own spawn point, so it starts with zero distance to travel and
        /// rests until a caller sets a real target. Nothing happens when a ball already exists.
        /// </summary>
        void CreateActiveBallIfNecessary(Vector3 position, float? useVerticalCurve = null)
        {
            if (ActiveBall == null)
            {
                GameObject obj = Instantiate(BallPrefab, position, Quaternion.identity, Stadium);
                obj.name = "ActiveBall";
                ActiveBall = obj.GetComponent<BallController>();
                ActiveBall.SetTarget(position, useVerticalCurve);
                Debug.Log("BG: There's no ball, creating it", ActiveBall);
            }
        }

        /// <summary>
        /// Launches the pitch and drives slow motion for the first half of its flight. The loop
        /// ends at the halfway point or once something sets ContinuePastHalfway, as
        /// AnimateThrowPitchAction does. Speeds are left scaled for AnimateToBatterView to restore.
        /// Example: with 80% of the distance remaining, 0.8 - 0.5 = 0.3 goes to the slowdown
        /// controller.
        /// </summary>
        IEnumerator SendBallToPlate(Game game)
        {
            ResetBackgroundSpeed();
            // The pitcher's held ball is hidden as the thrown ball appears at the release point.
            ActivePitcher.ShowBall(false);
            // If a ball already exists, it is retargeted from where it is rather than replaced.
            CreateActiveBallIfNecessary(BallPitchPosition.position);
            Vector3 target = GetPitchTarget(game);
            ActiveBall.SetTarget(target);

            float slowdownModifier = 0.5f;
            float fraction = ActiveBall.DistanceToTarget() / ActiveBall.TotalDistanceToTarget();
            while (fraction > 0.5f && !ActiveBall.ContinuePastHalfway)
            {
                fraction = ActiveBall.DistanceToTarget() / ActiveBall.TotalDistanceToTarget();
                float slowdownPct = slowdownController.GetSpeedPctFromFraction(fraction - slowdownModifier);
                SetBackgroundSpeedPercentage(slowdownPct);
                yield return null;
            }
        }

        /// <summary>
        /// Computes where the ball crosses the plate from the pitch and control dice and the pitch
        /// tokens. forContact and hitByPitch swap in fixed offsets, and vertical and horizontal
        /// offsets are then applied by token location and direction.
        /// </summary>
        Vector3 GetPitchTarget(Game game, bool forContact = false, bool hitByPitch = false)
        {
            // Horizontal offsets are mirrored by batter side: left-handed gives 1, and
            // right-handed or no handedness gives -1.
            float handMultiplier = game.ActiveBatter.ActiveHandedness == Handedness.Left ? 1 : -1;
            Vector3 pitchTarget = PitchTargetPosition.position;

            // For this one pitcher identifier, a Ball result with a natural control roll of 1 is
            // drawn as a hit by pitch.
            if( !hitByPitch && game.ActivePitcher.Identifier == "LesleyLou" )
            {
                if( game.PitchDie.CurrentValue == PitchType.Ball )
                {
                    if( game.ControlDie.NaturalValue == 1 )
                    {
                        hitByPitch = true;
                    }
                }
            }
            
            Vector2 targetOffset;
            if (hitByPitch)
            {
                targetOffset = HitByPitchTargetOffset;
            }
            else if (forContact)
            {
                targetOffset = ContactBallTargetOffset;
            }
            else
            {
                targetOffset = Vector2.zero;
                // The control roll scales the offset: a roll of 6 gives percent 1, and a roll of 3
                // gives 0.5. ControlDie.CurrentValue and PitchDie.CurrentValue must both be set
                // here.
                float percent = game.ControlDie.CurrentValue.Value / 6.0f;
                switch (game.PitchDie.CurrentValue.Value)
                {
                    case PitchType.Ball:
                        // A ball lands outside the zone edge by a share of OutsideZoneSize.
                        // Example: StrikeZoneSize (0.2, 0.3), OutsideZoneSize (0.4, 0.4) and a
                        // roll of 3 give (0.4, 0.5).
                        targetOffset = StrikeZoneSize + (OutsideZoneSize * percent);
                        break;
                    case PitchType.Corner:
                        targetOffset = StrikeZoneSize;
                        break;
                    case PitchType.Strike:
                        // A strike lands inside the zone, nearer the centre on low rolls. With the
                        // same sizes, a roll of 3 gives (0.1, 0.15).
                        targetOffset = StrikeZoneSize * percent;
                        break;
                }
            }

            // High pitches move up from the target and any other location moves down. The token's
            // location must be set.
            Vector3 upDown = game.PitchingTeam.PitchTokens.Location.Value == Location.High ? Vector3.up : Vector3.down;
            pitchTarget += upDown * targetOffset.y;

            // An unset direction counts as Inside. A hit by pitch is always drawn inside, toward
            // the batter.
            Direction direction = game.PitchingTeam.PitchTokens.Direction.GetValueOrDefault(Direction.Inside);
            if (hitByPitch)
            {
                direction = Direction.Inside;
            }
            Vector3 rightLeft = direction == Direction.Away ? Vector3.right : Vector3.left;
            // Example: an away pitch to a right-hander gives right times -1, so the x offset
            // points to world left.
            pitchTarget += rightLeft * targetOffset.x * handMultiplier;
            return pitchTarget;
        }

        /// <summary>
        /// Only the local player's pitch-token choice moves the camera: the pitching side looks
        /// from behind the pitcher and the batting side from behind the batter. Any other role just
        /// logs a warning.
        /// </summary>
        public override IEnumerator AnimateActivation(Activation activation)
        {
            if (activation.Team != null && activation.Team.IsLocalPlayer && activation is PitchTokensActivation)
            {
                PitchTokensActivation pitchTokensActivation = activation as PitchTokensActivation;
                Team team = pitchTokensActivation.Team;
                if (team.TeamRole == TeamRole.Pitching)
                {
                    SwitchToCamera(CameraBehindPitcher);
                }
                else if (team.TeamRole == TeamRole.Batting)
                {
                    SwitchToCamera(CameraBehindBatter);
                }
                else
                {
                    Debug.LogWarningFormat("BG: AnimateActivation not sure which camera to show! Team Role is {0} and Player Type is {1}", team.TeamRole, team.PlayerType);
                }
            }
            yield return null;
        }

        public override IEnumerator AnimateActivationProceeded(Activation activation)
        {
            // Continuing past the ConsiderRunningAgain state means Good Jump was declined.
            // Clearing the flag releases the slowdown loop that was held for that decision.
            if (activation.GameController.Game.State.StateType == StateType.ConsiderRunningAgain && activation is ContinueActivation)
            {
                Debug.Log("BG AnimateActivationProceeded: Didn't use Good Jump");
                _waitingForGoodJumpDecision = false;
            }
            // Using an ability during WildPitchRun marks the next run-roll animation as a wild
            // pitch. AnimateToRunRollsView then rolls the ball away instead of playing a hit, and
            // clears the flag when it finishes.
            if (activation.GameController.Game.State.StateType == StateType.WildPitchRun && activation is AbilityActivation)
            {
                Debug.Log("BG AnimateActivationProceeded: Doing Run Rolls from Wild Pitch");
                _wildPitchRunRolls = true;
            }
            yield return null;
        }

        /// <summary>
        /// Dispatches on the action's runtime type, and only the first match is animated. Pitcher
        /// changes, game over and outs are wrapped in RunUIBlockingCoroutine. The other branches
        /// run unwrapped, and MoveRunnersToNextBase adds its own block outside run-roll states.
        /// </summary>
        public override IEnumerator AnimateGameAction(GameAction action)
        {
            if (action is AdvanceRunnersAction)
            {
                yield return StartCoroutine(AnimateAdvanceRunnersAction(action as AdvanceRunnersAction));
            }
            else if (action is ChangePitcherAction)
            {
                yield return StartCoroutine(RunUIBlockingCoroutine(AnimateChangePitcherAction(action as ChangePitcherAction)));
            }
            else if (action is GameOverAction)
            {
                yield return StartCoroutine(RunUIBlockingCoroutine(AnimateGameOverAction(action as GameOverAction)));
            }
            else if (action is IncreaseOutsAction)
            {
                yield return StartCoroutine(RunUIBlockingCoroutine(AnimateIncreaseOutsAction(action as IncreaseOutsAction)));
            }
            else if (action is SetRunWinningTeamAction)
            {
                yield return StartCoroutine(AnimateSetRunWinningTeamAction(action as SetRunWinningTeamAction));

            }
            else if (action is ThrowPitchAction)
            {
                yield return StartCoroutine(AnimateThrowPitchAction(action as ThrowPitchAction));
            }
            yield return null;
        }

        /// <summary>
        /// Picks how runner figures move for each advance reason. Hits convert the batter to a
        /// runner and start both the base running and the ball play side by side. Walks and
        /// automatic advances only reclassify the batter, and hit by pitch draws nothing here.
        /// </summary>
        IEnumerator AnimateAdvanceRunnersAction(AdvanceRunnersAction ara)
        {
            switch (ara.AdvanceRunnersReason)
            {
                case AdvanceRunnersReason.Double:
                    {
                        MakeActiveBatterARunner();
                        // Every runner, including the converted batter, advances two bases while
                        // the outfield-hit play for a double runs in parallel.
                        StartCoroutine(MoveRunnersToNextBase(ara.GameController.Game, BaseRunners, true, 2));
                        StartCoroutine(RunUIBlockingCoroutine(MakeBallDoOutfieldHit(false)));
                    }
                    break;
                case AdvanceRunnersReason.UnopposedRunRoll:
                case AdvanceRunnersReason.HitAndRun:
                    {
                        MakeActiveBatterARunner();
                        SwitchToCamera(CameraInfieldOverhead);
                        List<BackgroundBatter> runners = new List<BackgroundBatter>();
                        // Collects only the forced chain, starting from home (index 3) and
                        // following with first, second and so on, in BaseRunners order. Example:
                        // batter at home, a runner at first and a runner at third. The batter
                        // matches 3, the first-base runner matches 0, and the third-base runner
                        // sits at 2, not the expected 1, so it stays put.
                        int baseIndex = 3;
                        foreach (BackgroundBatter runner in BaseRunners)
                        {
                            Transform basePosition = FindClosest(runner.transform.position, BasePositions);
                            int? currentBaseIndex = BasePositions.IndexOf(basePosition);
                            // The null check keeps a runner with no nearest base from matching
                            // index 0 through GetValueOrDefault.
                            if (baseIndex == currentBaseIndex.GetValueOrDefault() && currentBaseIndex != null)
                            {
                                baseIndex++;
                                baseIndex %= 4;
                                runners.Add(runner);
                            }
                        }
                        StartCoroutine(MoveRunnersToNextBase(ara.GameController.Game, runners, false, 1));
                    }
                    break;
                case AdvanceRunnersReason.FourBalls:
                    {
                        MakeActiveBatterARunner(false);
                    }
                    break;
                case AdvanceRunnersReason.HomeRun:
                    {
                        MakeActiveBatterARunner();
                        // Runners move at double speed for the trot around the bases. The
                        // coroutine waits for all four bases before restoring normal speed.
                        foreach (BackgroundBatter runner in BaseRunners)
                        {
                            runner.SetSpeedPercentage(2.0f);
                        }
                        yield return StartCoroutine(MoveRunnersToNextBase(ara.GameController.Game, BaseRunners, true, 4));
                        foreach (BackgroundBatter runner in BaseRunners)
                        {
                            runner.ResetSpeed();
                        }
                    }
                    break;
                case AdvanceRunnersReason.Single:
                    {
                        MakeActiveBatterARunner();
                        // Everyone advances one base while the outfield-hit play for a single runs
                        // in parallel.
                        StartCoroutine(MoveRunnersToNextBase(ara.GameController.Game, BaseRunners, true, 1));
                        StartCoroutine(RunUIBlockingCoroutine(MakeBallDoOutfieldHit(true)));
                    }
                    break;
                case AdvanceRunnersReason.AutomaticSingle:
                    {
                        MakeActiveBatterARunner(false);
                    }
                    break;
                case AdvanceRunnersReason.RunnerOutBatterAdvance:
                    {
                        MakeActiveBatterARunner(false);
                    }
                    break;
                case AdvanceRunnersReason.HitByPitch:
                    break;
                default:
                    break;
            }
            yield return null;
        }

        /// <summary>
        /// The new pitcher walks from the relief spot to the mound while the old one walks off to
        /// the relief spot. ActivePitcher keeps pointing at the old figure until the end, so the
        /// wait conditions track the departing pitcher.
        /// </summary>
        IEnumerator AnimateChangePitcherAction(ChangePitcherAction cpa)
        {
            BackgroundPitcher newPitcher = CreatePitcher(cpa.NextPitcher.PitcherCard);
            StartCoroutine(MovePitcherToStartingPositionAnimated(newPitcher, cpa.NextPitcher.PitcherCard.ActiveHandedness, false));
            StartCoroutine(ActivePitcher.MoveToPositionWithAnimation(ReliefPitcherStartingPosition, false));
            // One frame passes so the departing pitcher's movement has started and
            // RemainingDistance holds its full walk length.
            yield return null;

            float totalDistance = ActivePitcher.RemainingDistance;
            // Waits while more than half the walk remains, up to the halfway timeout. The relief
            // camera then switches to following the new pitcher.
            yield return StartCoroutine(SafelyWait(ChangePitcherAnimationHalfwayTimeout, "Change Pitcher (Halfway)",
                () => ActivePitcher.RemainingDistance > (totalDistance / 2.0f)));

            CameraPitcherRelief.GetComponent<LookatTarget>().SetTarget(newPitcher.transform);

            // Waits until the old pitcher reaches the relief spot or the timeout passes, then
            // swaps references and destroys the old figure.
            yield return StartCoroutine(SafelyWait(ChangePitcherAnimationEndingTimeout, "Change Pitcher (Ending)",
                () => !ActivePitcher.IsAtDestination));

            BackgroundPitcher oldPitcher = ActivePitcher;
            ActivePitcher = newPitcher;
            oldPitcher.StopAllCoroutines();
            Destroy(oldPitcher.gameObject);
        }

        /// <summary>
        /// Chooses which figure leaves the field. The batter leaves on a strikeout, a caught home
        /// run or a fielding out with no runner named. Otherwise the runner whose card matches
        /// RunnerOut leaves. No match means nothing is animated.
        /// </summary>
        IEnumerator AnimateIncreaseOutsAction(IncreaseOutsAction ioa)
        {
            bool removeActiveBatter = false;
            BackgroundBatter runnerToRemove = null;

            switch (ioa.OutReason)
            {
                case OutReason.FieldingOut:
                    if (ioa.RunnerOut == null)
                    {
                        removeActiveBatter = true;
                    }
                    else
                    {
                        runnerToRemove = BaseRunners.Where(r => r.Card == ioa.RunnerOut).FirstOrDefault();
                    }
                    break;
                case OutReason.ThreeStrikes:
                    removeActiveBatter = true;
                    break;
                case OutReason.RunnerOut:
                    runnerToRemove = BaseRunners.Where(r => r.Card == ioa.RunnerOut).FirstOrDefault();
                    break;
                case OutReason.HomeRunCaught:
                    removeActiveBatter = true;
                    break;
            }

            Debug.LogFormat("BG: AnimateIncreaseOutsAction: removeActiveBatter {0} runnerToRemove {1}", removeActiveBatter, runnerToRemove);
            // The figure is detached from ActiveBatter or BaseRunners before it walks away, so
            // later runner moves and speed changes no longer include it. It is not destroyed here.
            if (removeActiveBatter)
            {
                runnerToRemove = ActiveBatter;
                ActiveBatter = null;
            }
            else if (runnerToRemove != null)
            {
                BaseRunners.Remove(runnerToRemove);
            }

            if (runnerToRemove != null)
            {
                Transform dugoutPos = GetNextDugoutPosition();

                StartCoroutine(runnerToRemove.MoveToPositionWithAnimation(dugoutPos));
                // Allows 1.5 seconds of the walk to the dugout before returning, while the walk
                // itself continues.
                yield return new WaitForSeconds(1.5f);
            }
            yield return null;
        }

        /// <summary>
        /// Round-robin over the dugout spots. Example: with three spots, calls return indices 0, 1,
        /// 2, 0 and so on. Throws if the array is empty.
        /// </summary>
        Transform GetNextDugoutPosition()
        {
            Transform result = HomeDugoutPositions[_homeDugoutIndex];
            _homeDugoutIndex++;
            if (_homeDugoutIndex >= HomeDugoutPositions.Length)
            {
                _homeDugoutIndex = 0;
            }
            return result;
        }

        IEnumerator AnimateSetRunWinningTeamAction(SetRunWinningTeamAction action)
        {
            // Only the first setting of a winner, with no previous winner recorded, is acted on.
            if (action.PreviousRunWinningTeam != null)
            {
                // Don't try to do anything while the game is still figuring out who won. Do nothing.
            }
            else if (_waitingForRunRolls)
            {
                Game game = action.GameController.Game;
                // Counts Good Jump ability uses recorded for the current pitch.
                var useGoodJumps = game.Journal.FindUseAbilityEntriesThisPitch(e => e.Ability.Definition.AbilityClassType == AbilityClassType.GoodJump);
                // If the batting side wins, a Good Jump was used, first base is empty and the
                // second leg has not started, the run-roll animation is held open.
                // _waitingForGoodJumpDecision keeps PerformRunRollsSlowdownSequence looping until
                // RunRolls or the decision to continue clears it.
                if (action.RunWinningTeam.IsBatting && !_isGoodJumpRunningToSecond && game.FirstBaseRunner == null && useGoodJumps.Count() > 0)
                {
                    Debug.Log("BG: Running alternate animation for Good Jump: " + useGoodJumps.Count());
                    Debug.LogFormat("BG: Base runners: 1/{0} 2/{1} 3/{2}", game.FirstBaseRunner, game.SecondBaseRunner, game.ThirdBaseRunner);
                    _waitingForRunRolls = false;
                    _waitingForGoodJumpDecision = true;
                    _didBatterWinRunRoll = true;
                }
                else
                {
                    // In the ordinary case the winner is recorded for the retiming in
                    // AnimateToRunRollsView, and every Good Jump flag is reset.
                    Debug.Log("BG: Clearing _waitingForRunRolls from AnimateSetRunWinningTeamAction");
                    _waitingForGoodJumpDecision = false;
                    _waitingForRunRolls = false;
                    _didBatterWinRunRoll = action.RunWinningTeam.IsBatting;
                    _isGoodJumpRunningToSecond = false;
                }
            }
            yield return null;
        }

        /// <summary>
        /// Finishes a pitch in two phases. It first waits for the ball to reach its final target,
        /// or a swing distance short of it on contact results, and plays the swing. It then plays
        /// effects and chains the follow-up play for the result. Ball, Foul, HitByPitch and Strike
        /// results destroy the ball at the end, while Contact and Crush keep it for the next play.
        /// </summary>
        IEnumerator AnimateThrowPitchAction(ThrowPitchAction tpa)
        {
            Game game = tpa.GameController.Game;
            if (ActiveBall == null)
            {
                StartCoroutine(SendBallToPlate(game));
            }

            bool didBatterSwing = tpa.DidBatterSwing;
            int? controlRoll = game.ControlDie.CurrentValue;
            int? swingRoll = game.SwingDie.CurrentValue;
            int balls = game.Balls;
            int strikes = game.Strikes;
            bool willSwingOnStrike = WillSwingOnStrike(tpa);

            // Releases the halfway hold used by SendBallToPlate and AnimateToBatterView so the
            // ball carries on to the plate.
            ActiveBall.ContinuePastHalfway = true;
            // By default the wait lasts until the ball has essentially reached its target.
            float distanceToWaitUntil = 0.00001f;
            bool updateBallTarget = false;
            bool swingWithContact = false;
            Vector3 newBallTarget = PitchTargetPosition.position;

            switch (tpa.PitchResult)
            {
                case PitchResult.Ball:
                    break;
                case PitchResult.Foul:
                case PitchResult.Contact:
                case PitchResult.Crush:
                    swingWithContact = true;
                    updateBallTarget = true;
                    break;
                case PitchResult.HitByPitch:
                    newBallTarget = GetPitchTarget(game, false, true);
                    updateBallTarget = true;
                    break;
                case PitchResult.Strike:
                    // A strike with a swing plays the miss right away, and the catch effect
                    // follows when the ball arrives.
                    if (willSwingOnStrike)
                    {
                        EffectsHelper.PlayEffect("swing_miss");
                        StartCoroutine(ActiveBatter.PlayStrikeAnimation());
                    }
                    break;
                default:
                    break;
            }

            PitchTokens pitcherTokens = game.AwayTeam.PitchTokens;
            // Contact results stop waiting early by a distance that depends on pitch direction,
            // giving the swing time to meet the ball. They also retarget the ball to the contact
            // point.
            if (swingWithContact)
            {
                if (pitcherTokens.Direction == Direction.Inside)
                {
                    distanceToWaitUntil = InsidePitchSwingAnimationDistance;
                }
                else
                {
                    distanceToWaitUntil = AwayPitchSwingAnimationDistance;
                }
                newBallTarget = GetPitchTarget(game, true);
            }

            if (updateBallTarget)
            {
                ActiveBall.SetTarget(newBallTarget);
            }

            // Polls each frame, with no timeout, until the ball is within the chosen distance.
            while (ActiveBall.DistanceToTarget() > distanceToWaitUntil)
            {
                yield return null;
            }

            if (swingWithContact)
            {
                yield return StartCoroutine(ActiveBatter.PlaySwingAnimation(pitcherTokens.Location.Value));
            }

            bool destroyBall = true;
            switch (tpa.PitchResult)
            {
                case PitchResult.Ball:
                    {
                        EffectsHelper.PlayEffect("pitch_catch");
                        string umpireEffect = "Ball";
                        // Picks the umpire call from the ball count as it stands when the pitch
                        // lands.
                        if (game.Balls == 0 || game.Balls == Engine.Constants.NumberOfBallsForAWalk)
                        {
                            umpireEffect = "BallFour";
                        }
                        EffectsHelper.PlayUmpireEffect(umpireEffect, 1, 0.8f);
                    }
                    break;
                case PitchResult.Contact:
                    {
                        EffectsHelper.PlayEffect("swing_contact");
                        // After the contact swing the bat is dropped. The ball is then either sent
                        // into play as a grounder or, when the run phase is skipped, the batter
                        // and every runner advance one base while an outfield-hit play runs.
                        yield return StartCoroutine(ActiveBatter.PlaySwingAnimation(pitcherTokens.Location.Value, false));
                        ActiveBatter.ShowBat(false);
                        BatOnGround.SetActive(true);
                        destroyBall = false;
                        if (!tpa.SkipRunPhaseOnContact)
                        {
                            MakeBallDoAHit();
                        }
                        else
                        {
                            MakeActiveBatterARunner();
                            StartCoroutine(MoveRunnersToNextBase(tpa.GameController.Game, BaseRunners, true, 1));
                            StartCoroutine(RunUIBlockingCoroutine(MakeBallDoOutfieldHit(true)));
                        }
                        break;
                    }
                // The ball stays in place for the crush sequence driven by the crush states.
                case PitchResult.Crush:
                    EffectsHelper.PlayEffect("swing_crush");
                    SwitchToCamera(CameraCrush);
                    destroyBall = false;
                    break;
                case PitchResult.Foul:
                    {
                        EffectsHelper.PlayEffect("swing_contact");
                        EffectsHelper.PlayUmpireEffect("Foul", 1.0f, 1.5f);
                        yield return StartCoroutine(ActiveBatter.PlaySwingAnimation(pitcherTokens.Location.Value, false));
                        yield return StartCoroutine(MakeBallDoAFoul());
                    }
                    break;
                case PitchResult.HitByPitch:
                    {
                        SwitchToCamera(CameraPitcherRelief);
                        yield return StartCoroutine(ActiveBatter.PlayHitByPitchAnimation());
                    }
                    break;
                case PitchResult.Strike:
                    {
                        EffectsHelper.PlayEffect("pitch_catch");
                        string umpireEffect = null;
                        // A strikeout always gets the third-strike call. Otherwise a plain strike
                        // call sounds only on a taken pitch, since a swinging miss already played
                        // its effect.
                        if (tpa.GameController.Game.Strikes == Engine.Constants.NumberOfStrikesForAnOut)
                        {
                            umpireEffect = "StrikeThree";
                        }
                        else if (!willSwingOnStrike)
                        {
                            umpireEffect = "Strike";
                        }
                        if (umpireEffect != null)
                        {
                            EffectsHelper.PlayUmpireEffect(umpireEffect, 1, 0.8f);
                        }
                    }
                    break;
                default:
                    break;
            }

            if (destroyBall)
            {
                DestroyBall();
            }

            yield return null;
        }

        /// <summary>
        /// Plays a ground ball. A covering fielder is chosen at the base after the lead runner's,
        /// or the first baseman when the bases are empty. The ball rolls to the infield hit spot
        /// furthest from that fielder, and the nearest other fielder runs to field it facing the
        /// covered base.
        /// </summary>
        void MakeBallDoAHit()
        {
            BackgroundFielder baseFielder = null;
            Vector3 baseTargetPosition;
            // The plate batter is excluded, so only runners already in BaseRunners count as the
            // lead runner.
            BackgroundBatter leadRunner = FindLeadRunner(false);
            if (leadRunner != null)
            {
                Debug.Log("BG: MakeBallDoAHit lead runner is " + leadRunner.name, leadRunner);
                Transform baseTargetPosObj = FindClosest(leadRunner.transform.position, BasePositions);
                int baseTargetPosIndex = BasePositions.IndexOf(baseTargetPosObj).Value;
                // The base after the lead runner is covered, clamped to the last index. Example: a
                // lead runner nearest second (1) makes third (2) the target, and one nearest home
                // (3) stays at 3.
                int nextFielderIndex = baseTargetPosIndex + 1;
                if (nextFielderIndex >= BasePositions.Length)
                {
                    nextFielderIndex = BasePositions.Length - 1;
                }
                Transform fielderTargetPosition = BasePositions[nextFielderIndex];
                baseTargetPosition = fielderTargetPosition.position;
                baseFielder = FindClosest(fielderTargetPosition.position, Fielders);
                Debug.Log("BG: MakeBallDoAHit using baseFielder " + baseFielder.name, baseFielder);
            }
            else
            {
                baseFielder = FielderFirstBase;
                baseTargetPosition = FirstBasePosition.position;
            }

            List<BackgroundFielder> fieldersList = Fielders.ToList();
            fieldersList.Remove(baseFielder);

            // The ball goes to the hit spot furthest from the covering fielder, and the catcher is
            // the closest of the remaining fielders to that spot.
            Vector3 catchBallPosition = FindFurthest(baseFielder.transform.position, InfieldHitPositions).position;
            BackgroundFielder catchFielder = FindClosest(catchBallPosition, fieldersList);
            Debug.Log("BG: MakeBallDoAHit using catchFielder " + catchFielder.name, catchFielder);
            ActiveBall.SetTarget(catchBallPosition + BallOnGroundOffset, HeightFactorHit);
            StartCoroutine(catchFielder.MoveToPositionWithAnimation(catchBallPosition, null, baseTargetPosition, true, true));
            ActiveBall.ContinuePastHalfway = true;
            // The ground ball runs at 75% of its speed.
            ActiveBall.AdjustSpeed(0.75f);
        }

        /// <summary>
        /// Sends the ball to a random foul spot on an arc. It waits until the ball is within one
        /// unit horizontally, or the timeout passes, and then removes it.
        /// </summary>
        IEnumerator MakeBallDoAFoul()
        {
            SwitchToCamera(CameraInfieldOverhead);
            // The integer Random.Range excludes its upper bound, so any entry can be picked.
            Vector3 foulBallTarget = FoulBallPositions[UnityEngine.Random.Range(0, FoulBallPositions.Length)].position;
            ActiveBall.SetTarget(foulBallTarget + BallOnGroundOffset, HeightFactorHit);
            ActiveBall.ContinuePastHalfway = true;
            ActiveBall.AdjustSpeed(0.75f);

            yield return StartCoroutine(SafelyWait(FoulBallAnimationTimeout, "Foul Ball",
                () => ActiveBall.DistanceToTarget2D() > 1));
            DestroyBall();
            yield return null;
        }

        /// <summary>
        /// Plays a single or double to the outfield. An infielder covers the base the lead runner
        /// is heading for, and the ball lands in the outfield. An outfielder first runs near the
        /// ball, then to it, and throws to the covering base, timed to arrive just after the
        /// runner. The camera follows the ball and then the covering fielder.
        /// </summary>
        IEnumerator MakeBallDoOutfieldHit(bool isSingle)
        {
            LookatTarget outfieldHit = CameraOutfieldHit.GetComponent<LookatTarget>();
            outfieldHit.SetTarget(ActiveBall.transform);
            SwitchToCamera(CameraOutfieldHit);

            BackgroundFielder baseFielder = null;
            // Called after MakeActiveBatterARunner, so the last entry is the lead runner, or the
            // batter when the bases were empty.
            BackgroundBatter leadRunner = BaseRunners.LastOrDefault();
            Vector3 baseTargetPosition;
            if (isSingle)
            {
                if (leadRunner != null)
                {
                    Vector3 destination = leadRunner.Destination;
                    // The covering fielder is the one nearest the force-out spot closest to where
                    // the lead runner is heading. Its own index in Fielders selects the matching
                    // force-out spot.
                    Transform runnerBaseTarget = FindClosest(destination, ForceOutBasePositions);
                    baseFielder = FindClosest(runnerBaseTarget.position, Fielders);
                    int? index = Fielders.IndexOf(baseFielder);
                    baseTargetPosition = ForceOutBasePositions[index.Value].position;
                }
                else
                {
                    baseFielder = FielderFirstBase;
                    baseTargetPosition = ForceOutBasePositions[0].position;
                }
            }
            else
            {
                if (leadRunner != null)
                {
                    Vector3 destination = leadRunner.Destination;
                    Transform runnerBaseTarget = FindClosest(destination, ForceOutBasePositions);
                    baseFielder = FindClosest(runnerBaseTarget.position, Fielders);
                    // On a double the covering assignment shifts one fielder further along.
                    // Example: if the nearest fielder has index 1, Fielders[2] covers
                    // ForceOutBasePositions[2].
                    int? index = Fielders.IndexOf(baseFielder) + 1;
                    baseFielder = Fielders.ElementAt(index.Value);
                    baseTargetPosition = ForceOutBasePositions[index.Value].position;
                }
                else
                {
                    baseFielder = Fielders[1];
                    baseTargetPosition = ForceOutBasePositions[1].position;
                }
                // The lead runner speeds up by a quarter for the extra base.
                leadRunner.AdjustSpeed(1.25f);
            }

            List<BackgroundFielder> viableFielders = OutFielders.ToList();
            List<BackgroundFielder> nonViableFielders = new List<BackgroundFielder>();
            nonViableFielders.Add(baseFielder);
            viableFielders = viableFielders.Except(nonViableFielders).ToList();

            Vector3 outfieldHitPosition;
            // Singles land near the covering fielder and doubles land as far from it as possible.
            if (isSingle)
            {
                outfieldHitPosition = FindClosest(baseFielder.transform.position, OutfieldHitPositions).position;
            }
            else
            {
                outfieldHitPosition = FindFurthest(baseFielder.transform.position, OutfieldHitPositions).position;
            }
            StartCoroutine(baseFielder.MoveToPositionWithAnimation(baseTargetPosition, null, outfieldHitPosition, true, true));
            ActiveBall.SetTarget(outfieldHitPosition + BallOnGroundOffset, HeightFactorHit);
            ActiveBall.SetSpeed(OutfieldHitInitialBallSpeed);
            ActiveBall.ContinuePastHalfway = true;

            BackgroundFielder catchFielder = FindClosest(outfieldHitPosition, viableFielders);
            // The chasing outfielder runs half again as fast.
            catchFielder.AdjustSpeed(1.5f);
            Vector3 catchFielderInitialTarget = outfieldHitPosition;
            // onUnitSphere returns a unit-length vector, so its x and z parts scaled by
            // OutfieldHitFielderMissDistance keep the first approach within that distance of the
            // landing spot.
            Vector3 offset = UnityEngine.Random.onUnitSphere * OutfieldHitFielderMissDistance;
            catchFielderInitialTarget.x += offset.x;
            catchFielderInitialTarget.z += offset.z;
            Debug.Log("BG: MakeBallDoOutfieldHit waiting for the fielder to go near the ball...");
            yield return StartCoroutine(catchFielder.MoveToPositionWithAnimation(catchFielderInitialTarget, null,
                outfieldHitPosition, true, true));

            Debug.Log("BG: MakeBallDoOutfieldHit waiting for the ball to get near its target...");
            // Waits for the ball to come within one unit of its landing spot horizontally, or for
            // the timeout.
            yield return StartCoroutine(SafelyWait(OutfieldHitAnimationTimeout, "Outfield Hit",
                () => ActiveBall.DistanceToTarget2D() > 1));

            Debug.Log("BG: MakeBallDoOutfieldHit waiting for the fielder to get to the ball...");
            yield return StartCoroutine(catchFielder.MoveToPositionWithAnimation(outfieldHitPosition, null,
                baseTargetPosition, true, true));
            EffectsHelper.PlayEffect("pitch_throw");
            // The relay throw targets wherever the covering fielder stands at that moment.
            ActiveBall.SetTarget(baseFielder.transform.position, HeightFactorThrow);

            float runnerTimeRemaining = 0;
            if (leadRunner != null)
            {
                // Time is measured at the runner's original speed, falling back to the plate
                // batter when there is no runner.
                runnerTimeRemaining = leadRunner.RemainingDistance / leadRunner.GetOriginalSpeed();
            }
            else if (ActiveBatter)
            {
                runnerTimeRemaining = ActiveBatter.RemainingDistance / ActiveBatter.GetOriginalSpeed();
            }
            // The ball is timed to arrive half a second after the runner. Example: a throw of 12
            // units and a runner 3 units away at speed 2 (1.5 s) give 12 / 2.0 = 6 units per
            // second.
            float newBallSpeed = Vector3.Distance(ActiveBall.transform.position, baseFielder.transform.position) / (runnerTimeRemaining + 0.5f);
            ActiveBall.SetSpeed(newBallSpeed);

            Debug.Log("BG: MakeBallDoOutfieldHit waiting for the ball to arrive at the base...");
            yield return StartCoroutine(SafelyWait(OutfieldThrowAnimationTimeout, "Outfield Throw",
                () => ActiveBall.DistanceToTarget2D() > 1));
            outfieldHit.SetTarget(baseFielder.transform);

            EffectsHelper.PlayEffect("fielder_catch");
            DestroyBall();
            ResetBackgroundSpeed();
            yield return null;
        }

        /// <summary>
        /// Starts the home-run flight to a random landing spot and sends the nearest outfielder
        /// toward the matching catch spot at double speed. Slow motion runs until HomeRunCheck sets
        /// _waitingForHomeRunRoll to false. The catch or escape then plays, and the home-run flags
        /// reset.
        /// </summary>
        IEnumerator MakeBallDoHomeRun()
        {
            _waitingForHomeRunRoll = true;

            int index = UnityEngine.Random.Range(0, HomeRunLandingPositions.Length);
            Transform homeRunLandingTransform = HomeRunLandingPositions[index];
            Vector3 ballTarget = homeRunLandingTransform.position;

            ActiveBall.SetSpeed(HomeRunInitialBallSpeed);
            ActiveBall.SetTarget(ballTarget, HeightFactorHomeRun);

            LookatTarget outfieldHit = CameraOutfieldHit.GetComponent<LookatTarget>();
            outfieldHit.SetTarget(ActiveBall.transform);
            SwitchToCamera(CameraOutfieldHit);

            // The same random index picks the catch spot, so landing and catch arrays must be
            // parallel.
            Transform homeRunCatchTransform = HomeRunCatchPositions.ElementAt(index);
            BackgroundFielder catchFielder = FindClosest(homeRunCatchTransform.position, OutFielders);

            StartCoroutine(catchFielder.MoveToPositionWithAnimation(homeRunCatchTransform, true));

            float originalFielderSpeed = catchFielder.GetOriginalSpeed();
            catchFielder.SetNewSpeed(2.0f * originalFielderSpeed);

            ActiveBall.ContinuePastHalfway = true;
            // Both times use distance over speed. The fielder's time uses its original speed, not
            // the doubled one just set.
            float ballTimeRemaining = ActiveBall.DistanceToTarget2D() / ActiveBall.speed;
            float fielderTimeRemaining = Vector3.Distance(catchFielder.transform.position, homeRunCatchTransform.position) / catchFielder.GetOriginalSpeed();

            // Example: 3 seconds for the ball and 6 for the fielder pass 6 / 3 = 2 to AdjustSpeed.
            ActiveBall.AdjustSpeed(fielderTimeRemaining / ballTimeRemaining);

            while (_waitingForHomeRunRoll.HasValue && _waitingForHomeRunRoll.Value)
            {
                float fraction = ActiveBall.DistanceToTarget2D() / ActiveBall.TotalDistanceToTarget2D();
                // The slowdown deepens as the ball nears its landing point, and the fraction is
                // shifted down by 0.1 before the lookup.
                SetBackgroundSpeedPercentage(slowdownController.GetSpeedPctFromFraction(fraction - 0.1f));
                yield return null;
            }
            ResetBackgroundSpeed();

            // The camera later follows the batter at the plate, or else the first runner in
            // BaseRunners.
            BackgroundBatter runnerToFollow = FindTailRunnerOrBatter();
            yield return RunUIBlockingCoroutine(DoBlockingHomeRunPlay(runnerToFollow, catchFielder, originalFielderSpeed));

            // Clears the home-run state so the next crush starts fresh.
            _waitingForHomeRunRoll = null;
            _didFielderCatchHomeRun = false;

            yield return null;
        }

        BackgroundBatter FindLeadRunner(bool allowBatter = true)
        {
            BackgroundBatter leadRunner = BaseRunners.LastOrDefault();
            if (leadRunner == null && allowBatter)
            {
                leadRunner = ActiveBatter;
            }
            return leadRunner;
        }

        /// <summary>
        /// Returns the plate batter, or the trailing runner at index 0 of BaseRunners when the
        /// plate is empty.
        /// </summary>
        BackgroundBatter FindTailRunnerOrBatter() //only used for HOME RUNS!!!
        {
            BackgroundBatter result = ActiveBatter;
            if (result == null)
            {
                result = BaseRunners.FirstOrDefault();
            }
            return result;
        }

        /// <summary>
        /// Finishes a home run. When the HomeRunCheck result is known, the fielder and the ball are
        /// retimed so the catch does or does not happen. The loop then runs frames until the ball
        /// lands or the catch completes. Afterwards the camera follows the runner, the ball is
        /// removed and the fielder's speed is restored.
        /// </summary>
        IEnumerator DoBlockingHomeRunPlay(BackgroundBatter runnerToFollow, BackgroundFielder catchFielder, float originalFielderSpeed)
        {
            bool? ballIsCaught = null;
            if( _didFielderCatchHomeRun != null )
            {
                // Arrival times use remaining distance over original fielder speed and over
                // current ball speed.
                float fielderTime = (catchFielder.RemainingDistance / catchFielder.GetOriginalSpeed());
                float ballTime = ActiveBall.DistanceToTarget2D() / ActiveBall.speed;
                if (_didFielderCatchHomeRun.Value)
                {
                    // Give the ball two additional seconds after the fielder to catch it
                    ballTime = fielderTime + 2.0f;
                }
                else
                {
                    // Give the fielder one extra second after the ball to catch it
                    fielderTime = ballTime + 1.0f;
                }

                // Each modifier is the speed needed to meet its new time divided by the original
                // speed. Example: a fielder 10 units away at speed 5 gives 2 s. On a catch the
                // ball gets 4 s, so a ball 15 units away at speed 10 gets 15 / 4 / 10 = 0.375.
                float fielderSpeedModifier = ((catchFielder.RemainingDistance / fielderTime) / catchFielder.GetOriginalSpeed());
                catchFielder.AdjustSpeed(fielderSpeedModifier);

                float ballSpeedModifier = (ActiveBall.DistanceToTarget2D() / ballTime) / ActiveBall.speed;
                ActiveBall.AdjustSpeed(ballSpeedModifier);

                // On the catch path ballIsCaught becomes false, meaning a catch is pending. On the
                // escape path it stays null, so the loop ends when the ball lands.
                if (_didFielderCatchHomeRun.Value)
                {
                    ballIsCaught = false;
                }
            }

            bool catchAnimationPlaying = false;
            // The loop continues while a ball with no pending catch is more than 0.6 units from
            // landing, or while a pending catch is not done or the fielder is still moving.
            while ((ActiveBall != null && ActiveBall.DistanceToTarget2D() > 0.6f && ballIsCaught == null) || (ballIsCaught != null && (ballIsCaught.Value == false || !catchFielder.IsStopped)))
            {
                if (ActiveBall != null)
                {
                    Vector2 fielderPos = new Vector2(catchFielder.transform.position.x, catchFielder.transform.position.z);
                    Vector2 ballPos = new Vector2(ActiveBall.transform.position.x, ActiveBall.transform.position.z);
                    float distance = Vector2.Distance(fielderPos, ballPos);

                    // Within 3 units horizontally the fielder leaps once. The leap height is
                    // measured from this scene object to the ball, and the fielder moves one unit
                    // past its destination, away from the ball's target.
                    if (ballIsCaught != null && !catchAnimationPlaying && distance < 3.0f)
                    {
                        float jumpAnimationHeight = (ActiveBall.transform.position.y - this.transform.position.y);
                        Vector3 moveDirection = catchFielder.Destination - ActiveBall.GetTarget();
                        StartCoroutine(catchFielder.MoveToPositionWithAnimation(catchFielder.Destination + moveDirection.normalized, null, null, false, true, jumpAnimationHeight));
                        catchAnimationPlaying = true;
                    }

                    float distance2 = Vector3.Distance(ActiveBall.transform.position, catchFielder.transform.position);
                    // Within 2 units in 3D the catch is made. The camera switches to the fielder
                    // and the ball is removed, leaving ActiveBall null for the rest of the loop.
                    if (ballIsCaught != null && distance2 < 2.0f)
                    {
                        ballIsCaught = true;

                        // Catch the ball and destroy this stuff
                        LookatTarget outfieldHit = CameraOutfieldHit.GetComponent<LookatTarget>();
                        outfieldHit.SetTarget(catchFielder.transform);

                        EffectsHelper.PlayEffect("fielder_catch");
                        DestroyBall();
                    }
                }
                yield return null;
            }

            LookatTarget outfieldHit2 = CameraOutfieldHit.GetComponent<LookatTarget>();
            outfieldHit2.SetTarget(runnerToFollow.transform);

            DestroyBall();
            catchFielder.SetNewSpeed(originalFielderSpeed);
            ResetBackgroundSpeed();
        }

        /// <summary>
        /// Replaces the live right outfielder with staged figures. When the away side wins, fielder
        /// and pitchers celebrate and then batters shake their heads in the dugout. When the home
        /// side wins, fielder and pitchers shake their heads and then batters celebrate under
        /// fireworks. Each phase holds two seconds, and other endings show nothing.
        /// </summary>
        IEnumerator AnimateGameOverAction(GameOverAction goa)
        {
            switch (goa.EndingResult)
            {
                case EndingResult.AwayWins:
                    {
                        FielderOutfieldRight.gameObject.SetActive(false);
                        FielderGameOver.SetActive(true);
                        PitcherGameOver0.SetActive(true);
                        PitcherGameOver1.SetActive(true);
                        SwitchToCamera(CameraOutfield);
                        FielderGameOver.GetComponent<Animator>().Play("FielderAfterSlideJump");
                        PitcherGameOver0.GetComponent<Animator>().Play("PitcherCelebrate1");
                        PitcherGameOver1.GetComponent<Animator>().Play("PitcherCelebrate2");
                        yield return new WaitForSeconds(2.0f);
                        BatterGameOver0.SetActive(true);
                        BatterGameOver3.SetActive(true);
                        BatterGameOver4.SetActive(true);
                        SwitchToCamera(CameraDugout);
                        BatterGameOver0.GetComponent<Animator>().Play("BatterHeadShakeLoop0");
                        BatterGameOver3.GetComponent<Animator>().Play("BatterHeadShakeLoop1");
                        BatterGameOver4.GetComponent<Animator>().Play("BatterHeadShakeLoop1");
                        yield return new WaitForSeconds(2.0f);
                    }
                    break;
                case EndingResult.HomeWins:
                    {
                        FielderOutfieldRight.gameObject.SetActive(false);
                        FielderGameOver.SetActive(true);
                        PitcherGameOver0.SetActive(true);
                        PitcherGameOver1.SetActive(true);
                        SwitchToCamera(CameraOutfield);
                        FielderGameOver.GetComponent<Animator>().Play("FielderAfterSlideHeadshake");
                        PitcherGameOver0.GetComponent<Animator>().Play("PitcherHeadshakeSlow");
                        PitcherGameOver1.GetComponent<Animator>().Play("PitcherHeadshakeFast");
                        yield return new WaitForSeconds(2.0f);
                        BatterGameOver0.SetActive(true);
                        BatterGameOver1.SetActive(true);
                        BatterGameOver2.SetActive(true);
                        FireworksGameOver.SetActive(true);
                        SwitchToCamera(CameraGameOverFireworks);
                        BatterGameOver0.GetComponent<Animator>().Play("BatterCelebrate1");
                        BatterGameOver1.GetComponent<Animator>().Play("BatterCelebrate2");
                        BatterGameOver2.GetComponent<Animator>().Play("BatterCelebrate2");
                        yield return new WaitForSeconds(2.0f);
                    }
                    break;
            }
            yield break;
        }

        /// <summary>
        /// Awaits the wind-up, then slows the scene as the pitcher's current animation runs out.
        /// The loop stops once the animation completes or a ball exists. Example: normalizedTime
        /// 0.5 gives fraction 0.5 and passes 0.3 to the slowdown controller.
        /// </summary>
        IEnumerator AnimateToPitcherView(PitcherCard pitcher, BatterCard batter)
        {
            SwitchToCamera(CameraBehindPitcher);
            yield return StartCoroutine(ActivePitcher.PlayWindUpAnimation());
            float slowdownModifier = 0.2f;
            float fraction = 1 - (ActivePitcher.Animator.GetCurrentAnimatorStateInfo(0).normalizedTime);
            while (fraction > 0 && ActiveBall == null)
            {
                fraction = 1 - (ActivePitcher.Animator.GetCurrentAnimatorStateInfo(0).normalizedTime);
                float slowdownPct = slowdownController.GetSpeedPctFromFraction(fraction - slowdownModifier);
                SetBackgroundSpeedPercentage(slowdownPct);
                yield return null;
            }
            yield return null;
        }

        /// <summary>
        /// Follows the ball from behind the batter once 10% of the flight is done, while fraction
        /// is below 0.9. Waiting continues until the halfway point or until the ball is released
        /// past it. Speeds are then restored after SendBallToPlate's slowdown. A missing ball skips
        /// all of this.
        /// </summary>
        IEnumerator AnimateToBatterView(PitcherCard pitcher, BatterCard batter)
        {
            if (ActiveBall != null)
            {
                float totalDistance = ActiveBall.TotalDistanceToTarget();
                float fraction = ActiveBall.DistanceToTarget() / totalDistance;
                bool cameraSwitched = false;
                while (fraction > 0.5f && !ActiveBall.ContinuePastHalfway)
                {
                    if (!cameraSwitched && fraction < 0.9f)
                    {
                        SwitchToCamera(CameraBehindBatter);
                        cameraSwitched = true;
                    }
                    fraction = ActiveBall.DistanceToTarget() / totalDistance;
                    yield return null;
                }
                ResetBackgroundSpeed();
            }
            yield return null;
        }

        IEnumerator AnimateToRunRollsView(StateController stateController, bool batterIsRunning)
        {
            if (_waitingForRunRolls == false)
            {
                Debug.LogWarning("BG: AnimateToRunRollsView called with _waitingForRunRolls = false!");
            }

            Game game = stateController.GameController.Game;
            // A ball is needed for the throw. When none exists, one is created resting at home
            // plate.
            if (ActiveBall == null)
            {
                CreateActiveBallIfNecessary(HomePlatePosition.position);
            }

            // A ball that has all but reached the plate is put into play as a grounder, unless
            // this is a wild-pitch run.
            if (ActiveBall.DistanceToTarget() < 0.5f && !_wildPitchRunRolls)
            {
                MakeBallDoAHit();
            }

            SwitchToCamera(CameraInfieldOverhead);

            List<BackgroundBatter> runners = new List<BackgroundBatter>();
            // On a wild pitch the ball rolls to the wild-pitch spot and Fielders[3] chases it
            // while facing the pitcher.
            if (_wildPitchRunRolls)
            {
                ActiveBall.SetTarget(WildPitchPosition.position + BallOnGroundOffset);
                StartCoroutine(Fielders[3].MoveToPositionWithAnimation(WildPitchPosition, ActivePitcher.transform, true));
            }
            // The list runs tail to lead: the running batter first, then BaseRunners in their
            // trailing-to-leading order. The camera and the slowdown track the last entry, the
            // lead runner.
            if (batterIsRunning)
            {
                Debug.Log("BG: The batter is running.");
                runners.Add(ActiveBatter);
                ActiveBatter.ShowBat(false);
            }
            runners.AddRange(BaseRunners);
            Transform cameraTarget = runners.Last().transform;
            CameraRunRolls.transform.LookAt(cameraTarget, Vector3.up);
            LookatTarget lookAt = CameraRunRolls.GetComponent<LookatTarget>();
            lookAt.SetTarget(cameraTarget);
            lookAt.UpdateOriginalRotation();
            // Every runner in the list advances one base. The slowdown sequence then runs until
            // the run-roll winner is known and the ball has been thrown.
            StartCoroutine(MoveRunnersToNextBase(game, runners, true, 1));
            BackgroundBatter leadRunner = runners.Last();

            yield return StartCoroutine(PerformRunRollsSlowdownSequence(leadRunner));

            // Good Jump second leg: the ball overshoots first and the first baseman chases it
            // toward second. Once the trailing runner reaches its base, the wait is re-armed and
            // that runner alone advances another base under a second slowdown sequence.
            if (_isGoodJumpRunningToSecond)
            {
                leadRunner = runners.First();
                ResetBackgroundSpeed();
                ActiveBall.SetTarget(FirstBaseOverthrowPosition.position + BallOnGroundOffset);
                StartCoroutine(FielderFirstBase.MoveToPositionWithAnimation(FirstBaseOverthrowPosition, ForceOutBasePositions[1], true));
                while (leadRunner.IsAtDestination == false)
                {
                    yield return null;
                }

                _waitingForRunRolls = true;

                leadRunner = runners.First();
                StartCoroutine(MoveRunnersToNextBase(game, runners.Take(1), true, 1));

                yield return StartCoroutine(PerformRunRollsSlowdownSequence(leadRunner));
            }
            AddUIBlock("AnimateToRunRollsView ending");
            ResetBackgroundSpeed();

            if ( _didBatterWinRunRoll != null )
            {
                // Retiming makes the winner visible. If the batting side won, the ball arrives one
                // second after the runner; otherwise the runner arrives one second after the ball.
                // Example: a runner 6 units away at speed 3 (2 s) on a win gives the ball 3 s, so
                // a ball 9 units away at speed 6 gets 9 / 3 / 6 = 0.5.
                float runnerTime = (leadRunner.RemainingDistance / leadRunner.GetOriginalSpeed());
                float ballTime = ActiveBall.DistanceToTarget() / ActiveBall.speed;
                if (_didBatterWinRunRoll.Value)
                {
                    // Give the ball an additional second after the leadRunner
                    ballTime = runnerTime + 1.0f;
                }
                else
                {
                    // Give the leadRunner an extra second after the ball to catch it
                    runnerTime = ballTime + 1.0f;
                }

                float runnerSpeedModifier = ((leadRunner.RemainingDistance / runnerTime) / leadRunner.GetOriginalSpeed());
                leadRunner.AdjustSpeed(runnerSpeedModifier);

                float ballSpeedModifier = (ActiveBall.DistanceToTarget2D() / ballTime) / ActiveBall.speed;
                ActiveBall.AdjustSpeed(ballSpeedModifier);

            }
            BatOnGround.SetActive(false);

            Debug.Log("BG: Waiting for the ball to arrive at the base..", ActiveBall);
            // Polls with no timeout until the ball is within 0.5 units horizontally of the
            // force-out spot nearest the lead runner's destination.
            while (true)
            {
                Transform fielderPosition = FindClosest(leadRunner.Destination, ForceOutBasePositions);
                Vector2 fielderPos = new Vector2(fielderPosition.position.x, fielderPosition.position.z);
                Vector2 ballPos = new Vector2(ActiveBall.transform.position.x, ActiveBall.transform.position.z);
                float fielderDistance = Vector2.Distance(fielderPos, ballPos);
                if (fielderDistance <= 0.5f)
                {
                    break;
                }
                yield return null;
            }
            EffectsHelper.PlayEffect("pitch_catch");
            // The wild-pitch flag and the UI block are cleared only after the catch, so the next
            // run-roll animation starts with a normal hit.
            _wildPitchRunRolls = false;
            RemoveUIBlock("AnimateToRunRollsView ending");
            leadRunner.ResetSpeed();
            DestroyBall();
        }

        /// <summary>
        /// Puts a fielder on the force-out spot where the runner is heading and keeps the scene in
        /// slow motion while the runner approaches. When the ball reaches the fielder nearest it,
        /// that fielder throws to the base. The loop exits only when the ball has been thrown and
        /// no run-roll or Good Jump wait is pending.
        /// </summary>
        IEnumerator PerformRunRollsSlowdownSequence(BackgroundBatter runner)
        {
            Vector3 runnerTarget = runner.Destination;
            float totalDistance = Vector3.Distance(runner.transform.position, runnerTarget);
            Transform receivingFielderPosition = FindClosest(runnerTarget, ForceOutBasePositions);
            Vector3 ballThrowTarget = receivingFielderPosition.position + BallThrowCatchOffset;

            // Move the fielder to catching position now
            BackgroundFielder closestFielder = FindClosest(receivingFielderPosition.position, Fielders);
            // The covering fielder heads to the base spot facing the ball's current target.
            StartCoroutine(closestFielder.MoveToPositionWithAnimation(receivingFielderPosition.position, null, ActiveBall.GetTarget(), true, true));

            bool switchedCamera = false;
            bool fielderThrewBall = false;
            while (_waitingForRunRolls || fielderThrewBall == false || _waitingForGoodJumpDecision)
            {
                yield return null;
                float fraction = runner.RemainingDistance / totalDistance;
                // The fielder nearest the ball is taken as the thrower on each frame, and it is
                // also kept out of the general slowdown.
                BackgroundFielder throwingFielder = FindClosest(ActiveBall.transform.position, Fielders);

                if (fielderThrewBall == false)
                {
                    Vector2 fielderPos = new Vector2(throwingFielder.transform.position.x, throwingFielder.transform.position.z);
                    Vector2 ballPos = new Vector2(ActiveBall.transform.position.x, ActiveBall.transform.position.z);
                    float distance = Vector2.Distance(fielderPos, ballPos);

                    // The throw happens once the ball is within 0.3 units of its target and the
                    // nearest fielder is within 0.5 units of the ball. The throw speed makes the
                    // ball arrive when the runner would at original speed. Example: 8 units to
                    // throw and a runner 4 units away at speed 2 give 4 units per second.
                    if( ActiveBall.DistanceToTarget2D() <= 0.3f && distance < 0.5f )
                    {
                        EffectsHelper.PlayEffect("pitch_throw");
                        ActiveBall.SetTarget(ballThrowTarget, HeightFactorThrow);
                        fielderThrewBall = true;
                        float runnerTimeRemaining = (runner.RemainingDistance / runner.GetOriginalSpeed());
                        float ballSpeedToBase = ActiveBall.DistanceToTarget2D() / runnerTimeRemaining;
                        ActiveBall.SetSpeed(ballSpeedToBase);
                    }
                }

                if (slowdownController != null)
                {
                    float slowdownPct = slowdownController.GetSpeedPctFromFraction(fraction);
                    List<BackgroundPlayer> exceptions = new List<BackgroundPlayer>();
                    exceptions.Add(throwingFielder);

                    // The ball is not slowed before the throw, so the grounder reaches the fielder
                    // on time. After the throw the ball and the thrower follow the same slowdown.
                    SetBackgroundSpeedPercentage(slowdownPct, exceptions, false);

                    if (fielderThrewBall)
                    {
                        ActiveBall.SetSpeedPercentage(slowdownPct);
                        throwingFielder.SetSpeedPercentage(slowdownPct);
                    }
                }
                else
                {
                    Debug.LogWarning("BG: No slowdown controller!");
                }

                // Switches to the run-roll camera once less than 40% of the runner's distance
                // remains.
                if (!switchedCamera && fraction < 0.4f)
                {
                    SwitchToCamera(CameraRunRolls);
                    switchedCamera = true;
                }
            }
        }

        // Helper methods and things

        T FindClosest<T>(Vector3 position, IEnumerable<T> candidates) where T : Component
        {
            // Linear scan by 3D distance. Ties keep the earlier candidate, and an empty sequence
            // returns null.
            T bestMatch = null;
            float bestDistance = 0;
            foreach (var candidate in candidates)
            {
                float distance = Vector3.Distance(candidate.transform.position, position);
                if (bestMatch == null)
                {
                    bestMatch = candidate;
                    bestDistance = distance;
                }
                else if (distance < bestDistance)
                {
                    bestMatch = candidate;
                    bestDistance = distance;
                }
            }
            return bestMatch;
        }

        /// <summary>
        /// Mirror of FindClosest that keeps the largest distance. Ties keep the earlier candidate,
        /// and an empty sequence returns null.
        /// </summary>
        T FindFurthest<T>(Vector3 position, IEnumerable<T> candidates) where T : Component
        {
            T bestMatch = null;
            float bestDistance = 0;
            foreach (var candidate in candidates)
            {
                float distance = Vector3.Distance(candidate.transform.position, position);
                if (bestMatch == null)
                {
                    bestMatch = candidate;
                    bestDistance = distance;
                }
                else if (distance > bestDistance)
                {
                    bestMatch = candidate;
                    bestDistance = distance;
                }
            }
            return bestMatch;
        }

        /// <summary>
        /// Moves runners base by base, starting every runner's leg together and waiting for the
        /// trailing runner before the next step. The UI is blocked except in run-roll states, where
        /// the run-roll animation controls timing. Example for a double with a runner on second:
        /// step one takes the batter home to first and the runner second to third. Step two takes
        /// the batter to second and the runner to home.
        /// </summary>
        IEnumerator MoveRunnersToNextBase(Game game, IEnumerable<BackgroundBatter> runners, bool running, int numberOfBases = 1)
        {
            bool addedBlock = false;
            if (game.State.StateType != StateType.RunRolls
                         && game.State.StateType != StateType.UnopposedRunRoll) //add blocking for non run roll stuff
            {
                AddUIBlock("MoveRunnersToNextBase");
                addedBlock = true;
            }
            Debug.LogFormat("BG: MoveRunnersToNextBase: {0} bases", numberOfBases);
            List<BackgroundBatter> runnerList = runners.ToList();
            for (int i = 0; i < numberOfBases; i++)
            {
                HashSet<BackgroundBatter> runnersHomeSafe = new HashSet<BackgroundBatter>();
                foreach (BackgroundBatter runner in runnerList)
                {
                    Transform basePosition = FindClosest(runner.transform.position, BasePositions);
                    int baseIndex = BasePositions.IndexOf(basePosition).Value;
                    int targetBaseIndex = 0;
                    // A figure standing at home is the batter starting out, who goes to first, or
                    // a runner who has scored and goes to the dugout.
                    if (baseIndex == 3)
                    {
                        if (runner.Card == game.ActiveBatter)
                        {
                            targetBaseIndex = 0;
                        }
                        else
                        {
                            targetBaseIndex = -1;
                            runnersHomeSafe.Add(runner);
                        }
                    }
                    else
                    {
                        targetBaseIndex = baseIndex + 1;
                    }

                    Vector3? nextPosition = null;
                    Transform target;
                    // Runners stop in idle only after the final step or when leaving for the
                    // dugout, so multi-base runs flow without pausing at each base.
                    bool runIdle = (i == (numberOfBases - 1));
                    if (targetBaseIndex >= 0)
                    {
                        target = BasePositions[targetBaseIndex];
                        if (targetBaseIndex < 3)
                        {
                            // Passes the following base as a look-ahead before home, so the runner
                            // heads on toward the next base after arriving.
                            nextPosition = BasePositions[targetBaseIndex + 1].position;
                        }
                    }
                    else
                    {
                        target = GetNextDugoutPosition();
                        runIdle = true;
                    }

                    Debug.Log("BG: Moving runner to target: " + target.name + " idle after: " + runIdle, target);
                    StartCoroutine(runner.MoveToPositionWithAnimation(target.position, null, nextPosition, true, runIdle));
                }
                yield return null;

                // The first list entry is the trailing runner, the last to arrive. The wait also
                // ends if that figure is deactivated.
                BackgroundBatter lastRunner = runnerList.FirstOrDefault();
                if (lastRunner != null)
                {
                    Debug.Log("BG: Waiting for the last runner to get to their base", lastRunner);
                    while (lastRunner.gameObject.activeSelf && !lastRunner.IsAtDestination)
                    {
                        yield return null;
                    }
                }

                // Scored runners leave only this local list, so later steps skip them. They stay
                // in BaseRunners here.
                foreach (BackgroundBatter runnerHome in runnersHomeSafe)
                {
                    Debug.Log("BG: Runner is home safe and gone to the dugout", runnerHome);
                    runnerList.Remove(runnerHome);
                }

                Debug.Log("BG: Finished waiting for the last runner to get to the base");
            }
            Debug.Log("BG: Finished waiting for the runners to get to bases");
            if (addedBlock)
            {
                RemoveUIBlock("MoveRunnersToNextBase");
            }
        }

        void DisableAllCameras()
        {
            // The true argument includes inactive children, so every camera under CameraParent is
            // found and switched off.
            Camera[] cameras = CameraParent.GetComponentsInChildren<Camera>(true);
            foreach (Camera camera in cameras)
            {
                camera.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Leaves exactly the given camera enabled among those under CameraParent.
        /// </summary>
        void SwitchToCamera(Camera cam)
        {
            Debug.Log("BG: Switch to camera " + cam.name);
            DisableAllCameras();
            cam.gameObject.SetActive(true);
        }

        /// <summary>
        /// Restores normal speed on the ball, if any, and on every figure in AllPlayers.
        /// </summary>
        void ResetBackgroundSpeed()
        {
            Debug.Log("BG: Resetting background speed");
            if (ActiveBall != null)
            {
                ActiveBall.ResetSpeed();
            }

            foreach (BackgroundPlayer player in AllPlayers)
            {
                player.ResetSpeed();
            }
        }

        /// <summary>
        /// Applies one speed percentage to every figure except those listed in exceptions. Passing
        /// slowBall as false leaves the ball's speed alone, as during run rolls before the throw.
        /// </summary>
        void SetBackgroundSpeedPercentage(float slowdownPct, IEnumerable<BackgroundPlayer> exceptions = null, bool slowBall = true)
        {
            if (ActiveBall != null && slowBall)
            {
                ActiveBall.SetSpeedPercentage(slowdownPct);
            }
            IEnumerable<BackgroundPlayer> playersToSlow = AllPlayers;
            if (exceptions != null)
            {
                playersToSlow = playersToSlow.Except(exceptions);
            }
            foreach (BackgroundPlayer player in playersToSlow)
            {
                player.SetSpeedPercentage(slowdownPct);
            }
        }
    }
}
