/*
 * Checks the physics and settings the game builds on. BuildArena makes a box of four wall
 * colliders on the Wall layer, and Scale makes a circle collider on the BeastScale layer.
 * CircleCasts then show which layers a CollisionValue's mask lets a cast stop at, and how a shot
 * bounces off a wall. The shipped GameSettings masks are checked layer by layer. The last two
 * tests drive an Animator through EngineLoop.Run frames and check when animation events and state
 * behaviours reach scripts.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BeastBreaker;
using BeastBreaker.Arenas;
using BeastBreaker.Beasts;
using BeastBreaker.Beasts.Brains;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class PhysicsAndSettingsTests
    {
        /// <summary>
        /// SetArenaSize places the four walls. With 16 the right wall's face sits at x = 8, as the
        /// first cast shows.
        /// </summary>
        private static Arena BuildArena(float size)
        {
            var arena = new GameObject("Arena").AddComponent<Arena>();
            BoxCollider2D Wall(string name)
            {
                // The walls are tagged "Arena" so a hit can be told apart by tag, as the first
                // test checks.
                var wall = new GameObject(name) { layer = (int)GameLayer.Wall, tag = "Arena" };
                wall.transform.SetParent(arena.transform);
                return wall.AddComponent<BoxCollider2D>();
            }
            arena.topWall = Wall("Top");
            arena.bottomWall = Wall("Bottom");
            arena.leftWall = Wall("Left");
            arena.rightWall = Wall("Right");
            arena.SetArenaSize(size);
            return arena;
        }

        private static CircleCollider2D Scale(Vector2 position, float radius)
        {
            // The scale has only a collider on the BeastScale layer, enough for a cast whose mask
            // includes that layer to stop at it.
            var scale = new GameObject("Scale") { layer = (int)GameLayer.BeastScale };
            scale.transform.position = position;
            var collider = scale.AddComponent<CircleCollider2D>();
            collider.radius = radius;
            return collider;
        }

        private static CollisionModifier Modifier(CollisionModifier.Type type, int priority, params GameLayer[] layers)
        {
            // Priority settles which modifier decides a layer when two modifiers name the same
            // one.
            return new CollisionModifier { type = type, priority = priority, layers = new List<GameLayer>(layers) };
        }

        [Fact]
        public void CollisionModifiersDecideWhatACastStopsAt()
        {
            EngineLoop.Reset();
            Arena arena = BuildArena(16f);
            CircleCollider2D scale = Scale(new Vector2(4f, 0f), 1f);
            var collision = new CollisionValue();
            // A single Add for Wall and BeastScale puts both layers in the mask.
            collision.AddModifier(Modifier(CollisionModifier.Type.Add, 0, GameLayer.Wall, GameLayer.BeastScale));

            // The 0.5 radius circle touches the scale's edge at x = 3 when its centre reaches x =
            // 2.5. That gives a distance of 2.5 and a normal pointing back along -x.
            RaycastHit2D hit = Physics2D.CircleCast(Vector2.zero, 0.5f, Vector2.right, 100f, collision.layerMask);
            Assert.Same(scale, hit.collider);
            Assert.Equal(2.5f, hit.distance, 4);
            Assert.Equal(new Vector2(2.5f, 0f), hit.centroid);
            Assert.Equal(Vector2.left, hit.normal);

            // A higher priority Remove lets the cast through the scale to the wall's face at x = 8.
            CollisionModifier pierce = Modifier(CollisionModifier.Type.Remove, 1, GameLayer.BeastScale);
            // With BeastScale removed, the cast reaches the wall face at x = 8 and stops at 8 -
            // 0.5 = 7.5.
            collision.AddModifier(pierce);
            hit = Physics2D.CircleCast(Vector2.zero, 0.5f, Vector2.right, 100f, collision.layerMask);
            Assert.Same(arena.rightWall, hit.collider);
            Assert.Equal(7.5f, hit.distance, 4);
            Assert.True(hit.collider.CompareTag("Arena"));

            // On a tie the modifier added first keeps the layer; taking it away hands it over.
            collision.AddModifier(Modifier(CollisionModifier.Type.Add, 1, GameLayer.BeastScale));
            // This Add ties the Remove at priority 1, so the mask keeps only the Wall bit.
            Assert.Equal(1 << (int)GameLayer.Wall, collision.layerMask.value);
            // With the Remove gone, the tied Add is the highest left for BeastScale, and the scale
            // blocks the cast again.
            collision.RemoveModifier(pierce);
            Assert.Same(scale, Physics2D.CircleCast(Vector2.zero, 0.5f, Vector2.right, 100f, collision.layerMask).collider);

            // Nothing enabled: the mask is empty and the cast meets nothing.
            collision = new CollisionValue();
            // A Remove alone enables nothing: the mask is 0 and the cast returns a hit that
            // converts to false.
            collision.AddModifier(Modifier(CollisionModifier.Type.Remove, 0, GameLayer.Wall));
            Assert.False(Physics2D.CircleCast(Vector2.zero, 0.5f, Vector2.right, 100f, collision.layerMask));
        }

        [Fact]
        public void AShallowShotBouncesOffTheArenaWallAwayFromIt()
        {
            EngineLoop.Reset();
            Arena arena = BuildArena(40f);
            // The direction is 3 degrees above +x, so the circle from (-15, 14) reaches the top
            // wall long before any side wall.
            Vector2 dir = new Vector2(Mathf.Cos(3f * Mathf.Deg2Rad), Mathf.Sin(3f * Mathf.Deg2Rad));
            RaycastHit2D hit = Physics2D.CircleCast(new Vector2(-15f, 14f), 0.5f, dir, 100f, LayerMask.GetMask("Wall"));
            Assert.Same(arena.topWall, hit.collider);
            Assert.Equal(Vector2.down, hit.normal);
            // A centroid at y = 15.5 with radius 0.5 puts the top wall's face at y = 16.
            Assert.Equal(15.5f, hit.centroid.y, 4);

            // The snapped reflection runs along the wall, so it is turned one snap step away.
            Vector2 bounce = GameManager.BounceAndSnapVectorOffOfSurface(dir, hit.normal);
            // Reflecting 3 degrees gives -3, which snaps to 0, along the wall. Turning one 11.25
            // degree step away gives -11.25.
            Assert.Equal(new Vector2(Mathf.Cos(-11.25f * Mathf.Deg2Rad), Mathf.Sin(-11.25f * Mathf.Deg2Rad)), bounce);
        }

        [Fact]
        public void ShippedSettingsMakeProjectilesAndTheAvatarCollideWithWallsAndBeastParts()
        {
            EngineLoop.Reset();
            var collision = new CollisionValue();
            // Only the shipped baseCollision is added, so the mask is exactly what the settings
            // enable.
            collision.AddModifier(GameSettings.I.baseCollision);
            var solid = new[] { GameLayer.Wall, GameLayer.BeastScale, GameLayer.BeastCore, GameLayer.BeastBarrier, GameLayer.BeastBreakable };
            foreach (GameLayer layer in Enum.GetValues<GameLayer>())
            {
                int bit = 1 << (int)layer;
                // Each layer must be in both masks exactly when it is listed in solid, and every
                // other layer in neither.
                Assert.Equal(Array.IndexOf(solid, layer) >= 0, (collision.layerMask & bit) != 0);
                Assert.Equal(Array.IndexOf(solid, layer) >= 0, (GameSettings.I.avatarCollisionMask & bit) != 0);
            }
            // The display string starts with a TextMeshPro rich-text colour tag, and its text
            // changes with the second argument.
            Assert.StartsWith("<color=#", new Variable(5, 3).GetDisplayString());
            Assert.NotEqual(new Variable(5, 3).GetDisplayString(), new Variable(5, 7).GetDisplayString());
            Assert.Equal(60f, VisualSettings.I.genericStamp.riseDistance);
        }

        /// <summary>
        /// Signal_OnAnimationComplete is private and never called in this file, so only Unity's
        /// by-name messaging reaches it. count tallies those calls.
        /// </summary>
        private class SignalCounter : MonoBehaviour
        {
            public int count;

            private void Signal_OnAnimationComplete()
            {
                this.count++;
            }
        }

        [Fact]
        public void AnimationCompleteIsSignalledOncePerStateEntry()
        {
            EngineLoop.Reset();
            var controller = new RuntimeAnimatorController();
            controller.AddState("Idle", new AnimationClip { name = "Idle", loop = true });
            // Attack lasts 0.5 s, does not loop, and moves on to Idle. Only Attack carries
            // SignalAnimationComplete.
            AnimatorState attack = controller.AddState("Attack", new AnimationClip { name = "Attack", length = 0.5f });
            attack.behaviours.Add(ScriptableObject.CreateInstance<SignalAnimationComplete>());
            attack.next = "Idle";
            controller.anyState.AddTransition("Attack", ("Attack", true));
            var beast = new GameObject("Beast");
            var animator = beast.AddComponent<Animator>();
            animator.runtimeAnimatorController = controller;
            var counter = beast.AddComponent<SignalCounter>();
            var log = new List<string>();
            // Debug output is collected in the list here, and the finally block sends it back to
            // Console.WriteLine even if an assertion fails.
            Debug.output = log.Add;
            try
            {
                animator.SetTrigger("Attack");
                // The 0.5 s clip has not finished after 25 frames. It has finished by frame 35,
                // with one signal sent and Idle entered.
                EngineLoop.Run(25);
                Assert.Equal(0, counter.count);
                EngineLoop.Run(10);
                Assert.Equal(1, counter.count);
                Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"));
                Assert.Contains(log, l => l.StartsWith("Beast: Animation Complete (Attack)"));
                animator.SetTrigger("Attack");
                // A second trigger adds exactly one more signal in 60 frames, so one signal is
                // sent for each entry into Attack and none while in Idle.
                EngineLoop.Run(60);
                Assert.Equal(2, counter.count);
            }
            finally
            {
                Debug.output = Console.WriteLine;
            }
        }

        private static AnimationClip Clip(string name, float length, params (float time, string function)[] events)
        {
            // Every event carries "Bite" as its string parameter.
            var clip = new AnimationClip { name = name, length = length, events = new AnimationEvent[events.Length] };
            for (int i = 0; i < events.Length; i++) clip.events[i] = new AnimationEvent { time = events[i].time, functionName = events[i].function, stringParameter = "Bite" };
            return clip;
        }

        [Fact]
        public void BeastWaitsForItsAnimationSignalsAndFreezesAtThem()
        {
            EngineLoop.Reset();
            var controller = new RuntimeAnimatorController();
            // Open is 2 s long: TriggerAttack fires at 0.5 s and TurnSetUp at 1 s.
            controller.AddState("Open", Clip("Open", 2f, (0.5f, "Signal_TriggerAttack"), (1f, "Signal_TurnSetUp")));
            controller.AddState("Stunned", Clip("Stunned", 1f, (0.2f, "Signal_TurnSetUp"), (0.6f, "Signal_StunnedSetup")));
            controller.anyState.AddTransition("Stunned", ("Stunned", true));
            var go = new GameObject("Beast");
            go.AddComponent<Animator>().runtimeAnimatorController = controller;
            Beast beast = go.AddComponent<BasicBrain>().GetComponent<Beast>();

            Task setup = beast.PlayTriggeredAnimation();
            // PlayTriggeredAnimation's task is still pending after 55 frames, just short of the 1
            // s TurnSetUp event. Ten more frames pass it and the task completes.
            EngineLoop.Run(55);
            Assert.False(setup.IsCompleted);
            EngineLoop.Run(10);
            Assert.True(setup.IsCompleted);
            EngineLoop.Run(30);
            // Thirty frames later the clip still sits at a normalized time of about 0.5, half of 2
            // s, so the animation holds where TurnSetUp fired.
            Assert.Equal(0.5001f, beast.animator.GetCurrentAnimatorStateInfo(0).normalizedTime, 4);

            // The Setup signal in the Stunned clip does not end the wait for the Stun signal.
            Task stunned = beast.OnStunned();
            // After 30 frames the Stunned clip has passed its 0.2 s TurnSetUp event while the task
            // is still pending. It completes only once the 0.6 s StunnedSetup event fires.
            EngineLoop.Run(30);
            Assert.False(stunned.IsCompleted);
            EngineLoop.Run(10);
            Assert.True(stunned.IsCompleted);
            AnimatorStateInfo state = beast.animator.GetCurrentAnimatorStateInfo(0);
            Assert.True(state.IsName("Stunned"));
            // The clip then holds at about 0.6 of its 1 s length, where StunnedSetup fired.
            Assert.Equal(0.6001f, state.normalizedTime, 4);
        }
    }
}
