/*
 * Component that holds a list of 2D spawn positions, which can be grown with new entries and
 * sampled at random through the PickRandom extension.
 */
using System.Collections.Generic;
using UnityEngine;
using Vo;


namespace BeastBreaker.Beasts
{
    public class AvatarSpawnPoints : MonoBehaviour
    {

        #region Serialized

        public List<Vector2> points = new List<Vector2>();

        #endregion


        #region PublicMethods

        public void CreateSpawnPoint()
        {
            // A new point starts at the origin and stays there until it is edited.
            points.Add(Vector2.zero);
        }

        /// <summary>
        /// Grabs a random spawn point.
        /// </summary>
        public Vector2 GetRandom()
        {
            return points.PickRandom();
        }


        #endregion

    }
}
