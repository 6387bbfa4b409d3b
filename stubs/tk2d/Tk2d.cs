// Stand-in for 2D Toolkit (tk2dSprite, tk2dClippedSprite, tk2dSpriteAnimator): sprites are
// known by name only (the art is blank, one fixed size), ids are shared by all sprites, and the
// animator steps a clip's frames on game time, raising the frames' events.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteDefinition
{
	public string name;
}

public class tk2dBaseSprite : MonoBehaviour
{
	/// <summary>Size of the blank placeholder art, in world units at scale one.</summary>
	public const float ArtSize = 100f;
	static readonly List<string> names = new List<string>();

	public string spriteName = string.Empty;
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;

	public int spriteId
	{
		get
		{
			if (!names.Contains(spriteName)) names.Add(spriteName);
			return names.IndexOf(spriteName);
		}
		set { spriteName = names[value]; }
	}

	public void SetSprite(string name) { spriteName = name; }
	public tk2dSpriteDefinition GetCurrentSpriteDef() { return new tk2dSpriteDefinition { name = spriteName }; }
	public Bounds GetUntrimmedBounds()
	{
		return new Bounds(Vector3.zero, new Vector3(ArtSize * Math.Abs(scale.x), ArtSize * Math.Abs(scale.y), 0));
	}
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dClippedSprite : tk2dBaseSprite
{
	public Rect ClipRect = new Rect(0, 0, 1, 1);
}

public class tk2dSpriteAnimationFrame
{
	public string spriteName;
	public string eventInfo = string.Empty;
}

public class tk2dSpriteAnimationClip
{
	public string name;
	public float fps = 10f;
	public bool loop;
	public tk2dSpriteAnimationFrame[] frames;
	public tk2dSpriteAnimationFrame GetFrame(int frame) { return frames[frame]; }
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	/// <summary>The clips of the animator's library (scene data).</summary>
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> AnimationEventTriggered;
	tk2dSpriteAnimationClip playing;
	float clipTime;
	int shown;

	public void Play(string name)
	{
		playing = Array.Find(clips, c => c.name == name);
		clipTime = 0;
		shown = -1;
		Show(0);
	}

	void Update()
	{
		if (playing == null) return;
		clipTime += Time.deltaTime;
		int frame = (int)(clipTime * playing.fps);
		if (frame >= playing.frames.Length && !playing.loop)
		{
			playing = null;
			return;
		}
		Show(frame % playing.frames.Length);
	}

	void Show(int frame)
	{
		if (frame == shown) return;
		shown = frame;
		tk2dSpriteAnimationClip clip = playing;
		tk2dSpriteAnimationFrame f = clip.frames[frame];
		if (f.spriteName != null) GetComponent<tk2dBaseSprite>().SetSprite(f.spriteName);
		if (f.eventInfo != string.Empty && AnimationEventTriggered != null) AnimationEventTriggered(this, clip, frame);
	}
}
