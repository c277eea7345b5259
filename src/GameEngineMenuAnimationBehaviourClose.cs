/*
 * Animator state behaviour for a menu's close state: entering it runs the menu's close hooks, and
 * leaving it runs the closed hooks, which deactivate the menu.
 */
using UnityEngine;

public class GameEngineMenuAnimationBehaviourClose : StateMachineBehaviour {

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        GameEngineMenu menu = animator.GetComponent<Menu>();
        menu._OnMenuClose();
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        GameEngineMenu menu = animator.GetComponent<Menu>();
        menu._OnMenuClosed();
    }
}
