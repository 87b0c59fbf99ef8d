/*
 * Exception that carries the EndCondition which ended a fight, with a fixed message.
 */
using System;
using UnityEngine;

namespace BeastBreaker
{
    public class FightCompleteException : Exception
    {
        public EndCondition endCondition;

        public FightCompleteException(EndCondition endCondition) : base("BeastBreaker Fight Complete") 
        {
            this.endCondition = endCondition;
        }
    }
}
