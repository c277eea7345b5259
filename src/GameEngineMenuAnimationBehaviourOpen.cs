/*
 * Animator state behaviour for a menu's open state: entering it runs the menu's open hooks and
 * clears the DidOpen parameter, and the end of playback runs the opened hooks and sets DidOpen.
 */
using UnityEngine;

public class GameEngineMenuAnimationBehaviourOpen : StateMachineBehaviour {

    bool didOpen = false;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        GameEngineMenu menu = animator.GetComponent<Menu>();
        menu._OnMenuOpen();

        didOpen = false;
        animator.SetBool("DidOpen", false);
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // normalizedTime reaches 1 when the first playthrough ends; the didOpen flag stops later
        // updates from repeating the opened call.
        if (stateInfo.normalizedTime >= 1f && didOpen == false) {
            GameEngineMenu menu = animator.GetComponent<Menu>();
            menu._OnMenuOpened();
            didOpen = true;
            animator.SetBool("DidOpen", true);
        }
    }
}
