/*
 * Data asset listing the expressions a character uses in response to an action.
 */
using UnityEngine;

[CreateAssetMenu]
public class InteractionResponse : ScriptableObject {

    public InteractionAction.Expression[] expressions = new InteractionAction.Expression[0];

}
