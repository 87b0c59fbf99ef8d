/*
 * Holds game-wide constants and static helpers for the battle code. These are frame and physics
 * settings applied on Awake, direction snapping to 32 fixed headings, a bounce that keeps its
 * result pointing away from a surface, and logging that tags each message with a filter name.
 */
using BeastBreaker.Beasts;
using BeastBreaker.Player;
using BeastBreaker.Records;
using System.Text;
using UnityEngine;
using Vo;

namespace BeastBreaker
{
    public class GameManager : VoSingleton<GameManager>
    {
        public const int BEAST_LAYER = 10;
        public const int ATTACK_LAYER = 11;
        public const int NUM_SNAP_DIRECTIONS = 32;
        public static StringBuilder logStringBuilder = new StringBuilder();

        [Header("Pointers")]
        public FightManager fightManager;
        public Camera worldCamera;


        public int addedDifficulty { get; set; }

        public override void Awake()
        {
            base.Awake();

            QualitySettings.vSyncCount = 0;
            Application.targetFrameRate = 60;
            // With autosimulation off, 2D physics does not step on its own. FightManager calls
            // Physics2D.SyncTransforms before the player turn.
            Physics2D.autoSimulation = false;
        }

        public static Vector2 SnapDirection(Vector2 dir)
        {
            return VoHelp2D.SnapDirection(dir, NUM_SNAP_DIRECTIONS);
        }

        public static float SnapAngle(float angle)
        {
            return VoHelp2D.SnapAngle(angle, NUM_SNAP_DIRECTIONS);
        }

        public static Vector2 BounceAndSnapVectorOffOfSurface(Vector2 dir, Vector2 normal)
        {
            // Reflects dir about the normal and snaps it. If the result runs along or into the
            // surface (its dot with the normal is at most 0.1), each pass turns it by one snap
            // step of 360/32 = 11.25 degrees. The sign of the turn depends on which side of the
            // normal it lies, and the loop repeats until the dot exceeds 0.1.
            Vector2 newDir = SnapDirection(Vector2.Reflect(dir, normal));
            while (Vector2.Dot(newDir, normal) <= 0.1f)
            {
                Vector2 clockwiseNormal = new Vector2(normal.y, -normal.x);
                bool isClockwise = Vector2.Dot(newDir, clockwiseNormal) < 0;
                float angle = VoHelp2D.GetAngle(newDir);
                angle += (isClockwise ? -1 : 1) * (360f / NUM_SNAP_DIRECTIONS);
                newDir = VoHelp2D.GetVector(angle, 1);
            }

            return newDir;
        }
        public static void Log(string text, LogFilter filter, Object obj = null)
        {
            // One static builder is shared by every call, so it is cleared before each message.
            logStringBuilder.Clear();
            logStringBuilder.Append(text);
            logStringBuilder.Append("\nCPAPI:{\"cmd\":\"Filter\" \"name\":\"");
            logStringBuilder.Append(filter.ToString());
            logStringBuilder.Append("\"}");
            Debug.Log(logStringBuilder, obj);
        }

        public static bool IsIntentionButtonDown()
        {
            return false;
        }
    }
}
