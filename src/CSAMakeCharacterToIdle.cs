/*
 * Returns the target character to a resting state unless its state machine is in one of the three
 * 起手 states, which are left untouched.
 */
using UnityEngine;

public class CSAMakeCharacterToIdle : CutSceneAnimation {
    protected override void internalPlay() {
        var script = target.GetComponent<Character>();

        if (script.stateMachine.getStatus() == BattleStateMachine.Status.状态_起手_普攻 ||
            script.stateMachine.getStatus() == BattleStateMachine.Status.状态_起手_小招 ||
            script.stateMachine.getStatus() == BattleStateMachine.Status.状态_起手_大招) {
            //起手状态，不做处理
        }
        else {
            // Below y 0.01 it switches to 状态_闲置 and finishes here; higher up it switches to
            // 状态_浮空_下落 instead.
            if (target.transform.position.y < 0.01f) {
                script.stateMachine.changeStatusTo(BattleStateMachine.Status.状态_闲置);
                finishCallback();
            }
            else {
                script.stateMachine.changeStatusTo(BattleStateMachine.Status.状态_浮空_下落);
            }
        }
    }
}
