/*
 * On entering a sub-state machine, sets an integer Animator parameter to a random entry of
 * stateIDArray, or to 0 when the array is empty.
 */
using UnityEngine;

public class RandomAnimBehaviour : StateMachineBehaviour
{
    public string parameterName = "ActiveSkillAnimID";
    public int[] stateIDArray = new int[] { 0, 1, 2 };

    public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
    {
        if (stateIDArray.Length <= 0)
        {
            animator.SetInteger(parameterName, 0);
            return;
        }

        // The integer Random.Range excludes its upper bound, so three entries give indices 0 to 2.
        int randomIndex = Random.Range(0, stateIDArray.Length);
        animator.SetInteger(parameterName, stateIDArray[randomIndex]);
    }
}
