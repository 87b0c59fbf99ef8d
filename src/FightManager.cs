/*
 * Runs one battle between the player's avatar and a beast as a loop of rounds made of phases.
 * StartFight hooks up the beast's events, spawns and equips the avatar, sizes the arena, raises
 * onFightStart and then starts RunFightLoop without awaiting it, so the caller resumes while
 * rounds run. Each round awaits its phases in a fixed order and raises the round and player-turn
 * callbacks along the way. Beast death, a drained flee resource, or a FightCompleteException sets
 * endCondition, which the loop checks between phases. When the loop exits, OnFightEnded unhooks
 * the handlers, raises onFightEnd and loads the post-game scene with the tracked stats.
 */
using BeastBreaker.Arenas;
using BeastBreaker.Beasts;
using BeastBreaker.Player;
using BeastBreaker.Player.Weapons;
using BeastBreaker.Resources;
using BeastBreaker.Shared;
using BeastBreaker.Shared.StatTracking;
using BeastBreaker.UI;
using BeastBreaker.Battle;
using BeastBreaker.Data;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Vo;
using UnityAsync;
using BeastBreaker.Battle.Essences;
using BeastBreaker.Battle.Consumables;
using UnityEngine.AddressableAssets;
using Avatar = BeastBreaker.Player.Avatar;

namespace BeastBreaker
{
    public class FightManager : VoSingleton<FightManager>
    {
        public Arena arena;
        public BattleStatTracker battleStatTracker;

        /// <summary>
        /// Counts only rounds that ran every phase through EndRound; a round left by a break or by
        /// an exception is not counted.
        /// </summary>
        public int fullTurnCount { get; private set; }
        public Avatar avatar { get; private set; }
        public Beast beast { get; private set; }
        /// <summary>
        /// Countdown toward the beast leaving. It starts full at the beast's aggro, drops by one at
        /// the end of each beast turn in which the beast is not angry, and is refilled when the
        /// beast's core dies. Its onPushedZero event leads to OnFlee.
        /// </summary>
        public Resource flee { get; private set; }

        /// <summary>
        /// Each callback is awaited where it is invoked, so the phase that raises it does not go on
        /// until Invoke completes.
        /// </summary>
        public AsyncCallback onFightStart = new AsyncCallback();
        public AsyncCallback<EndCondition> onFightEnd = new AsyncCallback<EndCondition>();
        public AsyncCallback onRoundStart = new AsyncCallback();
        public AsyncCallback onPlayerTurnStart = new AsyncCallback();
        public AsyncCallback onPlayerTurnEnd = new AsyncCallback();
        public AsyncCallback onRoundEnd = new AsyncCallback();

        private SceneData sceneData;
        /// <summary>
        /// NOT_OVER is the only value that lets the fight continue; any other EndCondition stops
        /// the loop at its next check.
        /// </summary>
        public bool isFightOver => this.endCondition != EndCondition.NOT_OVER;
        public EndCondition endCondition { get; private set; }

        public async Task StartFight(SceneData sceneData, Avatar avatarPrefab, WeaponViewController weapon, Essence essencePrefab, ConsumableData[] consumables, Beast beast, BeastStats stats)
        {
            Log("Phase: BEGIN");
            this.endCondition = EndCondition.NOT_OVER;
            // Amount and maximum both start at the beast's aggro, truncated to int. For aggro 3,
            // with no other change, three non-angry beast turns take it from 3 to 0.
            this.flee = new Resource((int)stats.aggro, (int)stats.aggro, true);
            this.flee.onPushedZero += OnFlee;
            this.sceneData = sceneData;

            // Setup beast
            this.beast = beast;
            this.beast.stats = stats;
            this.beast.transform.SetParent(this.arena.transform);
            this.beast.transform.localPosition = Vector3.zero;
            this.beast.transform.localRotation = Quaternion.identity;
            // These three subscriptions and the flee subscription are removed in OnFightEnded, so
            // a handler added here needs a matching removal there.
            this.beast.onGoldScaleDestroyed += this.OnGoldScaleDestroyed;
            this.beast.onDie += this.OnBeastDie;
            this.beast.onCoreDie += this.OnBeastCoreDie;
            this.beast.Setup();

            // Setup the player
            avatar = Object.Instantiate(avatarPrefab);
            avatar.transform.position = this.beast.avatarSpawnPoints.GetRandom();
            avatar.JoinFight();
            await weapon.EquipTo(avatar);

            // Null slots are skipped. Every other consumable's battle prefab is instantiated
            // through Addressables and awaited before the next one starts, and its Consumable
            // component is handed to the avatar.
            foreach (var consumable in consumables)
            {
                if (consumable == null) continue;
                GameObject equip = await consumable.battlePrefab.InstantiateAsync().Task;
                Consumable c = equip.GetComponent<Consumable>();
                avatar.AddConsumable(c);
            }

            // A null essence prefab gives the avatar a null essence, and nothing is instantiated.
            avatar.SetEssence(essencePrefab != null ? Instantiate(essencePrefab):null);

            // Arena
            arena.SetArenaSize(beast.arenaSize);
            FightViewController.I.AlignCameraToArena();

            await onFightStart.Invoke();
            // Not awaited: StartFight returns once onFightStart completes, while the loop keeps
            // running as its own async void method.
            RunFightLoop();
        }

        /// <summary>
        /// Only records the condition. The loop notices it at its next isFightOver check, so any
        /// phases before that check still run.
        /// </summary>
        public void EndFight(EndCondition endCondition)
        {
            this.endCondition = endCondition;
        }

        /// <summary>
        /// async void, so exceptions cannot reach a caller; each round catches and logs its own so
        /// one failing round does not stop the fight. A FightCompleteException ends it with its
        /// condition.
        /// </summary>
        private async void RunFightLoop()
        {
            while (!isFightOver)
            {
                try
                {
                    await this.StartRound();
                    await this.StartBeastTurn();

                    await this.PlanBeastTurn();
                    await this.PlayBeastSetupAnimation();
                    await this.RegrowBeastParts();

                    // Physics autosimulation is off in GameManager, so the transform changes made
                    // by the beast's setup and regrowth are pushed into the 2D physics scene here.
                    // This way colliders match them when the player turn begins.
                    Physics2D.SyncTransforms();

                    await this.StartPlayerTurn();

                    await this.ResolveAvatarTurn();
                    await this.EndPlayerTurn();

                    // Checked between phases so a fight decided on the player turn skips the
                    // beast's resolve animation, and a death in the resolve skips the flee.
                    if (isFightOver)
                        break;

                    await this.PlayBeastResolveAnimations();
                    if (isFightOver)
                        break;

                    await this.EndBeastTurn();

                    if (isFightOver)
                        break;

                    await this.EndRound();
                    fullTurnCount++;
                }
                catch (FightCompleteException e)
                {
                    EndFight(e.endCondition);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }

            await OnFightEnded();
        }

        private async Task StartRound()
        {
            await this.onRoundStart.Invoke();
        }

        private async Task RegrowBeastParts()
        {
            await this.beast.RegrowParts();
        }

        private async Task StartBeastTurn()
        {
            await this.beast.StartTurn();
            // Beast-team entities start their turn after the beast itself has.
            await Entity.StartTurnForTeam(EntityTeam.BEAST_1);
        }

        private async Task PlanBeastTurn()
        {
            Log("Phase: Plan Beast Turn");
            await this.beast.PlanTurn();
        }

        private async Task PlayBeastSetupAnimation()
        {
            Log("Phase: Play Beast Setup Animation");
            await this.beast.PlaySetupAnimation();
        }

        private async Task StartPlayerTurn()
        {
            await this.onPlayerTurnStart.Invoke();

            // Move out of any overlaps in case the beast grew
            await this.avatar.LeaveOverlap();
        }

        private async Task ResolveAvatarTurn()
        {
            Log("Phase: Resolve Avatar Turn");
            // Player-team entities get their start and end turn calls around the avatar's own turn
            // resolution.
            await Entity.StartTurnForTeam(EntityTeam.PLAYERS);
            await this.avatar.ResolveTurn();
            await Entity.EndTurnForTeam(EntityTeam.PLAYERS);
        }

        private async Task EndPlayerTurn()
        {
            await this.onPlayerTurnEnd.Invoke();
        }

        private async Task PlayBeastResolveAnimations()
        {
            Log("Phase: Resolve Beast Attack");
            await this.beast.PlayResolveAnimation();
        }

        private async Task EndBeastTurn()
        {
            // An angry beast does not drain flee. Otherwise one point is lost per beast turn,
            // which can trigger OnFlee and end the fight before EndRound.
            if (!this.beast.isAngry) await this.flee.Lose(1);
            await this.beast.EndTurn();
            await Entity.EndTurnForTeam(EntityTeam.BEAST_1);
        }

        private async Task EndRound()
        {
            await this.onRoundEnd.Invoke();
        }

        private async Task OnFightEnded()
        {
            // Handlers are unhooked before onFightEnd is raised. A half-second wait then passes
            // before the stats are copied into BattleData and the post-game scene is loaded with
            // the stored scene data.
            this.Log("Phase: END");
            this.flee.onPushedZero -= OnFlee;
            this.beast.onGoldScaleDestroyed -= OnGoldScaleDestroyed;
            this.beast.onDie -= OnBeastDie;
            this.beast.onCoreDie -= OnBeastCoreDie;
            await this.onFightEnd.Invoke(this.endCondition);
            await Await.Seconds(0.5f).ConfigureAwait(this);

            BattleData data = new BattleData()
            {
                stats = this.battleStatTracker.allStats.ToArray(),
                endCondition = this.endCondition
            };

            SceneTransitioner.I.TransitionToScene(SceneTransitioner.SceneID.POST_GAME, this.sceneData, data);
        }

        private async Task OnBeastCoreDie(Beasts.Parts.BeastCore core)
        {
            // Destroying the core refills flee to the beast's aggro, which restarts the countdown.
            this.flee.SetAmount((int)beast.stats.aggro);
        }

        private async Task OnBeastDie(BeastDeathRecord deathRecord)
        {
            EndFight(EndCondition.BEAST_DIED);
        }

        private void OnFlee(ResourceChangeRecord record)
        {
            Debug.Log(this.beast.isFirstStunTurn + " / " + this.beast.isFirstSlowTurn);
            // Even when flee is drained, the beast stays if this is its first stunned turn or its
            // first slowed turn.
            if (!this.beast.isFirstStunTurn && !this.beast.isFirstSlowTurn)
                EndFight(EndCondition.BEAST_FLEE);
        }

        private void OnGoldScaleDestroyed(Beasts.Parts.BeastScale scale)
        {
            // Each destroyed gold scale grants one action and one ammo, and shows a stamp at the
            // scale's position.
            this.avatar.actions.Gain(1);
            this.avatar.ammo.Gain(1);
            VoStampManager.I.Stamp("+1 Action!", Color.yellow, scale.transform.position, VisualSettings.I.genericStamp);
        }

        public void Log(string log)
        {
            GameManager.Log(log, LogFilter.Game);
        }
    }
}
