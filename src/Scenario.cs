/*
 * Plays a scripted exchange between two characters and tracks progress through an ordered list of
 * goals. A caller looks up an action-response pair with findInteraction, which matches on action
 * type and name and falls back to a default pair, then hands the pair to performInteraction. That
 * starts a coroutine which plays each expression of the action on the actor, checks the next goal,
 * then plays each expression of the response on the subject, waiting for the given delays between
 * steps. At the end it turns a one-shot translation mode off, fires the callback and destroys any
 * cleanup objects attached to the pair.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/* ==================================================================================
    Usage:
	1 - Create multiple ActionContainers for 'Prompt' or 'Response'.
	2 - In each of those ActionContainers, lie the following 3 InteractionActions
		-David is always Prompt, and Eve is Response. But could be opposite.
		1 - David says something, saying Hello. Most basic expression you would use.
		2 - Eve reacts to David saying Hello. 
		3 - David continues on.
	
	1 - Set Eve's InteractionPairList with ActionContainers in List.
		-Eve's Actor is 'Response'.
	2 - Set David to do basic interactions with each ActionContainer in his InteractionContainerList.
		-David must have 'Scenario' compent added to him.
		-David's Actor is 'Prompt'.	
==================================================================================*/

public class Scenario : MonoBehaviour
{
	/// <summary>
	/// Invoked by the interaction coroutine after the end delay, before the pair's cleanup objects
	/// are destroyed.
	/// </summary>
	public delegate void Callback();

	/// <summary>
	/// Controls whether the untranslated text is placed in parentheses ahead of each subtitle
	/// suffix; ShowOnce lasts for one interaction, after which the coroutine sets the mode to Hide.
	/// </summary>
	public enum TranslationDisplayMode
	{
		ShowAlways,
		ShowOnce,
		Hide,
	};

	[System.Serializable]
	public struct ActionResponsePair
	{
		public InteractionAction action;
		public InteractionResponse response;

		/// <summary>
		/// ScriptableObjects tied to this pair, destroyed by cleanup at the end of the interaction
		/// coroutine; the list is created on the first add.
		/// </summary>
		private System.Collections.Generic.List<ScriptableObject> cleanupObjs;
		public void addCleanupObj( ScriptableObject obj )
		{
			if( cleanupObjs == null )
			{
				cleanupObjs = new System.Collections.Generic.List<ScriptableObject>();
			}
			cleanupObjs.Add( obj );
		}

		/// <summary>
		/// Skips null entries and does nothing if no object was ever added.
		/// </summary>
		public void cleanup()
		{
			if( cleanupObjs == null )
			{
				return;
			}

			for( int i = 0; i < cleanupObjs.Count; i++ )
			{
				if( cleanupObjs[ i ] != null )
				{
					Destroy( cleanupObjs[ i ] );
				}
			}
		}
	}

	[System.Serializable]
	public struct Goal
	{
		public InteractionAction trigger;
		public GameObject spawnObject;

		/// <summary>
		/// A goal counts as reached only when the action compares equal to its trigger with ==, not
		/// by matching type or name.
		/// </summary>
		public bool isReached( InteractionAction action )
		{
			return trigger == action;
		}

		/// <summary>
		/// A goal without a spawn object still counts as reached; only the instantiation is
		/// skipped.
		/// </summary>
		public void reachGoal()
		{
			if( spawnObject != null )
			{
				Instantiate( spawnObject );
			}
		}
	}
	
	//this is the default response if no matching action was found
	public ActionResponsePair fallbackInteraction;
	/// <summary>
	/// Searched in order by findInteraction; Awake only logs repeated actions, so duplicates stay
	/// and the first one wins.
	/// </summary>
	public ActionResponsePair[] responseList = new ActionResponsePair[ 0 ];
	/// <summary>
	/// Responses listed here are still played, but with the remember flag false, so they are kept
	/// out of the remembered subtitle log.
	/// </summary>
	public InteractionResponse[] ignoreSubtitleResponses = new InteractionResponse[ 0 ];

	public Goal[] goals = new Goal[ 0 ];
	/// <summary>
	/// Index of the next goal to check, so goals are reached strictly in array order: goal 1 cannot
	/// be reached before goal 0, even if its trigger plays first.
	/// </summary>
	private int completedGoals = 0;

	public TranslationDisplayMode translationDisplayMode = TranslationDisplayMode.Hide;
	
	/// <summary>
	/// Each pair is compared once (i &lt; j), so one action at indices 0, 1 and 2 logs three
	/// errors: (0,1), (0,2) and (1,2).
	/// </summary>
	private void Awake()
	{
		for( int i = 0; i < responseList.Length; i++ )
		{
			for( int j = i + 1; j < responseList.Length; j++ )
			{
				if( responseList[ i ].action == responseList[ j ].action )
				{
					Debug.LogError( "Usage: InteractionActions in response list must be unique: " + responseList[ j ].action + " at index " + j + " already exists at index " + i );
				}
			}
		}
	}
	
	/// <summary>
	/// Linear search for the first entry whose action matches both type and name; an empty list or
	/// no match returns fallbackInteraction.
	/// </summary>
	public ActionResponsePair findInteraction( InteractionAction.ActionType actionType, string actionName )
	{
		for ( int i=0; i<responseList.Length; i++)
		{
			if( responseList[ i ].action.actionType == actionType && responseList[ i ].action.actionName == actionName )
			{
				return responseList[ i ];
			}
		}
		
		return fallbackInteraction;
	}

	/// <summary>
	/// Clears the remembered subtitle log so each interaction's log starts empty; the coroutine
	/// runs on this component, so deactivating or destroying its GameObject stops playback before
	/// the callback.
	/// </summary>
	public void performInteraction( ActionResponsePair interaction, ActionCharacter actor, ActionCharacter subject, Callback actionDoneCallback = null, float beginDelay = 0.0f, float messageDelay = 0.0f, float responseDelay = 0.0f, float endDelay = 0.0f )
	{
		if( SubtitleSingleton.Instance != null )
		{
			SubtitleSingleton.Instance.clearRememberedText();
		}

		StartCoroutine( performInteractionInternal( interaction, actor, subject, actionDoneCallback, beginDelay, messageDelay, responseDelay, endDelay ) );
	}

	private IEnumerator performInteractionInternal( ActionResponsePair interaction, ActionCharacter actor, ActionCharacter subject, Scenario.Callback actionDoneCallback, float beginDelay, float messageDelay, float responseDelay, float endDelay )
	{
		// Defer so scenarios that call destroyScenario at the end don't instantly destroy past interactions' cleanup objects
		yield return null;

		if( beginDelay > 0.0f )
		{
			yield return new WaitForSeconds( beginDelay );
		}

		// The action part is skipped when the action or actor is null; the response part below is
		// checked on its own.
		if ((interaction.action != null) && (actor != null))
		{
			for( int i = 0; i < interaction.action.expressions.Length; i++ )
			{
				InteractionAction.Expression expression = interaction.action.expressions[ i ];

				// With Hide the suffix is only the expression's subtitleSuffix; otherwise it is
				// "(" + untranslated message + ") " followed by subtitleSuffix.
				string suffix = ( translationDisplayMode == TranslationDisplayMode.Hide ? string.Empty : "(" + AlienLanguageWord.getNonTranslatedMessage( expression.readMessage ) + ") " ) + expression.subtitleSuffix;

				// The fourth argument is true only for the last expression; the actor always
				// passes false where the response passes alienRememberSubtitles.
				float sayMessageDuration = actor.sayAlienMessage( expression.characterActionPackage.mood, AlienLanguageWord.getMessage( expression.readMessage ), suffix, ( i == ( interaction.action.expressions.Length - 1 ) ), false );
				float performActionDuration = actor.performAction( expression.characterActionPackage );

				// Waits for the longer of speech and action, e.g. 2.0 s of speech and a 1.5 s
				// action wait 2.0 s.
				yield return new WaitForSeconds( Mathf.Max( sayMessageDuration, performActionDuration ) );

				// An expression with no words returns the speaker to its default animation once
				// the wait is over.
				if( expression.readMessage.Length == 0 )
				{
					actor.playDefaultAnimation();
				}

				// messageDelay goes only between expressions, never after the last one.
				if( ( i < interaction.action.expressions.Length - 1 ) && (messageDelay > 0.0f) )
				{
					yield return new WaitForSeconds( messageDelay );
				}
			}

			// Goals are checked after the action plays and before the response, and only when an
			// action was actually performed.
			checkNextGoal( interaction.action );

			// The response delay is spent only if a response is going to play.
			if( responseDelay > 0.0f && interaction.response != null && subject != null )
			{
				yield return new WaitForSeconds( responseDelay );
			}
		}

		if ((interaction.response != null) && (subject != null))
		{
			bool alienRememberSubtitles = true;
			// The loop keeps going after a match, which does not change the result.
			for( int t = 0; t < ignoreSubtitleResponses.Length; t++ )
			{
				if( interaction.response == ignoreSubtitleResponses[ t ] )
				{
					alienRememberSubtitles = false;
				}
			}

			for( int i = 0; i < interaction.response.expressions.Length; i++ )
			{
				InteractionAction.Expression expression = interaction.response.expressions[ i ];

				string suffix = ( translationDisplayMode == TranslationDisplayMode.Hide ? string.Empty : "(" + AlienLanguageWord.getNonTranslatedMessage( expression.readMessage ) + ") ") + expression.subtitleSuffix;

				float sayMessageDuration = subject.sayAlienMessage( expression.characterActionPackage.mood, AlienLanguageWord.getMessage( expression.readMessage ), suffix, ( i == ( interaction.response.expressions.Length - 1 ) ), alienRememberSubtitles );
				float performActionDuration = subject.performAction( expression.characterActionPackage );

				yield return new WaitForSeconds( Mathf.Max( sayMessageDuration, performActionDuration ) );

				if( expression.readMessage.Length == 0 )
				{
					subject.playDefaultAnimation();
				}

				if( ( i < interaction.response.expressions.Length - 1 ) && ( messageDelay > 0.0f ) )
				{
					yield return new WaitForSeconds( messageDelay );
				}
			}
		}

		if( endDelay > 0.0f )
		{
			yield return new WaitForSeconds( endDelay );
		}

		// Runs whether or not the action or response played, so ShowOnce covers exactly one call.
		if( translationDisplayMode == TranslationDisplayMode.ShowOnce )
		{
			translationDisplayMode = TranslationDisplayMode.Hide;
		}

		if( actionDoneCallback != null )
		{
			actionDoneCallback();
		}

		// Runs after the callback, so the callback can still use the pair's cleanup objects.
		interaction.cleanup();
	}

	private void checkNextGoal( InteractionAction actionTaken )
	{
		if( completedGoals < goals.Length )
		{
			if( goals[ completedGoals ].isReached( actionTaken ) )
			{
				goals[ completedGoals ].reachGoal();
				completedGoals++;
			}
		}
	}
}
