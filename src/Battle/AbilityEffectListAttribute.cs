/*
 * An attribute holding a single interface Type, given to its constructor and exposed as a readonly
 * field.
 */
using System;

namespace BeastBreaker.Battle
{
	public class AbilityEffectListAttribute : Attribute
	{
		public readonly Type interfaceType;

		public AbilityEffectListAttribute(Type interfaceType) => this.interfaceType = interfaceType;
	}
}
