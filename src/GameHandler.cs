/*
 * Links the scenario, camera and previews, and lets only one interaction run at a time. Update
 * points the camera at the desk only while no mic is held, no dictation is underway and no action
 * is running. performInteraction sets actionInProgress and passes the scenario a callback that
 * clears it, so later calls return false until that callback runs.
 */
using UnityEngine;

public class GameHandler : MonoBehaviour {

    public Scenario currentScenario;

    public CameraFocus cameraFocus;
    public ActionPreviewHandler previewHandler;

    public ActionCharacter actor;
    public ActionCharacter subject;

    public float interactionBeginDelay = 0;
    public float interactionMessageDelay = 0;
    public float interactionResponseDelay = 0;
    public float interactionEndDelay = 0;

    public bool previewOnStart = true;
    /// <summary>
    /// Set by PlayerVoiceController while a mic key is down.
    /// </summary>
    [HideInInspector]
    public bool micIsHeld = false;
    /// <summary>
    /// Set by PlayerVoiceController between the first hypothesis and the final result.
    /// </summary>
    [HideInInspector]
    public bool dictationInProgress = false;
    bool actionInProgress = false;

    void Start()
    {
        if (previewHandler != null && previewOnStart)
        {
            previewHandler.setupActionPreview(currentScenario.responseList);
        }
    }

    void Update()
    {
        if (cameraFocus != null)
        {
            cameraFocus.setState(shouldWatchDesk(), false);
        }
    }

    public Scenario getCurrentScenario()
    {
        return currentScenario;
    }

    public bool shouldWatchDesk()
    {
        return !micIsHeld && !dictationInProgress && canPerformAction();
    }

    public bool canPerformAction()
    {
        return !actionInProgress;
    }

    public bool performInteraction(Scenario.ActionResponsePair interaction)
    {
        if (!canPerformAction())
        {
            return false;
        }
        actionInProgress = true;
        getCurrentScenario().performInteraction(interaction, actor, subject, delegate
        {
            actionInProgress = false;
        }, interactionBeginDelay, interactionMessageDelay, interactionResponseDelay, interactionEndDelay);
        return true;
    }
}
