using System;
using System.Collections.Generic;
using BeastBreaker;
using BeastBreaker.Arenas;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class PhysicsAndSettingsTests
    {
        private static Arena BuildArena(float size)
        {
            var arena = new GameObject("Arena").AddComponent<Arena>();
            BoxCollider2D Wall(string name)
            {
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
            var scale = new GameObject("Scale") { layer = (int)GameLayer.BeastScale };
            scale.transform.position = position;
            var collider = scale.AddComponent<CircleCollider2D>();
            collider.radius = radius;
            return collider;
        }

        private static CollisionModifier Modifier(CollisionModifier.Type type, int priority, params GameLayer[] layers)
        {
            return new CollisionModifier { type = type, priority = priority, layers = new List<GameLayer>(layers) };
        }

        [Fact]
        public void CollisionModifiersDecideWhatACastStopsAt()
        {
            EngineLoop.Reset();
            Arena arena = BuildArena(16f);
            CircleCollider2D scale = Scale(new Vector2(4f, 0f), 1f);
            var collision = new CollisionValue();
            collision.AddModifier(Modifier(CollisionModifier.Type.Add, 0, GameLayer.Wall, GameLayer.BeastScale));

            RaycastHit2D hit = Physics2D.CircleCast(Vector2.zero, 0.5f, Vector2.right, 100f, collision.layerMask);
            Assert.Same(scale, hit.collider);
            Assert.Equal(2.5f, hit.distance, 4);
            Assert.Equal(new Vector2(2.5f, 0f), hit.centroid);
            Assert.Equal(Vector2.left, hit.normal);

            // A higher priority Remove lets the cast through the scale to the wall's face at x = 8.
            CollisionModifier pierce = Modifier(CollisionModifier.Type.Remove, 1, GameLayer.BeastScale);
            collision.AddModifier(pierce);
            hit = Physics2D.CircleCast(Vector2.zero, 0.5f, Vector2.right, 100f, collision.layerMask);
            Assert.Same(arena.rightWall, hit.collider);
            Assert.Equal(7.5f, hit.distance, 4);
            Assert.True(hit.collider.CompareTag("Arena"));

            // On a tie the modifier added first keeps the layer; taking it away hands it over.
            collision.AddModifier(Modifier(CollisionModifier.Type.Add, 1, GameLayer.BeastScale));
            Assert.Equal(1 << (int)GameLayer.Wall, collision.layerMask.value);
            collision.RemoveModifier(pierce);
            Assert.Same(scale, Physics2D.CircleCast(Vector2.zero, 0.5f, Vector2.right, 100f, collision.layerMask).collider);

            // Nothing enabled: the mask is empty and the cast meets nothing.
            collision = new CollisionValue();
            collision.AddModifier(Modifier(CollisionModifier.Type.Remove, 0, GameLayer.Wall));
            Assert.False(Physics2D.CircleCast(Vector2.zero, 0.5f, Vector2.right, 100f, collision.layerMask));
        }

        [Fact]
        public void ShippedSettingsMakeProjectilesAndTheAvatarCollideWithWallsAndBeastParts()
        {
            EngineLoop.Reset();
            var collision = new CollisionValue();
            collision.AddModifier(GameSettings.I.baseCollision);
            var solid = new[] { GameLayer.Wall, GameLayer.BeastScale, GameLayer.BeastCore, GameLayer.BeastBarrier, GameLayer.BeastBreakable };
            foreach (GameLayer layer in Enum.GetValues<GameLayer>())
            {
                int bit = 1 << (int)layer;
                Assert.Equal(Array.IndexOf(solid, layer) >= 0, (collision.layerMask & bit) != 0);
                Assert.Equal(Array.IndexOf(solid, layer) >= 0, (GameSettings.I.avatarCollisionMask & bit) != 0);
            }
            Assert.StartsWith("<color=#", new Variable(5, 3).GetDisplayString());
            Assert.NotEqual(new Variable(5, 3).GetDisplayString(), new Variable(5, 7).GetDisplayString());
            Assert.Equal(60f, VisualSettings.I.genericStamp.riseDistance);
        }
    }
}
