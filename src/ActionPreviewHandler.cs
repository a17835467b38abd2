/*
 * Builds the row of action preview cards for a scenario and lines a title up with them.
 * setupActionPreview first destroys the previous cards. It then creates one card for each action
 * that has a display image, assigns resting points in order, and gives every card the same show
 * pose and audio player. Finally the title is moved along titleAxis to just beyond the farthest
 * card.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActionPreviewHandler : MonoBehaviour {

    public Transform showPose;
    public ActionPreview actionPrefab;
    public PlayRandomAudioClip actionPrefabAudio;

    /// <summary>
    /// Resting points, used in order; at least one entry is needed, and any cards past the last
    /// point share that last point.
    /// </summary>
    public Transform[] points = new Transform[0];
    int currentPointIndex = 0;

    public Vector3 actionPreviewRotation = Vector3.zero;

    public Transform title;
    public Transform titleAxis;
    public float titleAxisOffset = 0;
    
    List<ActionPreview> currentActions = new List<ActionPreview>();
    PlayRandomAudioClip audioPlayer;

    public void setupActionPreview(Scenario.ActionResponsePair[] actions)
    {
        clear();

        Quaternion rot = Quaternion.Euler(actionPreviewRotation);
        Vector3 axisFwd = titleAxis != null ? titleAxis.forward : Vector3.forward;
        float axisMax = float.NegativeInfinity;

        // One audio player, made on the first batch, is shared by all previews and is not
        // destroyed by clear().
        if (audioPlayer == null) { audioPlayer = Instantiate(actionPrefabAudio); }

        for (int i = 0; i < actions.Length; ++i)
        {
            InteractionAction action = actions[i].action;
            // An action without an image gets no card and uses up no point.
            if (action.displayImage == null) { continue; }

            ActionPreview instance = Instantiate(actionPrefab);
            instance.setupDisplay(action.actionName, action.displayImage);
            instance.audioPlayer = audioPlayer;
            // With three points, for example, a fourth card reuses points[2].
            Transform point = points[Mathf.Clamp(currentPointIndex++, 0, points.Length - 1)];
            Vector3 pointPos = point.position;
            instance.setupPosition(point.position, point.rotation * rot, showPose.position, showPose.rotation);
            currentActions.Add(instance);

            // align title position to actions
            float axisDist = Vector3.Dot(axisFwd, pointPos);
            if (axisMax < axisDist)
            {
                axisMax = axisDist;
            }
        }

        // align title
        if (title != null)
        {
            if (titleAxis != null && currentActions.Count > 0)
            {
                float currentAxisPos = Vector3.Dot(axisFwd, titleAxis.position);
                // Moves the title along the axis so that its projection equals the farthest card's
                // projection plus the offset. For example, with the axis at 2, the farthest card
                // at 5 and an offset of 1, the title moves 4 units to reach 6.
                title.position = titleAxis.position + (axisMax - currentAxisPos + titleAxisOffset) * axisFwd;
                title.gameObject.SetActive(true);
            }
            else
            {
                title.gameObject.SetActive(false);
            }
        }
    }

    public void clear()
    {
        for (int i = 0; i < currentActions.Count; ++i)
        {
            Destroy(currentActions[i].gameObject);
        }
        currentActions.Clear();
        // The next batch starts again at the first point.
        currentPointIndex = 0;
    }
}
