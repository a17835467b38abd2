/*
 * Shows one action card, a label and a sprite, that glides between a resting pose and a shared
 * show pose. setupPosition stores both poses and places the card at rest. setState picks the
 * target and plays a random sound when the card heads to the show pose. Update moves t toward 0 or
 * 1 at transitionSpeed per second and poses moveTransform by the curve-eased value.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActionPreview : MonoBehaviour
{

    public Text nameLabel;
    public Image image;

    public Transform moveTransform;
    public PlayRandomAudioClip audioPlayer;

    public AnimationCurve transitionCurve;
    
    public string namePrefix = string.Empty;
    public string nameSuffix = string.Empty;

    public float transitionSpeed = 1;

    Transform trans;
    /// <summary>
    /// Blend factor clamped to 0..1, where 0 is the resting pose and 1 is the show pose.
    /// </summary>
    float t;

    Vector3 orgPos = Vector3.zero;
    Quaternion orgRot = Quaternion.identity;
    Vector3 showPos = Vector3.zero;
    Quaternion showRot = Quaternion.identity;

    bool isOrgPos = true;

    void Update()
    {
        if (isOrgPos)
        {
            t -= Time.deltaTime * transitionSpeed;
        }
        else
        {
            t += Time.deltaTime * transitionSpeed;
        }
        t = Mathf.Clamp01(t);

        updatePose();
    }

    void updatePose()
    {
        float f = transitionCurve.Evaluate(t);
        moveTransform.position = Vector3.Lerp(orgPos, showPos, f);
        moveTransform.rotation = Quaternion.Slerp(orgRot, showRot, f);
    }

    public void setupDisplay(string name, Sprite image)
    {
        nameLabel.text = namePrefix + name + nameSuffix;
        this.image.overrideSprite = image;
    }

    public void setupPosition(Vector3 orgPos, Quaternion orgRot, Vector3 showPos, Quaternion showRot)
    {
        this.orgPos = orgPos;
        this.orgRot = orgRot;
        this.showPos = showPos;
        this.showRot = showRot;
        trans = transform;
        trans.position = orgPos;
        trans.rotation = orgRot;
        moveTransform.position = orgPos;
        moveTransform.rotation = orgRot;
    }

    public void setState(bool toOrgPos)
    {
        isOrgPos = toOrgPos;
        // The sound plays only when the card moves toward the show pose.
        if (!toOrgPos && audioPlayer)
        {
            audioPlayer.playRandomClip();
        }
    }
}
