/*
 * Keeps timed labels on screen. Each new Text adds itself to a static list, which only Init
 * empties. OnGUIDraw, called during OnGUI, draws each label with its own skin and fades it in over
 * lapse seconds of real time. For example, with lapse 2, a label 1 s old is drawn at alpha 0.5.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Text
{
	[NonSerialized]
	private static List<Text> texts = new List<Text>();

	private GUISkin skin;
	private Rect rect;
	private float lapse;
	private string text;
	private float timestamp;

	public Text(GUISkin skin, Rect rect, float lapse, string text)
	{
		this.skin = skin;
		this.rect = rect;
		this.lapse = lapse;
		this.text = text;
		timestamp = Time.realtimeSinceStartup;
		texts.Add(this);
	}

	public static void Init()
	{
		texts.Clear();
	}

	public static void OnGUIDraw()
	{
		foreach (Text text in texts)
		{
			text.Draw();
		}
	}

	public virtual float alpha
	{
		get
		{
			return lapse <= 0 ? 1 : Mathf.Clamp01((Time.realtimeSinceStartup - timestamp) / lapse);
		}
	}

	public virtual void Draw()
	{
		GUISkin priorSkin = GUI.skin;
		Color color = GUI.color;
		float priorAlpha = color.a;
		color.a = alpha;
		GUI.color = color;
		GUI.skin = skin;
		GUI.Label(rect, text);
		// The skin and alpha are restored so later GUI calls are not affected.
		GUI.skin = priorSkin;
		color.a = priorAlpha;
		GUI.color = color;
	}
}
