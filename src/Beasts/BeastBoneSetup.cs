/*
 * Declares an empty component with no fields or behavior.
 */
using UnityEngine;
using Vo;

namespace BeastBreaker.Beasts
{
	public class BeastBoneSetup : MonoBehaviour
	{
		
	}
}
