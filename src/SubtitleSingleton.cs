/*
 * Shows queued subtitles one at a time and keeps an optional running log of remembered lines.
 * enqueueSubtitle adds to a first-in, first-out queue and starts a display only when none is
 * showing; each display shows its text for its duration, hides the panel, then pulls the next
 * entry, so the queue drains in order. Instance points to the most recently awakened component and
 * is cleared only when that same one is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class SubtitleSingleton : MonoBehaviour
{	
	private static SubtitleSingleton _instance;
	public static SubtitleSingleton Instance
	{
		get
		{
			return _instance;
		}
	}
	
	public Text subtitleTextParent;
	public Text subtitleTextChild;
	public Graphic colorGraphic;
	public Text lastSubtitleText;

	public string [] titles = new string [] { };

	private SubtitleSingleton() {}

	void Awake()
	{
		_instance = this;
		setSubtitlesActive( false );
		clearRememberedText();
	}

	void OnDestroy()
	{
		if( _instance == this )
		{
			_instance = null;
		}
	}

	public void clearRememberedText()
	{
		if( lastSubtitleText != null )
		{
			lastSubtitleText.text = string.Empty;
		}
	}
	
	public struct Subtitle
	{
		public Subtitle( string text, float duration, Color color, bool remember )
		{
			this.text = text;
			this.duration = duration;
			this.color = color;
			this.remember = remember;
		}

		public string text;
		public float duration;
		public Color color;
		public bool remember;
	}
	private Queue<Subtitle> subtitleQueue = new Queue<Subtitle>();
	
	public void enqueueSubtitle( string text, float duration, Color color, bool remember )
	{
		subtitleQueue.Enqueue( new Subtitle( text, duration, color, remember ) );
		evaluateSubtitleState();
	}
	
	/// <summary>
	/// Keeps a second display coroutine from starting while one is showing; written only through
	/// setSubtitlesActive.
	/// </summary>
	private bool subtitlesActive = false;
	private void evaluateSubtitleState()
	{
		if( !subtitlesActive && subtitleQueue.Count > 0 )
		{
			StartCoroutine( displaySubtitle( subtitleQueue.Dequeue() ) );
		}
	}
	
	private IEnumerator displaySubtitle( Subtitle subtitle )
	{
		setSubtitlesActive( true );
		
		subtitleTextParent.text = subtitle.text;
		subtitleTextChild.text = subtitle.text;
		colorGraphic.color = subtitle.color;
		if( lastSubtitleText != null && subtitle.remember )
		{
			// An empty log first gets a random entry from titles, so the first remembered line
			// goes below that title on a new line.
			if (lastSubtitleText.text.Length == 0 && titles.Length > 0) {
				lastSubtitleText.text += titles [Random.Range (0, titles.Length)];
			}
			if( lastSubtitleText.text.Length > 0 )
			{
                lastSubtitleText.text += "\n";
			}
			lastSubtitleText.text += subtitle.text;
		}
		yield return new WaitForSeconds( subtitle.duration );
		
		setSubtitlesActive( false );
		
		evaluateSubtitleState();
	}

	private void setSubtitlesActive( bool active )
	{
		subtitlesActive = active;
		subtitleTextParent.gameObject.SetActive( active );
	}
}
