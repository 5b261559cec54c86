// Stand-in for ex2D (2D sprite library): atlases of named sprites, sprites showing one of them with
// colour, anchor, vertical flip and size, sprite fonts and borders, and frame animations by name with speed and
// play/pause/stop state. Nothing is drawn: the state is what the game and the host's dump read. The types are
// global, as the game's files use them without an import; two files import the namespace ex2D, which holds nothing
// they use (one placeholder type).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ex2D { internal class Placeholder { } }

public class exAtlas : ScriptableObject
{
	[Serializable]
	public class Element
	{
		public string name;
		public float width;
		public float height;
	}

	public Element[] elements = new Element[0];

	public int GetIndexByName(string name)
	{
		for (int i = 0; i < elements.Length; ++i)
			if (elements[i].name == name) return i;
		return -1;
	}
}

/// Base of everything ex2D shows: its anchor and size.
public class exPlane : MonoBehaviour
{
	public enum Anchor { MidCenter, BotLeft }

	public Anchor anchor = Anchor.MidCenter;
	public float width;
	public float height;

	// The original rebuilds its mesh here; the stand-in's state is already live.
	public virtual void Commit() { }
}

public class exSprite : exPlane
{
	public exAtlas atlas;
	public int index = -1;
	public Color color = Color.white;
	public bool vFlipped;

	/// The shown sprite's name in its atlas ("" when none).
	public string spriteName
	{
		get { return atlas != null && index >= 0 && index < atlas.elements.Length ? atlas.elements[index].name : ""; }
	}

	/// Shows sprite `index` of `atlas`, taking that sprite's size.
	public void SetSprite(exAtlas atlas, int index, bool useTextureOffset)
	{
		this.atlas = atlas;
		this.index = index;
		if (atlas != null && index >= 0 && index < atlas.elements.Length && atlas.elements[index].width > 0f)
		{
			width = atlas.elements[index].width;
			height = atlas.elements[index].height;
		}
	}

	public void VFlip() { vFlipped = !vFlipped; }
}

public class exSpriteFont : exPlane
{
	public string text = "";
	public Color topColor = Color.white;
	public Color botColor = Color.white;
}

public class exSpriteBorder : exPlane
{
	public Color color = Color.white;
}

/// A named animation: frames of one atlas, each shown frameTime seconds (at speed 1), looping.
[Serializable]
public class exSpriteAnimClip
{
	public string name;
	public exAtlas atlas;
	public int[] frames = new int[0];
	public float frameTime = 0.1f;
}

public class exSpriteAnimState
{
	public string name;
	public exSpriteAnimClip clip;
	public float speed = 1f;
	public float time;

	public exSpriteAnimState(exSpriteAnimClip clip) { this.clip = clip; name = clip.name; }
}

/// Plays its clips by name on the exSprite of its object, frame by frame in Update.
public class exSpriteAnimation : MonoBehaviour
{
	public exSpriteAnimClip[] animations = new exSpriteAnimClip[0];

	Dictionary<string, exSpriteAnimState> states;
	exSpriteAnimState current;
	bool playing, paused;
	exAtlas defaultAtlas;
	int defaultIndex = -1;
	bool defaultKept;

	public exSpriteAnimState GetAnimation(string name)
	{
		if (states == null)
		{
			states = new Dictionary<string, exSpriteAnimState>();
			foreach (exSpriteAnimClip c in animations) states[c.name] = new exSpriteAnimState(c);
		}
		exSpriteAnimState s;
		return states.TryGetValue(name, out s) ? s : null;
	}

	/// Starts the named animation from its first frame.
	public void Play(string name)
	{
		exSpriteAnimState s = GetAnimation(name);
		if (s == null) return;
		exSprite sprite = GetComponent<exSprite>();
		if (!defaultKept && sprite != null) { defaultKept = true; defaultAtlas = sprite.atlas; defaultIndex = sprite.index; }
		current = s;
		s.time = 0f;
		playing = true;
		paused = false;
		Show();
	}

	public void Pause() { paused = true; }

	/// Stops and shows the sprite it had before the first Play.
	public void Stop()
	{
		current = null;
		playing = false;
		paused = false;
		exSprite sprite = GetComponent<exSprite>();
		if (defaultKept && sprite != null) sprite.SetSprite(defaultAtlas, defaultIndex, false);
	}

	public bool IsPlaying(string name) { return current != null && current.name == name && playing && !paused; }

	public bool IsPaused(string name) { return current != null && current.name == name && paused; }

	void Update()
	{
		if (current == null || !playing || paused) return;
		current.time += Time.deltaTime * current.speed;
		Show();
	}

	void Show()
	{
		exSpriteAnimClip c = current.clip;
		if (c.frames.Length == 0) return;
		int n = c.frameTime > 0f ? (int)(current.time / c.frameTime) : 0;
		n = ((n % c.frames.Length) + c.frames.Length) % c.frames.Length;
		exSprite sprite = GetComponent<exSprite>();
		if (sprite != null && (sprite.atlas != c.atlas || sprite.index != c.frames[n])) sprite.SetSprite(c.atlas, c.frames[n], false);
	}
}
