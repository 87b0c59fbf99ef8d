/*
 * Animates the avatar from its Avatar and Projectile events. It triggers animator states, swaps
 * the full and empty hand objects, turns the body and aim bone toward the movement or aim
 * direction, and drops alternating footstep effects. Handlers are added in OnEnable and removed in
 * OnDisable. Update applies a spring-based squash and stretch driven by how far the transform
 * moved since the last frame.
 */
using UnityEngine;
using Vo;
using BeastBreaker.Player.Weapons;
using BeastBreaker.Records;
using BeastBreaker.Effects;

namespace BeastBreaker.Player {
    [RequireComponent(typeof(Avatar))]
    [RequireComponent(typeof(Projectile))]
    [RequireComponent(typeof(Animator))]
    public class AvatarView : MonoBehaviour {
        public Transform root1;
        public Transform root2;
        public Transform lookBone;
        public Transform aimBone;
        public GameObject emptyHandGameObject;
        public GameObject fullHandGameObject;

        Vector2 lastPos;


        public float stretchMod = 1f;
        public float stretchMax = 0.8f;
        public float stretchSpring = 10f;
        public float stretchDamp = 10f;

        /// <summary>
        /// Current squash or stretch amount, kept within plus or minus stretchMax; positive values
        /// widen root1 and negative values narrow it.
        /// </summary>
        float stretch = 0f;
        float stretchVel = 0;

        public Transform stepPlacement1;
        public Transform stepPlacement2;
        /// <summary>
        /// Alternates between 0 and 1 to choose which step placement the next footstep effect uses.
        /// </summary>
        int stepIndex = 0;

        public StepEffect stepEffectPrefab;

        public Avatar avatar { get; private set; }
        public Animator animator { get; private set; }
        public Projectile projectile { get; private set; }

        /// <summary>
        /// Time.time when crawling began, used to pick the trigger that ends the crawl.
        /// </summary>
        float crawlTimeStart;

        void Awake() {
            avatar = GetComponent<Avatar>();
            animator = GetComponent<Animator>();
            projectile = GetComponent<Projectile>();
        }

        void OnEnable() {
            lastPos = transform.position;

            projectile.onStartMove += OnStartMove;
            projectile.onTakeStep += OnTakeStep;
            projectile.onImpact += OnImpact;
            projectile.onEndMove += OnEndMove;
            projectile.onAim += OnAim;
            projectile.onStopAiming += OnStopAiming;
            avatar.onLeaveOverlapStart += OnLeaveOverlapStart;
            avatar.onLeaveOverlapStop += OnLeaveOverlapStop;

            avatar.entity.onDie += OnDie;
        }

        void OnDisable() {
            projectile.onStartMove -= OnStartMove;
            projectile.onTakeStep -= OnTakeStep;
            projectile.onImpact -= OnImpact;
            projectile.onEndMove -= OnEndMove;
            projectile.onAim -= OnAim;
            projectile.onStopAiming -= OnStopAiming;
            avatar.onLeaveOverlapStart -= OnLeaveOverlapStart;
            avatar.onLeaveOverlapStop -= OnLeaveOverlapStop;

            avatar.entity.onDie -= OnDie;
        }

        /// <summary>
        /// Each frame's travel distance pushes the spring's velocity, for example 100 units with
        /// stretchMod 1 adds 1. The stretch is then integrated, clamped, and pulled back by the
        /// spring and damping terms. A stretch of 0.5 scales root1 to 1.5 wide and 0.5 tall.
        /// </summary>
        void Update() {
            Vector2 currentPos = transform.position;

            var deltaPos = lastPos - currentPos;
            var deltaPosMag = deltaPos.magnitude;

            lastPos = currentPos;

            stretchVel += deltaPosMag * 0.01f * stretchMod;

            stretch += stretchVel * Time.deltaTime;

            stretch = Mathf.Clamp(stretch, -stretchMax, stretchMax);

            stretchVel -= (stretchSpring * stretch + stretchVel * stretchDamp) * Time.deltaTime;


            root1.localScale = new Vector3(1.0f + stretch, 1.0f - stretch, 1);

            // While LeaveOverlap is moving the avatar, it faces the exit direction once one has
            // been found.
            if (avatar.isLeavingOverlap && avatar.leaveOverlapDir != Vector2.zero)
                FaceDirection(avatar.leaveOverlapDir, true);
        }

        void OnStartMove() {
            ShowFullHand();
            animator.SetTrigger("Run");
        }

        void OnTakeStep(Projectile projectile, int stepCount, MovePath movePath) {
            FaceDirection(projectile.moveDir, true);
            // The last step ends the move here, so the hand empties, the stop animation plays and
            // the squash resets before the footprint is placed.
            if (projectile.stepsRemaining <= 1) {
                ShowEmptyHand();
                StopAnimation(projectile);
                stretch = 0f;
            }

            StepEffect newStepEffect = Instantiate(stepEffectPrefab);

            if (stepIndex == 0) {
                newStepEffect.transform.position = stepPlacement1.position;
                newStepEffect.transform.rotation = VoHelp2D.GetQuaternion(VoHelp2D.GetAngle(projectile.moveDir));

                stepIndex = 1;
            }
            else if (stepIndex == 1) {
                newStepEffect.transform.position = stepPlacement2.position;
                newStepEffect.transform.rotation = VoHelp2D.GetQuaternion(VoHelp2D.GetAngle(projectile.moveDir));

                stepIndex = 0;
            }
        }

        /// <summary>
        /// Snaps to the full negative stretch for an impact squash and faces against the surface
        /// normal.
        /// </summary>
        void OnImpact(Projectile projectile, ImpactRecord impact, MovePath movePath) {
            stretch = -stretchMax;
            FaceDirection(-impact.normalDir, true);
        }

        void OnEndMove(Projectile projectile, MovePath movePath) {
            ShowEmptyHand();
            StopAnimation(projectile);
            stretch = 0;
        }

        /// <summary>
        /// Only aims that move the avatar turn the aim bone and show the full hand.
        /// </summary>
        void OnAim(AimData aimData) {
            if (aimData.hasMovement) {
                FaceDirection(aimData.startDir, true);
                ShowFullHand();
            }
            else {
                FaceDirection(aimData.startDir, false);
                ShowEmptyHand();
            }
        }

        void OnStopAiming() {
            ShowEmptyHand();
        }

        void OnLeaveOverlapStart() {
            animator.SetTrigger("Crawl");
            crawlTimeStart = Time.time;
        }

        /// <summary>
        /// Crawls shorter than 0.15 seconds go straight to Idle instead of playing StopCrawl.
        /// </summary>
        void OnLeaveOverlapStop() {
            float delta = Time.time - crawlTimeStart;

            if (delta < 0.15f) {
                animator.SetTrigger("Idle");
            }
            else {
                animator.SetTrigger("StopCrawl");
            }
        }

        void OnDie(DeathRecord record) {
            animator.SetTrigger("Die");
        }

        /// <summary>
        /// Picks the stop trigger by the dominant axis of moveDir. Equal axes count as vertical,
        /// and a zero or downward y gives StopDown.
        /// </summary>
        void StopAnimation(Projectile projectile) {
            if (Mathf.Abs(projectile.moveDir.x) > Mathf.Abs(projectile.moveDir.y)) {
                animator.SetTrigger("StopSide");
            }
            else if (projectile.moveDir.y > 0) {
                animator.SetTrigger("StopUp");
            }
            else {
                animator.SetTrigger("StopDown");
            }
        }

        void ShowFullHand() {
            fullHandGameObject.SetActive(true);
            emptyHandGameObject.SetActive(false);
        }

        void ShowEmptyHand() {
            emptyHandGameObject.SetActive(true);
            fullHandGameObject.SetActive(false);
        }

        /// <summary>
        /// Rotates root1 by the direction's angle and root2 by the opposite angle. Angles outside
        /// -90 to 90 keep the normal x scale and shift the aim angle by 180, so 135 becomes -45.
        /// Other angles, including exactly 90 and -90, mirror the x scale and keep the angle.
        /// </summary>
        void FaceDirection(Vector2 direction, bool moveAimBone = true) {
            float useAngle = 0;
            float angle = VoHelp2D.GetAngle(direction);

            root1.localRotation = Quaternion.AngleAxis(angle, Vector3.forward);
            root2.localRotation = Quaternion.AngleAxis(-angle, Vector3.forward);
            if(angle < -90 || angle > 90) {
                transform.localScale = new Vector3(1, 1, 1);
                useAngle = angle - 180;
            }
            else {
                transform.localScale = new Vector3(-1, 1, 1);
                useAngle = angle;
            }

            if (moveAimBone)
                aimBone.rotation = Quaternion.AngleAxis(useAngle, Vector3.forward);
        }
    }
}
