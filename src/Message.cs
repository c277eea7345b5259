/*
 * Animated transient UI message. On Start it applies the text, an optional score and a size
 * multiplier. Each frame it widens a reveal panel and shrinks a popped score back to normal size;
 * once the reveal is done it counts down its lifetime, collapsing its height and fading out during
 * the last closeTime seconds before destroying itself. Setting points restarts the lifetime, and a
 * linked parentMessage has its timers refreshed from this one so it stays on screen alongside it.
 */
using UnityEngine;
using UnityEngine.UI;

public class Message : MonoBehaviour
{
	public Text			labelText;
	public Text			labelScore;
	public RectTransform	panelReveal;

	[HideInInspector]
	public string		text = string.Empty;
	[HideInInspector]
	public int			value;
	[HideInInspector]
	public float		size = 1.0F;
	
	private float		_timeToLive = 2.0F;
	public float		closeTime = 0.5F;
	private float		revealTime;
	private float		panelRevealWidth;

	[HideInInspector]
	public Message		parentMessage;
	public float		timeToLiveLeft;
	public Color		flashColor;
	public float		flashTimer;
	
	private CanvasGroup	canvasGroup;
	private RectTransform	rectTransform;
	private LayoutElement	layoutElement;
	private float		initialHeight;
	
	public float timeToLive
	{
		get
		{
			return _timeToLive;
		}
		set
		{
			_timeToLive = value;
		}
	}

	void Start()
	{
		labelText.text = text + " ";

		// This value is a sentinel meaning no score: the score label is left empty.
		if( value == -66666666 )
		{
			labelScore.text = string.Empty;
		}
		else
		{
			labelScore.text = value.ToString();
		}

		labelText.fontSize = (int)( labelText.fontSize * size );
		labelScore.fontSize = (int)( labelScore.fontSize * size );
		canvasGroup = GetComponent<CanvasGroup>();
		layoutElement = GetComponent<LayoutElement>();
		rectTransform = GetComponent<RectTransform>();
		layoutElement.minHeight = (int)( layoutElement.minHeight * size );
		layoutElement.preferredHeight = (int)( layoutElement.minHeight * size );
		rectTransform.SetSizeWithCurrentAnchors( RectTransform.Axis.Vertical, rectTransform.rect.height * size );
		// The full width is captured before the panel collapses to 0, so Update can grow it back
		// to that width.
		panelRevealWidth = panelReveal.rect.width;
		revealTime = 0.0F;
		panelReveal.SetSizeWithCurrentAnchors( RectTransform.Axis.Horizontal, 0.0F );
		labelScore.transform.localScale = new Vector3( 1.2F, 1.2F, 1.2F );
		timeToLiveLeft = timeToLive;
		initialHeight = layoutElement.minHeight;

		// Restarts the parent's reveal clock and gives it this message's full lifetime.
		if( parentMessage != null )
		{
			parentMessage.revealTime = revealTime;
			parentMessage.timeToLiveLeft = timeToLive;
		}
	}

	void Update()
	{
		revealTime += Time.deltaTime;

		if( revealTime > 1.0F )
		{
			revealTime = 1.0F;
		}

		Vector3 scale = labelScore.transform.localScale;

		if( scale.x > 1.0F )
		{
			scale.x -= Time.deltaTime;

			if( scale.x < 1.0F )
			{
				scale.x = 1.0F;
			}

			labelScore.transform.localScale = new Vector3( scale.x, scale.x, scale.x );
		}

		// The lerp runs from the current width with a rising t, so the panel opens quickly and
		// slows near full width.
		float newWidth = Mathf.Lerp( panelReveal.rect.width, panelRevealWidth, revealTime );
		panelReveal.SetSizeWithCurrentAnchors( RectTransform.Axis.Horizontal, newWidth );

		if( revealTime >= 1.0F )
		{
			timeToLiveLeft -= Time.deltaTime;

			// During the closing window, height and alpha scale linearly. For example, with
			// closeTime 0.5 and 0.25 s left, both are at half.
			if( timeToLiveLeft <= closeTime )
			{
				float newHeight = Mathf.Lerp( 0.0F, initialHeight, timeToLiveLeft / closeTime );
				layoutElement.minHeight = (int)( newHeight );
				layoutElement.preferredHeight = (int)( newHeight );
				rectTransform.SetSizeWithCurrentAnchors( RectTransform.Axis.Vertical, newHeight );
				canvasGroup.alpha = Mathf.Lerp( 0.0F, 1.0F, timeToLiveLeft / closeTime );
			}
			else if( canvasGroup.alpha < 1.0F )
			{
				layoutElement.minHeight = (int)( initialHeight );
				layoutElement.preferredHeight = (int)( initialHeight );
				rectTransform.SetSizeWithCurrentAnchors( RectTransform.Axis.Vertical, initialHeight );
				canvasGroup.alpha = 1.0F;
			}

			if( timeToLiveLeft <= 0.0F )
			{
				Destroy( gameObject );
			}
		}

		if( flashColor != Color.clear )
		{
			flashTimer += Time.deltaTime;
			// The text swings between white and flashColor on a sine wave, with one full cycle
			// about every 0.785 s (2π / 8).
			labelText.color = Color.Lerp( Color.white, flashColor, 0.5F + Mathf.Sin( flashTimer * 8 ) * 0.5F );
		}
	}

	public void SetText( string text_ )
	{
		// Appends the same trailing space that Start adds.
		text = text_ + " ";
		labelText.text = text;
	}
	
	public void AddPoints( int points_ )
	{
		SetPoints( value + points_ );
	}
	
	public void SetPoints( int points_ )
	{
		value = points_;
		labelScore.text = value.ToString();
		// The score pops back to 1.2x scale, and Update shrinks it to 1x over 0.2 s.
		labelScore.transform.localScale = new Vector3( 1.2F, 1.2F, 1.2F );
		timeToLiveLeft = timeToLive;
		
		if( parentMessage != null )
		{
			parentMessage.timeToLiveLeft = timeToLiveLeft;
		}
	}
}
