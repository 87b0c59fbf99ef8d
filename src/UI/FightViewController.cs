/*
 * Connects the fight UI to the fight manager. On fight start it hands the beast and the flee
 * resource to the stat, condition and modifier views and starts listening for avatar damage, which
 * fades a full-screen flash. When the fight ends it waits for the fight-over view before it
 * detaches that listener. It also frames the world camera so that the arena fills the canvas's
 * playfield rectangle.
 */
using System;
using System.Collections;
using System.Threading.Tasks;
using BeastBreaker.Battle;
using BeastBreaker.Beasts;
using BeastBreaker.Battle.TileModifiers;
using BeastBreaker.Records;
using BeastBreaker.Resources;
using UnityEngine;
using UnityEngine.UI;
using Vo;

namespace BeastBreaker.UI {
    public class FightViewController : VoBehaviour {
        public static FightViewController I;
        [RequireReference]
        public FightView view;
        [RequireReference]
        public BeastStatsView beastView;
        [RequireReference]
        public ResourceView fleeView;
        [RequireReference]
        public RectTransform beastConditionViewParent;
        [RequireReference]
        public TileModifierListView beastTileModifiersView;
        [RequireReference]
        public RectTransform canvasTransform;
        [RequireReference]
        public CanvasGroup damageFlashGroup;

        [Header("External Pointers")]
        public WorldCamera worldCamera;
        public FightManager fightManager;
        public FightOverView fightOver;
        
        private void Awake() {
            // Only the first instance becomes I; any later one destroys its own game object.
            if (I != null) {
                Destroy(gameObject);
                return;
            }
            I = this;
        }

        private void OnEnable() {
            fightManager.onFightStart += OnFightStart;
            fightManager.onFightEnd += OnFightEnd;
        }

        private void OnDisable() {
            fightManager.onFightStart -= OnFightStart;
            fightManager.onFightEnd -= OnFightEnd;
        }

        private void OnFightStart() {
            // Children without a BeastConditionView are skipped.
            foreach (Transform t in beastConditionViewParent) {
                var v = t.GetComponent<BeastConditionView>();
                v?.SetBeast(fightManager.beast);
            }
            
            beastTileModifiersView.SetBeast(fightManager.beast);
            
            beastView.SetBeastStats(fightManager.beast.identity.displayName, 
                fightManager.beast.stats, 
                fightManager.beast.identity.element,
                true);
            fleeView.SetResource(fightManager.flee);
            fightManager.avatar.entity.onDamaged += OnAvatarDamaged;
        }

        private async Task OnFightEnd(EndCondition endCondition) {
            await fightOver.Show(endCondition);
            // The damage handler stays attached while the fight-over view shows and is detached
            // only after Show finishes.
            fightManager.avatar.entity.onDamaged -= OnAvatarDamaged;
        }

        public void AlignCameraToArena() {
            // Align the camera position with the fight view
            Vector3 worldSpacePos = view.playfield.parent.TransformPoint(view.playfield.rect.center);
            Vector3 canvasSpacePos = canvasTransform.InverseTransformPoint(worldSpacePos);

            // Multiplies the arena width by canvas width over playfield width to get the world
            // width that spans the whole canvas. For an arena 16 wide in a 960 playfield on a 1920
            // canvas this gives 32, and a height of 18 at 16:9.
            float arenaScale = FightManager.I.arena.width * (canvasTransform.rect.width / view.playfield.rect.width);
            float worldHeight = arenaScale / worldCamera.camera.aspect;

            // In the example above it is 16 / 1920.
            float worldUnitsPerCanvasUnit = arenaScale / canvasTransform.rect.width;

            // The camera moves opposite to the playfield's offset from the canvas centre,
            // converted into world units.
            Vector2 finalPosition = new Vector2(-canvasSpacePos.x, -canvasSpacePos.y) * worldUnitsPerCanvasUnit;

            // This is the vertical field of view that shows worldHeight at cameraDist: twice the
            // arctangent of half the height over the distance, converted to degrees.
            worldCamera.camera.fieldOfView = 2f * Mathf.Atan(worldHeight * 0.5f / worldCamera.cameraDist) * Mathf.Rad2Deg;
            worldCamera.position = finalPosition;
        }

        private void OnAvatarDamaged(DamageRecord damageRecord) {
            // Hits that applied no damage don't flash.
            if (damageRecord.damageApplied > 0) StartCoroutine(FlashDamageCo());
        }

        private int flashId;
        /// <summary>
        /// Alpha falls from 1 to 0 over 0.75 s; a new hit bumps flashId, so the older coroutine
        /// stops and the fade restarts from full.
        /// </summary>
        private IEnumerator FlashDamageCo() {
            flashId++;
            int id = flashId;
            
            float flashTime = 0.75f;
            float t = 0;
            while (t < flashTime) {
                t += Time.deltaTime;
                float p = VoHelp.SmoothOut(Mathf.Clamp01(t/flashTime));
                damageFlashGroup.alpha = 1-p;
                yield return null;
                if (id != flashId) yield break;
            }
        }
    }
}
