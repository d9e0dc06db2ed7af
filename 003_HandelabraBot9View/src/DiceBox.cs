/*
 * Keeps 3D dice under one parent transform, each in one of three lists (active, viewing,
 * reference) that match three sets of per-die-type local positions. An activation sets up the dice
 * and then waits for a tap or an auto-roll before it calls its completion handler. A roll action
 * plays a prebaked animation clip chosen by die types, starting faces and result faces, while a
 * free roll applies randomized physics impulses. Each die reports its landed number through its
 * onShowNumber event into NumberRolled. A testing mode uses the same path to record random throws
 * and replay them for comparison.
 */
using DiceMaster;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;
using UnityEngine;
using UnityEngine.Events;

namespace Handelabra.Bot9.View
{
    public class DiceBox : MonoBehaviour
    {
        /// <summary>
        /// Set true when a tap or auto-roll fires the activation handler, when a free roll starts,
        /// and at once for a non-local activation; only NumberRolled sets it back to false, and
        /// only while an action completion handler is present.
        /// </summary>
        public bool RollingInProgress { get; private set; }
        public bool ShowTestingGUI;
        /// <summary>
        /// Strength is ThrowStrength plus a uniform offset within plus or minus
        /// ThrowRandomStrengthOffset, so 5 and .1 give a strength between 4.9 and 5.1; each
        /// direction component is nudged by up to ThrowRandomDirectionOffset.
        /// </summary>
        public float ThrowStrength = 5f, ThrowRandomStrengthOffset = .1f, ThrowRandomDirectionOffset = .1f;
        public Vector3 ThrowDirection = Vector3.up;
        /// <summary>
        /// Torque is jittered the same way as strength; the axis is jittered per component and then
        /// renormalized, unlike the throw direction.
        /// </summary>
        public float RotationTorque = 5f, RotationRandomTorqueOffset = .1f, RotationRandomAxisOffset = .1f;
        public Vector3 RotationAxis = Vector3.up;
        /// <summary>
        /// How many random rolls SimulateBatter and SimulatePitcher record, and how many Check
        /// replays.
        /// </summary>
        public int NumberOfSimulations = 5;
        public Camera Camera;
        public Transform DiceParent;
        /// <summary>
        /// Indexed by (int)DieType, the same index the three position arrays below use, so every
        /// array needs an entry for each die type that is added.
        /// </summary>
        public GameObject[] PitchControlSwingPrefabs;
        public Vector3[] PitchControlSwingStartingPositions;
        public Vector3[] PitchControlSwingViewingPositions;
        public Vector3[] PitchControlSwingReferencePositions;
        /// <summary>
        /// Indexed by a die's position in ActiveDice, not by die type; RollRandom aims free rolls
        /// at the entry at that index.
        /// </summary>
        public Vector3[] FreeRollTargets;
        /// <summary>
        /// MoveAndRotateDice and ConfigureForReroll move dice between these lists; the lookups
        /// return the first match in their own search order.
        /// </summary>
        public List<Dice> ActiveDice, ViewingDice, ReferenceDice;
        public Light PointLight, SpotLight, DirectionalLight;

        /// <summary>
        /// Local Euler angles that turn face N toward the viewer, stored at index N-1; there are
        /// six entries, so every caller that indexes with face - 1 needs a face from 1 to 6.
        /// </summary>
        [NonSerialized]
        private Vector3[] ViewingFaceAngles =
        { 
            new Vector3(0f, 90f, 90f),
            new Vector3(0f, -90f, 0f),
            new Vector3(-90f, 180f, 0f),
            new Vector3(90f, 180f, 0f),
            new Vector3(0f, 90f, 180f),
            new Vector3(0f, -90f, -90f)
        };

        public bool RollDiceActivationInProgress { get; set; }

        public bool HasDice => ActiveDice.Count > 0 || ViewingDice.Count > 0 || ReferenceDice.Count > 0;

        /// <summary>
        /// Dice the player may click to roll; a non-empty list also makes Update poll for input.
        /// </summary>
        public List<Dice> FreeRollingDice = new List<Dice>();

        /// <summary>
        /// Screen-space offset for the extra probe points; with 20, a click at (100, 200) also
        /// probes (80, 220), (120, 220), (80, 180) and (120, 180).
        /// </summary>
        public float InputFuzziness = 20f;

        /// <summary>
        /// Number of NumberRolled callbacks still expected before the current simulated or replayed
        /// roll counts as done; the simulation and check loops spin until it reaches zero.
        /// </summary>
        private int _waitingForResults = 0;
        private bool _recordingResults = false;
        private bool _checkingResults = false;
        private int _checkingIndex;
        /// <summary>
        /// One record list per die, indexed by the die's position in ActiveDice; length 1 means a
        /// batter run (swing die) and length 2 a pitcher run (control then pitch).
        /// </summary>
        private List<RollDieRecord>[] _results = null;

        /// <summary>
        /// Non-null while an activation for the local player waits for a tap or PerformAutoRoll; it
        /// is cleared right after it is called, so it runs once.
        /// </summary>
        private Action _rollDiceActivationCompletionHandler;
        private Action _rollDiceActionCompletionHandler;
        public Action<Dice, int> DieRolledHandler;
        public Action<Dice> DieRandomRollingHandler;

        private int _waitingForAnimation = 0;
        /// <summary>
        /// Time of the last click on a free-rolling die that could not yet report a number;
        /// RollAgainIfAllowed reads it and clears it.
        /// </summary>
        private float? _timeOfLastFreeRollClick;

        void Start()
        {
        }

        void Update()
        {
            // Input is checked only while an activation waits or free rolling is on, so clicks at
            // other times do nothing.
            if (_rollDiceActivationCompletionHandler != null || FreeRollingDice.Count > 0)
            {
                List<Vector3> inputPositions = new List<Vector3>();
                // Touches take priority over the mouse; a held mouse button counts every frame, so
                // dragging onto a die still hits it.
                if (Input.touchCount > 0)
                {
                    for (int i = 0; i < Input.touchCount; i++)
                    {
                        inputPositions.Add(Input.touches[i].position);
                    }
                }
                else if (Input.GetMouseButtonDown(0))
                {
                    inputPositions.Add(Input.mousePosition);
                }
                else if (Input.GetMouseButton(0))
                {
                    inputPositions.Add(Input.mousePosition);
                }

                // Stops at the first input position that hits a die, so a multi-touch frame
                // triggers at most one roll or activation.
                foreach (Vector3 input in inputPositions)
                {
                    if (CheckForInputFuzzy(input))
                    {
                        break;
                    }
                }
            }
        }

        public void MakeForeground(bool foreground)
        {
            // The this check relies on Unity's overloaded equality, which reports a destroyed
            // component as null, so a late call after destruction does nothing.
            if (this != null && gameObject != null && Camera != null)
            {
                // Depth 0 draws this camera over cameras with lower depth; -2 sends it behind
                // them.
                Camera.depth = foreground ? 0 : -2;
            }
        }

        /// <summary>
        /// Adds a little bit of fuzziness to mouse clicks, so it's easier to click dice.
        /// </summary>
        private bool CheckForInputFuzzy(Vector3 inputPosition)
        {
            // The four probes sit diagonally at InputFuzziness along each axis, so about 1.41
            // times InputFuzziness from the click.
            var testPosition1 = inputPosition + InputFuzziness * (Vector3.up + Vector3.left);
            var testPosition2 = inputPosition + InputFuzziness * (Vector3.up + Vector3.right);
            var testPosition3 = inputPosition + InputFuzziness * (Vector3.down + Vector3.left);
            var testPosition4 = inputPosition + InputFuzziness * (Vector3.down + Vector3.right);

            // Short-circuit evaluation tries the exact point first and stops at the first probe
            // that hits.
            return CheckForInputExact(inputPosition) ||
                   CheckForInputExact(testPosition1) ||
                   CheckForInputExact(testPosition2) ||
                   CheckForInputExact(testPosition3) ||
                   CheckForInputExact(testPosition4);
        }

        private bool CheckForInputExact(Vector3 inputPosition)
        {
            // Only the first collider hit by the ray is compared, and only against ActiveDice;
            // viewing and reference dice, and any die with its collider disabled, never respond.
            Ray r = Camera.ScreenPointToRay(inputPosition);
            RaycastHit rch;

            if (Physics.Raycast(r, out rch))
            {
                foreach (var die in ActiveDice)
                {
                    if (die.transform == rch.transform)
                    {
                        // A pending activation takes priority over free rolling: a tap on any
                        // active die fires it, and clearing the handler afterward makes a second
                        // tap do nothing.
                        if (_rollDiceActivationCompletionHandler != null)
                        {
                            RollingInProgress = true;
                            _rollDiceActivationCompletionHandler();
                            _rollDiceActivationCompletionHandler = null;
                            return true;
                        }
                        else
                        {
                            // if this is free rolling, roll if the dice can check the number
                            // only roll if the dice is in the array
                            if (FreeRollingDice.Contains(die))
                            {
                                // When the die cannot report a number yet, the click time is kept
                                // so RollAgainIfAllowed can grant a late roll.
                                if (die.CanCheckNumber())
                                {
                                    Debug.Log("Free rolling got a good click on " + die.name, die);
                                    RollingInProgress = true;
                                    RollRandom(die, false);
                                    // Clearing the stamp keeps an earlier failed click from also
                                    // granting a grace roll for this one.
                                    _timeOfLastFreeRollClick = null;
                                    return true;
                                }
                                else
                                {
                                    _timeOfLastFreeRollClick = Time.time;
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Coroutine that gets each die of the activation onto the active positions showing the
        /// right face, then either stores the completion handler to wait for local input or marks
        /// rolling as started for a remote team.
        /// </summary>
        public IEnumerator ConfigureWithActivation(RollDiceActivation rda, Action completionHandler)
        {
            Debug.Log("DiceBox.ConfigureWithActivation: " + rda);

            foreach (var die in rda.Dice)
            {
                // This is awful, but can't think of a better way to do it
                int face = 1;
                // Only a single-die activation shows its SideIndex, converted from zero-based to
                // face: SideIndex 3 gives face 4; with two dice, both show face 1.
                if (rda.Dice.Count() == 1)
                {
                    face = die.SideIndex + 1;
                }

                // Reuses any die of this type from any list before creating one, so a die type
                // appears only once across the box.
                var existingDie = GetDie(die.DieType);
                if (existingDie == null)
                {
                    Debug.LogFormat("DiceBox.ConfigureWithActivation Adding die: {0}", die.DieType);
                    AddDie(die.DieType, false, face);
                }
                else
                {
                    Debug.Log("DiceBox.ConfigureWithActivation using existing die", existingDie);
                    List<Dice> sourceList = GetListWithDie(existingDie);
                    // An active die only rotates in place; a viewing or reference die goes back to
                    // the starting positions with its collider turned on again so it can be
                    // tapped.
                    if (sourceList == ActiveDice)
                    {
                        yield return StartCoroutine(ShowFaceAnimated(existingDie, face));
                    }
                    else if (sourceList != null)
                    {
                        // MoveAndRotateDice clears the list it is given, so the die is wrapped in
                        // a one-element list and removed from its own list by hand, leaving the
                        // other dice there.
                        List<Dice> dummyList = new List<Dice>();
                        dummyList.Add(existingDie);
                        sourceList.Remove(existingDie);
                        yield return StartCoroutine(MoveAndRotateDice(dummyList, ActiveDice, PitchControlSwingStartingPositions, true, true));
                    }
                }
            }

            // For a local team the handler runs later from CheckForInputExact or PerformAutoRoll;
            // for any other team it is neither stored nor called here.
            if (rda.Team.IsLocalPlayer)
            {
                _rollDiceActivationCompletionHandler = completionHandler;
            }
            else
            {
                RollingInProgress = true;
            }
        }

        public void PerformAutoRoll()
        {
            // Does nothing when no activation is pending, so repeated calls fire the handler at
            // most once.
            if (_rollDiceActivationCompletionHandler != null)
            {
                RollingInProgress = true;
                _rollDiceActivationCompletionHandler();
                _rollDiceActivationCompletionHandler = null;
            }
        }

        /// <summary>
        /// Searches Active, then Reference, then Viewing, and returns null for a die in none of
        /// them, including a null die.
        /// </summary>
        private List<Dice> GetListWithDie(Dice die)
        {
            List<Dice> sourceList = null;
            if (ActiveDice.Contains(die))
            {
                sourceList = ActiveDice;
            }
            else if (ReferenceDice.Contains(die))
            {
                sourceList = ReferenceDice;
            }
            else if (ViewingDice.Contains(die))
            {
                sourceList = ViewingDice;
            }
            return sourceList;
        }

        public void ConfigureForReroll(Dice dieToReroll)
        {
            // Moves the die between lists only; its transform stays where it is.
            ViewingDice.Remove(dieToReroll);
            ActiveDice.Add(dieToReroll);
        }

        /// <summary>
        /// Coroutine that plays a prebaked roll instead of simulating one: it gathers the action's
        /// dice onto the active positions, disables colliders, builds a resource path from die
        /// types and faces, and waits while the clip plays on DiceParent.
        /// </summary>
        public IEnumerator AnimateRoll(RollDiceAction rda)
        {
            foreach (var d in rda.Dice)
            {
                // A die type with no die in any list gives null here, and the null list check
                // below skips it.
                Dice die = GetDie(d.DieType);

                List<Dice> sourceList = GetListWithDie(die);
                if (sourceList != null && sourceList != ActiveDice)
                {
                    Debug.Log("Die is not in active, moving it there.");
                    List<Dice> dummyList = new List<Dice>();
                    dummyList.Add(die);
                    sourceList.Remove(die);
                    // Passes false for enableColliderAfter because the colliders are switched off
                    // for the animation right after this loop anyway.
                    yield return StartCoroutine(MoveAndRotateDice(dummyList, ActiveDice, PitchControlSwingStartingPositions, true, false));
                }
            }

            foreach (var die in ActiveDice)
            {
                // With colliders off, taps cannot hit the dice while the keyframed clip moves
                // them.
                die.MeshCollider.enabled = false;
            }

            // Dice are sorted by type name so the folder and clip names do not depend on the order
            // in the action.
            var dice = rda.Dice.OrderBy(d => d.DieType.ToString());
            var name = dice.Select(d => d.DieType).ToRecursiveString();

            // Reads the shown number of each active die in ActiveDice order; if there are fewer
            // active dice than action dice, one 1 is used per action die.
            var currentFaces = ActiveDice.Select(d => d.GetShownNumber());
            if (currentFaces.Count() < rda.Dice.Count())
            {
                Debug.LogWarning("Could not find current die faces! Using ones.");
                currentFaces = Enumerable.Repeat(1, rda.Dice.Count());
            }
            var currentFacesStr = currentFaces.ToRecursiveString("-");

            var resultFaces = new List<string>();
            // The numeric result comes first and the pitch result second, each as a face number
            // joined by a hyphen.
            if (rda.NaturalNumericalRollResult != null)
            {
                resultFaces.Add(rda.NaturalNumericalRollResult.Value.ToString());
            }
            if (rda.NaturalPitchTypeRollResult != null)
            {
                // The pitch face is taken from the game's current pitch die, not from the value of
                // NaturalPitchTypeRollResult, and shifted from zero-based index to face number.
                var result = rda.GameController.Game.PitchDie.SideIndex;
                resultFaces.Add((result + 1).ToString()); // +1 because enumerations
            }
            var resultFacesStr = resultFaces.ToRecursiveString("-");

            var path = $"DiceAnimations/{name}/{name}-{currentFacesStr}-{resultFacesStr}";

            // Loads from a Resources folder; the yield waits until the load finishes, and a
            // missing clip only logs a warning and leaves the dice unanimated.
            var request = Resources.LoadAsync<AnimationClip>(path);
            yield return request;
            AnimationClip animationClip = request.asset as AnimationClip;
            if (animationClip != null)
            {
                Animation anim = DiceParent.gameObject.GetComponent<Animation>();
                anim.AddClip(animationClip, "roll");
                anim.Play("roll", PlayMode.StopAll);
                // Speed is set after Play, on every state in the Animation, so the roll follows
                // the global animation speed factor.
                foreach (AnimationState state in anim)
                {
                    state.speed = GameConstants.AnimationSpeedFactor;
                }

                // Polling isPlaying each frame holds the caller until the clip ends.
                while (anim.isPlaying)
                {
                    yield return null;
                }
                // Removing the clip frees the name roll for the next call, and unloading releases
                // the loaded asset.
                anim.RemoveClip("roll");
                Resources.UnloadAsset(animationClip);
            }
            else
            {
                Debug.LogWarning("Could not find animation clip: " + path);
            }
        }

        /// <summary>
        /// Coroutine that moves every die of the given list, ActiveDice by default, to the viewing
        /// positions with tidied rotation; the colliders stay disabled.
        /// </summary>
        public IEnumerator PositionDiceForViewing(List<Dice> sourceList = null)
        {
            if (sourceList == null)
            {
                sourceList = ActiveDice;
            }

            yield return StartCoroutine(MoveAndRotateDice(sourceList, ViewingDice, PitchControlSwingViewingPositions));
        }

        /// <summary>
        /// Coroutine that moves the given list, ViewingDice by default, to the reference positions;
        /// passing false for tidyRotation keeps each die's current rotation.
        /// </summary>
        public IEnumerator PositionDiceForReference(List<Dice> sourceList = null, bool tidyRotation = true)
        {
            if (sourceList == null)
            {
                sourceList = ViewingDice;
            }

            yield return StartCoroutine(MoveAndRotateDice(sourceList, ReferenceDice, PitchControlSwingReferencePositions, tidyRotation));
        }

        /// <summary>
        /// Coroutine that moves every die of sourceList into destList and lerps it to positions[its
        /// die type]. Membership changes at once: the source is cleared and the destination filled
        /// before the first frame, so list lookups during the move already see the new list.
        /// </summary>
        private IEnumerator MoveAndRotateDice(List<Dice> sourceList, List<Dice> destList, Vector3[] positions, bool tidyRotation = true, bool enableColliderAfter = false)
        {
            var diceToMove = sourceList.ToList();
            destList.AddRange(diceToMove);
            sourceList.Clear();

            foreach (var die in diceToMove)
            {
                // Kinematic bodies with disabled colliders let the lerp set transforms without
                // physics pushing back.
                die.Rigidbody.isKinematic = true;
                die.MeshCollider.enabled = false;
            }

            Vector3[] endPositions = new Vector3[diceToMove.Count];
            Vector3[] endRotations = new Vector3[diceToMove.Count];
            Vector3[] startRotations = new Vector3[diceToMove.Count];

            for (int i = 0; i < diceToMove.Count; i++)
            {
                var die = diceToMove[i];
                startRotations[i] = die.transform.localEulerAngles;
                // end rotation is based on side index
                var sideIndex = die.GetLastNumber();
                var shownNumber = die.GetShownNumber();
                if (shownNumber <= 0 || shownNumber > 6)
                {
                    Debug.LogWarningFormat("Invalid die number {0} from die {1}. Using last number: {2}", shownNumber, die.name, sideIndex);
                    shownNumber = sideIndex;
                    if (shownNumber <= 0 || shownNumber > 6)
                    {
                        Debug.LogWarningFormat("Invalid die number {0} from die {1}. Using 1. ", shownNumber, die.name);
                        shownNumber = 1;
                    }
                }
                endRotations[i] = ViewingFaceAngles[shownNumber - 1];
                // positions are based on die type
                var positionIndex = (int)Enum.Parse(typeof(DieType), die.name);
                if (positionIndex < 0 || positionIndex >= positions.Length)
                {
                    Debug.LogWarningFormat("Invalid position index {0} from die {1}. Using 0.", positionIndex, die.name);
                    positionIndex = 0;
                }
                endPositions[i] = positions[positionIndex];
            }

            // t runs from 0 toward 1 over DiceMoveDuration of game time; LerpAngle takes the
            // shorter way around each axis, so going from 350 to 10 degrees turns 20 degrees
            // through 0, not 340.
            float duration = GameConstants.DiceMoveDuration;
            Vector3[] startPositions = diceToMove.Select(d => d.transform.localPosition).ToArray();
            float startTime = Time.time;
            while (Time.time < startTime + duration)
            {
                float t = (Time.time - startTime) / duration;

                for (int i = 0; i < diceToMove.Count; i++)
                {
                    var die = diceToMove[i];
                    die.transform.localPosition = Vector3.Lerp(startPositions[i], endPositions[i], t);
                    if (tidyRotation)
                    {
                        die.transform.localEulerAngles = new Vector3(
                        Mathf.LerpAngle(startRotations[i].x, endRotations[i].x, t),
                        Mathf.LerpAngle(startRotations[i].y, endRotations[i].y, t),
                        Mathf.LerpAngle(startRotations[i].z, endRotations[i].z, t));
                    }
                }

                yield return null;
            }

            // The loop exits with t just below 1, so the exact end values are set afterward.
            for (int i = 0; i < diceToMove.Count; i++)
            {
                var die = diceToMove[i];
                die.transform.localPosition = endPositions[i];
                if (tidyRotation)
                {
                    die.transform.localEulerAngles = endRotations[i];
                }
            }

            // Without this the dice keep disabled colliders, which the raycast in
            // CheckForInputExact cannot hit.
            if (enableColliderAfter)
            {
                foreach (var die in diceToMove)
                {
                    die.MeshCollider.enabled = true;
                }
            }
        }

        public void ShowFace(Dice die, int face)
        {
            // Sets the face instantly; face must be 1 to 6.
            Vector3 rot = ViewingFaceAngles[face - 1];
            die.transform.localEulerAngles = rot;
        }

        /// <summary>
        /// Coroutine that turns the die to the given face using the same per-axis LerpAngle scheme
        /// over DiceRotateDuration, then snaps to the exact angles.
        /// </summary>
        public IEnumerator ShowFaceAnimated(Dice die, int face)
        {
            Vector3 endRotation = ViewingFaceAngles[face - 1];

            Vector3 startRotation = die.transform.localEulerAngles;

            float duration = GameConstants.DiceRotateDuration;
            float startTime = Time.time;
            while (Time.time < startTime + duration)
            {
                float t = (Time.time - startTime) / duration;

                die.transform.localEulerAngles = new Vector3(
                    Mathf.LerpAngle(startRotation.x, endRotation.x, t),
                    Mathf.LerpAngle(startRotation.y, endRotation.y, t),
                    Mathf.LerpAngle(startRotation.z, endRotation.z, t));

                yield return null;
            }

            die.transform.localEulerAngles = endRotation;
        }

        public IEnumerator TurnDie(Dice die, int change)
        {
            var number = die.GetShownNumber();
            // The step is clamped to the engine's numerical die range: shown 5 with change +2 asks
            // for 7, which the clamp pulls to the maximum; the result must still lie in 1 to 6 for
            // the face table.
            var newNumber = Mathf.Clamp(number + change, Engine.Constants.MinimumNumericalDieValue, Engine.Constants.MaximumNumericalDieValue);
            yield return StartCoroutine(ShowFaceAnimated(die, newNumber));
        }

        /// <summary>
        /// Searches Active, then Viewing, then Reference (a different order from GetListWithDie);
        /// the flags exclude lists, and the first die whose name matches is returned.
        /// </summary>
        public Dice GetDie(DieType dieType, bool allowActive = true, bool allowViewing = true, bool allowReference = true)
        {
            Dice result = null;

            if (allowActive)
            {
                result = GetDie(dieType, ActiveDice);
            }

            if (allowViewing && result == null)
            {
                result = GetDie(dieType, ViewingDice);
            }

            if (allowReference && result == null)
            {
                result = GetDie(dieType, ReferenceDice);
            }

            return result;
        }

        private Dice GetDie(DieType dieType, List<Dice> list)
        {
            // Matches on the GameObject name, which only AddDie(DieType, ...) sets to the enum
            // name; dice added through the prefab overload keep Unity's clone name and are not
            // found.
            return list.FirstOrDefault(d => d.name == dieType.ToString());
        }

        public Dice GetViewingDie(DieType dieType)
        {
            return ViewingDice.FirstOrDefault(d => d.name == dieType.ToString());
        }

        public enum DiceLocation
        {
            Active,
            Viewing,
            Reference
        }

        public Dice AddDie(DieType dieType, bool enablePhysics = false, int face = 1, DiceLocation location = DiceLocation.Active, Vector3? offset = null)
        {
            // Both the prefab and the starting position are chosen by (int)dieType, so each array
            // needs an entry for the die type.
            GameObject prefab = PitchControlSwingPrefabs[(int)dieType];

            var startingPositions = PitchControlSwingStartingPositions;
            switch (location)
            {
                case DiceLocation.Active:
                    startingPositions = PitchControlSwingStartingPositions;
                    break;
                case DiceLocation.Viewing:
                    startingPositions = PitchControlSwingViewingPositions;
                    break;
                case DiceLocation.Reference:
                    startingPositions = PitchControlSwingReferencePositions;
                    break;
            }
            // The optional offset shifts the die from the slot position for its location; both are
            // local to DiceParent.
            Vector3 pos = startingPositions[(int)dieType] + (offset ?? Vector3.zero);

            Dice die = AddDie(prefab, pos, enablePhysics, face, location);
            // Naming the die after its type is what lets GetDie, MoveAndRotateDice and RollRandom
            // find or parse it later.
            die.name = dieType.ToString();

            return die;
        }

        public Dice AddDie(GameObject prefab, Vector3 position, bool enablePhysics = false, int face = 1, DiceLocation location = DiceLocation.Active)
        {
            // Position is given in DiceParent's local space and turned into world space, since
            // Instantiate takes a world position.
            Vector3 pos = DiceParent.TransformPoint(position);

            GameObject childDie = Instantiate(prefab, pos, Quaternion.identity, DiceParent);
            Dice die = childDie.GetComponent<Dice>();
            // Every added die reports its landed number through NumberRolled, which feeds
            // recording, checking and the completion handlers.
            die.onShowNumber.AddListener(NumberRolled);

            die.Rigidbody.isKinematic = !enablePhysics;

            List<Dice> list = ActiveDice;
            switch (location)
            {
                case DiceLocation.Active:
                    list = ActiveDice;
                    break;
                case DiceLocation.Viewing:
                    list = ViewingDice;
                    break;
                case DiceLocation.Reference:
                    list = ReferenceDice;
                    break;
            }

            list.Add(die);

            // The face is set instantly, so a new die starts at identity rotation only until this
            // line.
            ShowFace(die, face);

            return die;
        }
        
        public void RollRandom()
        {
            // Each active die gets its own random throw and its own result record while recording.
            foreach (var die in ActiveDice)
            {
                RollRandom(die);
            }
        }

        /// <summary>
        /// Grants one late roll when the last free-roll click came while the die could not report a
        /// number. The stamp is cleared whether or not the roll happens, and the roll happens only
        /// when the elapsed time lies strictly between min and max: with min .1 and max .5, a click
        /// .3 s ago rolls and one .6 s ago does not.
        /// </summary>
        public void RollAgainIfAllowed(Dice die, float minElapsedTimeSinceClick, float maxElapsedTimeSinceClick)
        {
            if (_timeOfLastFreeRollClick != null)
            {
                float? elapsedTimeSinceClick = Time.time - _timeOfLastFreeRollClick;
                _timeOfLastFreeRollClick = null;

                Debug.LogFormat("RollAgainIfAllowed: min = {0}, max = {1}, elapsed = {2}", minElapsedTimeSinceClick, maxElapsedTimeSinceClick, elapsedTimeSinceClick);
                if (elapsedTimeSinceClick != null && minElapsedTimeSinceClick < elapsedTimeSinceClick)
                {
                    if (elapsedTimeSinceClick != null && elapsedTimeSinceClick < maxElapsedTimeSinceClick)
                    {
                        Debug.LogFormat("Allowing grace period roll for {0}, elapsed time = {1}", die, elapsedTimeSinceClick);
                        RollingInProgress = true;
                        RollRandom(die);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a randomized throw and applies it; while recording, it appends a record of the
        /// throw so Check can repeat the same impulses later.
        /// </summary>
        public void RollRandom(Dice die, bool forceFreeRollBehaviour = false)
        {
            Vector3 direction = ThrowDirection;
            // A free roll aims at FreeRollTargets at the die's index in ActiveDice, so the die
            // must be active and have a target at that index; other rolls use ThrowDirection.
            if (FreeRollingDice.Contains(die) || forceFreeRollBehaviour)
            {
                var index = ActiveDice.IndexOf(die);
                Vector3 target = FreeRollTargets[index];
                direction = target - die.transform.position;
                direction.Normalize();
            }
            // The jitter is added after normalization and the sum is not renormalized, so the
            // throw magnitude varies a little too.
            direction += new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f)) * ThrowRandomDirectionOffset;
            float strength = ThrowStrength;
            strength += UnityEngine.Random.Range(-ThrowRandomStrengthOffset, ThrowRandomStrengthOffset);

            Vector3 axis = RotationAxis;
            axis += new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f)) * RotationRandomAxisOffset;
            axis.Normalize();
            float torque = RotationTorque;
            torque += UnityEngine.Random.Range(-RotationRandomTorqueOffset, RotationRandomTorqueOffset);

            if (_results != null && _recordingResults)
            {
                // The number shown before the throw is only a placeholder; NumberRolled overwrites
                // ResultFace with the landed number in this same last record.
                var result = die.GetShownNumber();
                var index = ActiveDice.IndexOf(die);
                var list = _results[index];
                DieType type = (DieType)Enum.Parse(typeof(DieType), die.name);
                RollDieRecord record = new RollDieRecord(type, result, direction, strength, axis, torque);
                list.Add(record);
            }

            ActuallyRoll(die, direction, strength, axis, torque);

            if (DieRandomRollingHandler != null)
            {
                DieRandomRollingHandler(die);
            }
        }

        /// <summary>
        /// Rebuilds the dice fresh and replays throw number rollIndex with the recorded impulses.
        /// One record list means the swing die; two mean control then pitch, the same order as in
        /// the simulations, so die i in ActiveDice matches _results[i].
        /// </summary>
        public void RollFromResults(int rollIndex)
        {
            CleanupAllDice();
            if (_results.Length == 1)
            {
                AddDie(DieType.Swing, false);
            }
            else
            {
                AddDie(DieType.Control, false);
                AddDie(DieType.Pitch, false);
            }

            // New dice start at their starting positions showing face 1, as they did when
            // recorded, so the replay starts from the same state.
            for (int i = 0; i < ActiveDice.Count; i++)
            {
                var die = ActiveDice.ElementAt(i);
                die.Rigidbody.isKinematic = false;
                var rollRecord = _results[i].ElementAt(rollIndex);
                ActuallyRoll(die, rollRecord.ThrowDirection, rollRecord.ThrowStrength, rollRecord.RotationAxis, rollRecord.RotationTorque);
            }
        }

        private void ActuallyRoll(Dice die, Vector3 direction, float strength, Vector3 axis, float torque)
        {
            var rigidbody = die.Rigidbody;
            // The body must be non-kinematic and the collider on before impulses take effect;
            // ForceMode.Impulse applies each push instantly, independent of frame time.
            rigidbody.isKinematic = false;
            die.MeshCollider.enabled = true;
            rigidbody.AddForce(direction * strength, ForceMode.Impulse);
            rigidbody.AddTorque(axis * torque, ForceMode.Impulse);
        }

        public void CleanupAllDice()
        {
            // Clears all three lists; the non-active variant below keeps dice on the active
            // positions.
            CleanupDice(ActiveDice);
            CleanupDice(ViewingDice);
            CleanupDice(ReferenceDice);
        }

        public void CleanupNonActiveDice()
        {
            CleanupDice(ViewingDice);
            CleanupDice(ReferenceDice);
        }

        private void CleanupDice(List<Dice> list)
        {
            foreach (var die in list)
            {
                // Destroy takes effect at the end of the frame; clearing the list right after
                // keeps lookups from seeing dice about to be destroyed.
                Destroy(die.gameObject);
            }

            list.Clear();
        }

        /// <summary>
        /// Records NumberOfSimulations random throws of a single swing die, each from a fresh die,
        /// waiting for its one result before the next throw.
        /// </summary>
        IEnumerator SimulateBatter()
        {
            var watch = System.Diagnostics.Stopwatch.StartNew();
            _results = new List<RollDieRecord>[1];
            _results[0] = new List<RollDieRecord>();
            _recordingResults = true;
            for (int i = 0; i < NumberOfSimulations; i++)
            {
                CleanupAllDice();
                AddDie(DieType.Swing, false);
                _waitingForResults = 1;
                RollRandom();

                // NumberRolled decrements the counter, so each throw waits until the die reports.
                while (_waitingForResults > 0)
                {
                    yield return null;
                }
            }
            _recordingResults = false;

            // Check starts as its own coroutine, so the results below print at once while the
            // replay runs.
            if (AutoCheck)
            {
                StartCoroutine(Check());
            }

            PrintResults();

            Debug.LogFormat("Elapsed Time: {0}", watch.Elapsed);
        }

        /// <summary>
        /// Same as SimulateBatter with a control and a pitch die, so each throw waits for two
        /// results.
        /// </summary>
        public IEnumerator SimulatePitcher()
        {
            var watch = System.Diagnostics.Stopwatch.StartNew();
            _results = new List<RollDieRecord>[2];
            _results[0] = new List<RollDieRecord>();
            _results[1] = new List<RollDieRecord>();
            _recordingResults = true;
            for (int i = 0; i < NumberOfSimulations; i++)
            {
                CleanupAllDice();
                AddDie(DieType.Control, false);
                AddDie(DieType.Pitch, false);
                _waitingForResults = 2;
                RollRandom();

                while (_waitingForResults > 0)
                {
                    yield return null;
                }
            }
            _recordingResults = false;

            if (AutoCheck)
            {
                StartCoroutine(Check());
            }

            PrintResults();

            Debug.LogFormat("Elapsed Time: {0}", watch.Elapsed);
        }

        private void PrintResults()
        {
            // ResultFace is used as the index, so it must be 0 to 6; slot 0 is reported as
            // indeterminate, for example a die that landed on an edge.
            var counts = new int[7];
            if (_results != null)
            {
                foreach (var list in _results)
                {
                    foreach (var record in list)
                    {
                        // Every die's records are pooled, so five pitcher simulations give ten
                        // counts in total.
                        counts[record.ResultFace] += 1;
                    }
                }
            }

            Debug.LogFormat("Indeterminate: {0}", counts[0]);
            for (int i = 1; i < 7; i++)
            {
                Debug.LogFormat("{0}: {1}", i, counts[i]);
            }
        }

        public bool AutoCheck;
        /// <summary>
        /// Replays every recorded throw and lets NumberRolled compare each landed number with the
        /// recorded one, waiting for one result per record list before the next replay.
        /// </summary>
        IEnumerator Check()
        {
            _checkingResults = true;
            for (int i = 0; i < NumberOfSimulations; i++)
            {
                _waitingForResults = _results.Length;
                _checkingIndex = i;
                RollFromResults(i);

                while (_waitingForResults > 0)
                {
                    yield return null;
                }
            }
            _checkingResults = false;
        }

        /// <summary>
        /// Handler for every die's onShowNumber event. During recording it fills the last record of
        /// the die's list; during checking it compares against the record for the current replay;
        /// in both cases it decrements the waiting counter. It then handles the action completion
        /// handler and forwards the result to DieRolledHandler.
        /// </summary>
        void NumberRolled(Dice dice, int number)
        {
            Debug.LogFormat("Rolled {0} on {1}", number, dice.name);

            if (_results != null && (_recordingResults || _checkingResults))
            {
                // The record list is chosen by the die's position in ActiveDice, which matches the
                // order the dice were added in the simulations and in RollFromResults.
                int index = ActiveDice.IndexOf(dice);
                var list = _results[index];
                if (_recordingResults)
                {
                    var record = list.Last();
                    record.ResultFace = number;
                    _waitingForResults -= 1;
                }
                else if (_checkingResults)
                {
                    var record = list.ElementAt(_checkingIndex);
                    if (record.ResultFace == number)
                    {
                        Debug.Log("Correct!");
                    }
                    else
                    {
                        Debug.LogError("Incorrect! Should have rolled " + record.ResultFace);
                    }
                    _waitingForResults -= 1;
                }
            }

            if (_rollDiceActionCompletionHandler != null)
            {
                // A number above 0 counts as landed; once the expected count of landings is used
                // up, rolling ends and the handler runs once and is cleared.
                if (number > 0)
                {
                    _waitingForAnimation--;
                    if (_waitingForAnimation <= 0)
                    {
                        RollingInProgress = false;
                        _rollDiceActionCompletionHandler();
                        _rollDiceActionCompletionHandler = null;
                    }
                }
                else
                {
                    // if we roll into impossible faces, like in a corner or on an edge, give them a little kickerino
                    dice.Rigidbody.AddForce(0f, 4f, -2f, ForceMode.Impulse);
                }
            }

            if (DieRolledHandler != null)
            {
                DieRolledHandler(dice, number);
            }
        }

        /// <summary>
        /// Testing buttons drawn in rows 110 pixels apart from the screen bottom; the -1, +1 and +2
        /// buttons turn the first viewing die, and First throws when ViewingDice is empty.
        /// </summary>
        void OnGUI()
        {
            if (ShowTestingGUI)
            {
                int y = Screen.height - 120;
                if (GUI.Button(new Rect(10f, y, 100, 100), "Batter"))
                {
                    CleanupAllDice();
                    AddDie(DieType.Swing, false);
                }
                if (GUI.Button(new Rect(120f, y, 100, 100), "Pitcher"))
                {
                    CleanupAllDice();
                    AddDie(DieType.Control, false);
                    AddDie(DieType.Pitch, false);
                }
                if (GUI.Button(new Rect(230f, y, 100, 100), "Roll"))
                {
                    RollRandom();
                }
                if (GUI.Button(new Rect(340f, y, 100, 100), "-1"))
                {
                    var die = ViewingDice.First();
                    StartCoroutine(TurnDie(die, -1));
                }
                if (GUI.Button(new Rect(450f, y, 100, 100), "+1"))
                {
                    var die = ViewingDice.First();
                    StartCoroutine(TurnDie(die, 1));
                }
                if (GUI.Button(new Rect(560f, y, 100, 100), "+2"))
                {
                    var die = ViewingDice.First();
                    StartCoroutine(TurnDie(die, 2));
                }

                y = Screen.height - 230;
                if (GUI.Button(new Rect(120f, y, 100, 100), "Cleanup"))
                {
                    CleanupAllDice();
                }
                if (GUI.Button(new Rect(10f, y, 100, 100), "Roll"))
                {
                    RollRandom();
                }

                y = Screen.height - 340;
                if (GUI.Button(new Rect(10, y, 100, 100), "Simulate Batter"))
                {
                    StartCoroutine(SimulateBatter());
                }
                if (GUI.Button(new Rect(120, y, 100, 100), "Simulate Pitcher"))
                {
                    StartCoroutine(SimulatePitcher());
                }

                y = Screen.height - 450;
                if (GUI.Button(new Rect(10, y, 100, 100), "Check Results"))
                {
                    StartCoroutine(Check());
                }

                // The result grid is drawn only when no result is still pending: one column per
                // die from the right edge and one row per recorded roll from the bottom, each
                // labeled with its face.
                if (_results != null && _waitingForResults <= 0)
                {
                    for (int i = 0; i < _results.Length; i++)
                    {
                        var list = _results[i];
                        for (int j = 0; j < list.Count; j++)
                        {
                            var rollRecord = list.ElementAt(j);
                            Rect r = new Rect(Screen.width - 50 * (i + 1), Screen.height - 50 * (j + 1), 40, 40);
                            if (GUI.Button(r, rollRecord.ResultFace.ToString()))
                            {
                                // Clicking a cell replays that roll for every die, not only for
                                // the die in the clicked column.
                                RollFromResults(j);
                            }
                        }
                    }
                }
            }
        }
    }
}
