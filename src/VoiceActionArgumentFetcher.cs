/*
 * Base for components that supply a string argument for a voice action on request.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class VoiceActionArgumentFetcher : MonoBehaviour
{
	public abstract string fetchArgument();
}
