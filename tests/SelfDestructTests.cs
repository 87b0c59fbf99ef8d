/*
 * Checks that a SelfDestruct copied from a prefab under an inactive parent keeps its 0.5 second
 * timer, destroys itself once that time has run, and leaves the prefab alive.
 */
using BeastBreaker;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class SelfDestructTests
    {
        [Fact]
        public void CopyOfPrefabDestroysItselfAfterItsTime()
        {
            EngineLoop.Reset();
            var prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            var prefab = new GameObject("Spark");
            prefab.transform.SetParent(prefabs.transform);
            prefab.AddComponent<SelfDestruct>().selfDestructTime = 0.5f;

            SelfDestruct copy = Object.Instantiate(prefab.GetComponent<SelfDestruct>());
            Assert.Equal(0.5f, copy.selfDestructTime);

            // After 0.4 seconds the copy is still short of its 0.5, so it lives; 0.2 more makes
            // 0.6 and it is gone.
            EngineLoop.RunSeconds(0.4f);
            Assert.True(copy);
            EngineLoop.RunSeconds(0.2f);
            Assert.False(copy);
            Assert.True(prefab);
        }
    }
}
