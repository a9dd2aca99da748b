// Stand-in for the NGUI user interface kit: widgets hold their text and values; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
}

public class UISlider : UIWidget
{
	public float value;
}

/// <summary>Runs the click actions the level gave it, only while enabled.</summary>
public class UIButton : UIWidget
{
	public bool isEnabled = true;
	public List<Action> onClick = new List<Action>();

	void OnClick()
	{
		if (!isEnabled) return;
		foreach (Action action in onClick.ToArray()) action();
	}
}

/// <summary>Moves its object between from and to over duration seconds of real time, paused or not.</summary>
public class TweenPosition : MonoBehaviour
{
	public Vector3 from;
	public Vector3 to;
	public float duration = 0.3f;
	float factor;
	int direction;

	public void PlayForward() { direction = 1; }
	public void PlayReverse() { direction = -1; }

	void Update()
	{
		if (direction == 0) return;
		factor = Mathf.Clamp01(factor + direction * Time.unscaledDeltaTime / duration);
		transform.localPosition = Vector3.Lerp(from, to, factor);
		if (factor == 0 || factor == 1) direction = 0;
	}
}
