/*
 * Shows a text at full opacity for showTime seconds after each show call, then fades the canvas
 * group to transparent over fadeTime seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextFader : MonoBehaviour
{
	public CanvasGroup canvasGroup;

	public Text[] texts = new Text[] { };
	public Graphic[] colorGraphics = new Graphic[] { };

	public float showTime = 1.0f;
	public float fadeTime = 1.0f;
	
	/// <summary>
	/// Starting far in the past keeps the group faded out until show is first called.
	/// </summary>
	private float fadeStart = -1000.0f;

	void Update()
	{
		float alpha;

		if( Time.time - fadeStart < showTime )
		{
			alpha = 1.0f;
		}
		else
		{
			// E.g. showTime 1 and fadeTime 1, 1.5 s after show: 1 - 0.5 gives alpha 0.5.
			alpha = 1.0f - Mathf.Clamp01( (Time.time - fadeStart - showTime) / fadeTime );
		}

		canvasGroup.alpha = alpha;
	}
	
	public void show( string text, Color color )
	{
		fadeStart = Time.time;

		for( int i = 0; i < texts.Length; i++ )
		{
			texts[ i ].text = text;
		}

		for( int i = 0; i < colorGraphics.Length; i++ )
		{
			colorGraphics[ i ].color = color;
		}
	}
}
