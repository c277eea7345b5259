/*
 * On entering the sub-state machine, sets the animator integer parameterName to pick an idle
 * variant, giving holding the ball priority over a concentrated goalkeeper.
 */
using System;
using UnityEngine;

public class IdleStateMachineBehaviour : StateMachineBehaviour
{
	public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
	{
		Stick stick = animator.GetComponent<Stick>();
		if (stick != null && stick.holdingBall)
		{
			animator.SetInteger(this.parameterName, 8);
		}
		else if (stick != null && stick.role == Game.Role.Goal && stick.IsConcentrated())
		{
			animator.SetInteger(this.parameterName, 9);
		}
		else
		{
			// Only the length of states is used: the value is a random index from 0 up to
			// states.Length - 1, because the integer Range excludes its upper bound. An empty
			// array gives 0.
			animator.SetInteger(this.parameterName, UnityEngine.Random.Range(0, this.states.Length));
		}
	}

	public string parameterName;

	public int[] states;
}
