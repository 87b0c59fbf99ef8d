/*
 * Draws the aim preview for one AimData and clears it again. ShowAim rebuilds everything on each
 * call. It spawns pooled line segments and places the bounce arrow, then creates area-of-effect
 * previews, sets the no-move marker, replaces followPoints and writes the remaining-step label.
 * The previews live in aoePreviews, which ShowAim creates and ClearAoe destroys and sets back to
 * null; ShowAim, HideAim and OnDisable all call ClearAoe. animId is shared by ShowAim and
 * ShowRemainderCo: each increment makes any running remainder animation stop at its next frame.
 */
using BeastBreaker.Player.Ability;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Vo;

namespace BeastBreaker.Player
{
    [RequireComponent(typeof(AreaOfEffect))]
    public class AimView : MonoBehaviour
    {
        #region Fields / Object
        public LineRenderer remainderLine;
        public GameObject arrow;
        public GameObject noMoveDisplay;

        public Material solidMaterial;
        public Material dottedMaterial;

        public TMP_Text remainingField;

        public PrefabPool linePool;
        #endregion

        #region Fields / Values
        /// <summary>
        /// Counter that ShowAim and ShowRemainderCo use to cancel an older remainder animation.
        /// </summary>
        private int animId;
        /// <summary>
        /// End point of the last animated remainder, used to skip repeating the same animation.
        /// </summary>
        private Vector2 remainderEndPos;
        #endregion

        /// <summary>
        /// Previews created by the current ShowAim call; null when none exist.
        /// </summary>
        private List<AreaOfEffect> aoePreviews;

        #region Fields / API
        public List<Vector3> followPoints { get; private set; }
        #endregion

        #region Unity Messages
        /// <summary>
        /// Destroys the previews so they do not outlive a disabled view.
        /// </summary>
        private void OnDisable()
        {
            ClearAoe();
        }
        #endregion

        public void ShowAim(AimData data)
        {
            linePool.DespawnAll();
            var dir = (data.end - data.start).normalized;
            float dist = (data.end - data.start).magnitude;

            // One segment of unbounded length makes the loop below draw a single line: start is 0
            // and end is min(MaxValue, dist) = dist, so neither radius trim applies.
            float lineLength = float.MaxValue;
            var segments = 1;
            // Halfway between the ability's background colour and white; only the dotted line uses
            // it.
            var remainderColor = Color.Lerp(data.ability.bgColor, Color.white, 0.5f);
            if (data.isSolid)
            {
                for (var i = 0; i < segments; ++i)
                {
                    var start = lineLength * i;
                    var end = Mathf.Min((start + lineLength), (dist));

                    // Inner segment ends are pulled in by the radius, leaving a gap of twice the
                    // radius between neighbouring segments.
                    if (start > 0)
                        start += data.radius;
                    if (end < dist)
                        end -= data.radius;

                    Vector3[] seg = {
                        data.start + dir * start,
                        data.start + dir * end,
                    };
                    var newLine = linePool.Spawn<AimLine>();
                    newLine.line.SetPositions(seg);
                    newLine.line.sharedMaterial = solidMaterial;
                    // Width is the diameter, so the line covers the full radius of the path.
                    newLine.line.startWidth = data.radius * 2;
                    newLine.line.endWidth = data.radius * 2;
                }
            }
            else
            {
                Vector3[] seg = {
                    data.start,
                    data.end,
                };
                var newLine = linePool.Spawn<AimLine>();
                newLine.line.SetPositions(seg);
                newLine.line.sharedMaterial = dottedMaterial;
                newLine.line.startWidth = data.radius * 2;
                newLine.line.endWidth = data.radius * 2;
                newLine.line.startColor = remainderColor;
                newLine.line.endColor = remainderColor;
            }

            // The arrow shows only for a bounce; it sits at the end, pointing along endDir.
            arrow.SetActive(data.doesBounce);
            arrow.transform.position = data.end;
            arrow.transform.up = data.endDir;

            // Previews from the previous call are destroyed before new ones are built.
            ClearAoe();
            if (data.aoeData != null)
            {
                aoePreviews = new List<AreaOfEffect>();
                switch (data.aoeData.behavior)
                {
                    // A bounce-based effect previews once, at the end, only if the path ends in a
                    // bounce. EndOfMove previews only if it does not. Both use startDir.
                    case AoeBehavior.FirstBounce:
                    case AoeBehavior.EveryBounce:
                        if (data.doesBounce)
                            CreateAoePreview(data.aoeData.prefab, data.end, data.startDir);
                        break;
                    case AoeBehavior.EndOfMove:
                        if (!data.doesBounce)
                            CreateAoePreview(data.aoeData.prefab, data.end, data.startDir);
                        break;
                    case AoeBehavior.StepInterval:
                    case AoeBehavior.Constant:
                        int step = 0;
                        // One preview per step along the path. The slack of a hundredth of a step
                        // keeps the last step when float error lands just past dist. Example:
                        // stepSize 1, dist 3 gives steps 1, 2 and 3.
                        for (float stepDistance = GameSettings.I.stepSize; stepDistance <= dist + GameSettings.I.stepSize * 0.01f; stepDistance += GameSettings.I.stepSize)
                        {
                            // Step counts from 1. Example: stepInterval 2, stepSize 1 and dist 5
                            // give previews at steps 2 and 4, i.e. 2 and 4 units along startDir. A
                            // stepInterval of 0 or less previews every step.
                            step++;
                            // Only add every stepInterval AOE, unless it's Constant
                            if (!(data.aoeData.behavior == AoeBehavior.Constant || (data.aoeData.stepInterval <= 0 || step % data.aoeData.stepInterval == 0)))
                                continue;

                            var pos = data.start + data.startDir * stepDistance;
                            CreateAoePreview(data.aoeData.prefab, pos, data.startDir);
                        }
                        break;
                    default:
                        Debug.LogWarning($"AOEBehavior {data.aoeData.behavior} unsupported");
                        break;
                }
            }
            // With the line disabled here, the branch below takes the else path, so only animId is
            // bumped.
            remainderLine.enabled = false;

            // Animate seem to cause performance problems
            if (remainderLine.enabled)
                StartCoroutine(ShowRemainderCo(data));
            else
                // If turned off, just end coroutine
                animId++;

            noMoveDisplay.transform.position = data.start;
            // The marker shows only when the aim has no movement.
            noMoveDisplay.SetActive(data.start == data.end);

            // A fresh list each call, holding just the start and end of the path.
            followPoints = new List<Vector3>
            {
                data.start,
                data.end,
            };

            // Truncated toward zero. Example: remainingDist 2.7 with stepSize 1 shows "+2". Any
            // positive distance below one step shows "+0".
            float rDist = data.remainingDist / GameSettings.I.stepSize;
            var remainingInt = (int)rDist;
            if (data.remainingDist > 0)
            {
                remainingField.text = $"+{remainingInt}";
                // Keeps the label's up axis on world up, whatever its parent's rotation.
                remainingField.transform.up = Vector3.up;
            }
            else
            {
                remainingField.text = "";
            }
        }

        /// <summary>
        /// Grows the remainder line from the path end toward end + endDir * remainingDist. Each run
        /// takes a new animId and quits once a newer id appears. The first line point moves while
        /// the second stays at data.end.
        /// </summary>
        private IEnumerator ShowRemainderCo(AimData data)
        {
            var endPos = data.end + data.endDir * data.remainingDist;
            // Don't repeat if nothing changed
            if (VoHelp.IsClose(endPos, remainderEndPos, 0.01f))
                yield break;
            animId++;
            var id = animId;
            remainderEndPos = endPos;

            Vector3[] zeroArr =
            {
                data.end,
                data.end,
            };
            remainderLine.SetPositions(zeroArr);
            // Time scales with length. Example: a length of 5 gives 0.0005 seconds, so the loop
            // usually ends after its first frame.
            var showTime = 0.0001f * (endPos - data.end).magnitude;
            float t = 0;
            while (t < showTime)
            {
                yield return null;
                // A newer ShowAim or animation has taken over; stop without touching the line.
                if (id != animId)
                    yield break;

                t += Time.deltaTime;

                var p = Mathf.Clamp01(t / showTime);

                Vector3[] pos =
                {
                    Vector2.Lerp(data.end, remainderEndPos, p),
                    data.end,
                };
                remainderLine.SetPositions(pos);
            }

            // Sets the full length exactly, whatever fraction the last frame reached.
            Vector3[] arr =
            {
                remainderEndPos,
                data.end,
            };
            remainderLine.SetPositions(arr);
        }

        public void HideAim()
        {
            // Leaves the no-move marker, remaining label and followPoints as they are.
            linePool.DespawnAll();
            arrow.SetActive(false);
            ClearAoe();
        }

        /// <summary>
        /// Needs aoePreviews to be non-null, which ShowAim sets before any call. Recording each
        /// preview lets ClearAoe destroy it later.
        /// </summary>
        private void CreateAoePreview(AreaOfEffect prefab, Vector2 position, Vector2 direction)
        {
            var preview = Instantiate(prefab);
            aoePreviews.Add(preview);
            preview.ShowAsPreview();
            preview.transform.position = position;
            preview.transform.up = direction;
        }

        private void ClearAoe()
        {
            // Null means nothing has been created since the last clear.
            if (aoePreviews == null)
                return;
            foreach (var preview in aoePreviews)
                Destroy(preview.gameObject);
            aoePreviews = null;
        }
    }
}
