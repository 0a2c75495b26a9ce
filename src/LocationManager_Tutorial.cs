/*
 * Drives the tutorial as a state machine that starts in helloWorld. On every physics step,
 * FixedUpdate checks the current state. Only useQuickAttack has a check: once any training dummy
 * has lost at least 6 HP, it calls ChangeState with talkWithMentor2. The target transforms match
 * the States values one to one. The two public dialogue methods send the shared DialogueSystem to
 * the mentor or the trainer.
 */
using UnityEngine;

public class LocationManager_Tutorial : MonoBehaviour {

    /// <summary>
    /// Looked up once in Awake, so the dialogue methods need a DialogueSystem to be present in the
    /// scene by then.
    /// </summary>
    DialogueSystem DS;

    [Header("States and Targets")]
    public States currentState;
    public Transform useQuickAttackTarget;
    public Transform talkWithMentor2Target;
    public Transform useStrAttackTarget;
    public Transform killWolfsTarget;
    public Transform useRunTarget;
    public Transform goToBridgeTarget;
    public Transform useShieldTarget;
    public Transform defenceBridgeTarget;
    public Transform defenceGatesTarget;

    [Header("NPCs")]
    public NPC NPC_Mentor;
    public NPC NPC_Trainer;

    [Header("Objects")]
    public Creature[] Dummies;

    private void Awake() {
        DS = FindObjectOfType<DialogueSystem>();
        currentState = States.helloWorld;
    }

    private void FixedUpdate() {
        switch (currentState) {
            case States.helloWorld:
                break;

            case States.useQuickAttack:
                // With HP_max 20, a dummy triggers at HP_cur 14 or lower. The loop does not stop
                // after a match, so two damaged dummies call ChangeState twice in the same step.
                foreach (Creature c in Dummies)
                    if (c.HP_cur <= c.HP_max - 6)
                        ChangeState(States.talkWithMentor2);
                break;

            case States.talkWithMentor2:
                break;

            case States.useStrAttack:
                break;

            case States.killWolfs:
                break;

            case States.useRun:
                break;

            case States.goToBridge:
                break;

            case States.useShield:
                break;

            case States.defenceBridge:
                break;

            case States.defenceGates:
                break;
        }
    }

    void ChangeState(States s) {
        switch (s) {
            case States.helloWorld:
                break;

            case States.useQuickAttack:
                break;

            case States.talkWithMentor2:
                break;

            case States.useStrAttack:
                break;

            case States.killWolfs:
                break;

            case States.useRun:
                break;

            case States.goToBridge:
                break;

            case States.useShield:
                break;

            case States.defenceBridge:
                break;

            case States.defenceGates:
                break;
        }
    }

    /// <summary>
    /// The target must be set before StartDialogue so that the dialogue opens with this NPC; the
    /// trainer method below does the same.
    /// </summary>
    public void StartDialogue_Mentor() {
        DS.target = NPC_Mentor;
        DS.StartDialogue();
    }
    public void StartDialogue_Trainer() {
        DS.target = NPC_Trainer;
        DS.StartDialogue();
    }

    /// <summary>
    /// Declared in the same order as the target fields above.
    /// </summary>
    public enum States {
        helloWorld, useQuickAttack, talkWithMentor2, useStrAttack, killWolfs, useRun, goToBridge, useShield, defenceBridge, defenceGates
    }

}
