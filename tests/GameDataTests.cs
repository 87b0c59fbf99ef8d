using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BeastBreaker;
using BeastBreaker.Battle;
using BeastBreaker.Resources;
using TMPro;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class GameDataTests
    {
        private static void SetField(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }

        [Fact]
        public void FightOverShowsTheAlertOfEachEnd()
        {
            EngineLoop.Reset();
            var view = new GameObject("FightOver").AddComponent<FightOverView>();
            GameObject[] alerts = new[] { "diedAlertView", "rampageAlertView", "beastDefeated" }.Select(field =>
            {
                var go = new GameObject(field);
                go.SetActive(false);
                var alert = go.AddComponent<TextAlertView>();
                alert.textField = go.AddComponent<TextMeshProUGUI>();
                alert.sizeCurve = alert.alphaCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0));
                SetField(view, field, alert);
                return go;
            }).ToArray();
            Assert.Equal(0f, view.GetComponent<CanvasGroup>().alpha);

            EndCondition[] ends = { EndCondition.PLAYER_DIED, EndCondition.BEAST_FLEE, EndCondition.BEAST_DIED };
            for (int i = 0; i < ends.Length; i++)
            {
                view.Show(ends[i]);
                Assert.Equal(new[] { i }, Enumerable.Range(0, 3).Where(a => alerts[a].activeSelf));
                EngineLoop.RunSeconds(0.5f);
                Assert.False(alerts[i].activeSelf);
            }
            Assert.Equal(1f, view.GetComponent<CanvasGroup>().alpha);
            Assert.True(view.GetComponent<CanvasGroup>().blocksRaycasts);
        }

        [Fact]
        public void ResourceViewFollowsOnlyItsCurrentResource()
        {
            EngineLoop.Reset();
            var view = new GameObject("Charge").AddComponent<ResourceView>();
            view.text = view.gameObject.AddComponent<TextMeshProUGUI>();
            var charge = new Resource(2, 5);
            var cost = new Resource(3);

            view.SetResource(charge);
            charge.Gain(9);
            Assert.Equal("5/5", view.text.text);
            view.SetResource(cost);
            charge.Lose(4);
            cost.Lose(1);
            Assert.Equal("2", view.text.text);
            view.SetResource(null);
            cost.Gain();
            Assert.Equal("", view.text.text);
        }
    }
}
