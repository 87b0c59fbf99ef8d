/*
 * Declares a plain class with no members, not a Unity component.
 */
using UnityEngine;
using Vo;
using BeastBreaker.Beasts.Parts;

namespace BeastBreaker.Beasts
{
	public class BeastPartState
	{
	}
}
