/*
 * Wraps a native video player plugin behind one integer handle, ourPlayer, which every call passes
 * and OnDestroy releases. Awake resolves the asset path, creates the player, registers each
 * creatureData clip range as a native segment, and starts playback. Update waits until the plugin
 * reports a video size, then creates two textures and hands their native pointers to the plugin.
 * After that, each frame it shows whichever texture the plugin names as the current buffer. On
 * multithreaded rendering a coroutine issues the plugin's render event after every frame;
 * otherwise Update calls the single-thread texture update itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using UnityEngine;

public class FxPlayer : MonoBehaviour
{
	public int GetFrameNumber()
	{
		return FxPlayer.GetFrameNumber(this.ourPlayer);
	}

	public void Seek(int frames)
	{
		FxPlayer._Seek(this.ourPlayer, frames);
	}

	public void SetNumberOfIdles(int floor, int numIdles)
	{
		FxPlayer.SetNumberOfIdles(this.ourPlayer, floor, numIdles);
	}

	public int GetCurrentBuffer()
	{
		return FxPlayer.GetCurrentBuffer(this.ourPlayer);
	}

	/// <summary>
	/// The devicePointer used here is set only in Awake, so clip names must exist in creatureData
	/// when Awake runs; an unknown name throws KeyNotFoundException.
	/// </summary>
	public void PlaySegmentQueued(string name)
	{
		this.playFired = true;
		FxPlayer.PlaySegmentQueued(this.ourPlayer, this.creatureData.Data[name].devicePointer);
	}

	public void Play()
	{
		this.playFired = true;
		FxPlayer._Play(this.ourPlayer);
	}

	public void Pause()
	{
		this.playFired = false;
		FxPlayer._Pause(this.ourPlayer);
	}

	public bool isPlaying()
	{
		return FxPlayer._isPlaying(this.ourPlayer);
	}

	public void PlaySegment(string name)
	{
		FxPlayer.ChangeSegment(this.ourPlayer, this.creatureData.Data[name].devicePointer);
		this.Play();
		this.playFired = true;
	}

	public bool IsLooping
	{
		get
		{
			return this.isLooping;
		}
		set
		{
			this.isLooping = value;
			FxPlayer.SetLooping(this.ourPlayer, this.isLooping);
		}
	}

	/// <summary>
	/// Unlike the plain autoplay field, which Awake reads only to set playFired, this setter plays
	/// or pauses immediately.
	/// </summary>
	public bool Autoplay
	{
		get
		{
			return this.autoplay;
		}
		set
		{
			this.autoplay = value;
			if (value)
			{
				this.Play();
				return;
			}
			this.Pause();
		}
	}

	private void Awake()
	{
		// When localised, an object tagged LOCALISATION_MANAGER must exist, and path is replaced
		// by the localised filename before the plugin sees it.
		this.path = (this.useLocalisedAsset ? GameObject.FindGameObjectWithTag("LOCALISATION_MANAGER").GetComponent<LocalisationManager>().GetLocalisedAsset(this.path).filename : this.path);
		this.ourPlayer = FxPlayer.CreateVideoPlayer(Application.dataPath, "assets/" + this.path);
		this.idToTexture = new Dictionary<uint, Texture2D>();
		// Each clip's devicePointer becomes the plugin's segment handle here, which PlaySegment
		// and PlaySegmentQueued rely on; with no creatureData, no segments are created.
		if (this.creatureData)
		{
			foreach (string key in this.creatureData.Data.Keys)
			{
				this.creatureData.Data[key].devicePointer = FxPlayer.CreateSegment(this.ourPlayer, this.creatureData.Data[key].start, this.creatureData.Data[key].end);
			}
		}
		FxPlayer.SetLooping(this.ourPlayer, this.isLooping);
		// Playback starts regardless of autoplay; playFired records whether play counts as
		// requested, so Update can pause once the video size is known.
		FxPlayer._Play(this.ourPlayer);
		this.playFired = this.autoplay;
		// Only multithreaded rendering needs the end-of-frame plugin event; the single-threaded
		// path updates the texture from Update instead.
		if (SystemInfo.graphicsMultiThreaded)
		{
			StartCoroutine(this.CallPluginAtEndOfFrames());
		}
	}

	private void OnDestroy()
	{
		FxPlayer.OnDestroy(this.ourPlayer);
	}

	private void Update()
	{
		int videoWidth = FxPlayer.GetVideoWidth(this.ourPlayer);
		int videoHeight = FxPlayer.GetVideoHeight(this.ourPlayer);
		// Once textures exist, each frame only swaps the displayed texture.
		if (this.texture != null)
		{
			if (!SystemInfo.graphicsMultiThreaded)
			{
				FxPlayer.SingleThreadUpdateTexture(this.ourPlayer);
			}
			int currentBuffer = FxPlayer.GetCurrentBuffer(this.ourPlayer);
			// The buffer id must be one of the two pointers passed to SetTextureID, otherwise the
			// dictionary lookup throws.
			this.target.sharedMaterial.mainTexture = this.idToTexture[(uint)currentBuffer];
			return;
		}
		if (videoHeight > 0 && videoWidth > 0)
		{
			// Pauses the already playing video when neither Play nor autoplay asked for playback.
			if (!this.playFired && !this.autoplay)
			{
				this.Pause();
			}
			// Two textures are created for double buffering. Each is keyed by its native pointer,
			// and texture ends up holding the second one.
			for (int i = 0; i < 2; i++)
			{
				this.texture = this.createTexture(videoWidth, videoHeight);
				this.id = (int)this.texture.GetNativeTexturePtr().ToInt64();
				this.idToTexture[(uint)this.id] = this.texture;
			}
			// Reading material gives the renderer its own instance, which sharedMaterial returns
			// in later Updates, so these floats and the swapped texture land on one material. For
			// a height of 1080, _PixHeight is about 0.00185 and _RescaleHeight about 0.4995.
			this.target.material.SetFloat("_PixHeight", 2f / videoHeight);
			this.target.material.SetFloat("_RescaleHeight", (videoHeight - 1) / (float)videoHeight * 0.5f);
			uint[] textureIds = new uint[2];
			// Both native pointers are read back from the dictionary keys into a two-slot array
			// for the plugin.
			this.idToTexture.Keys.CopyTo(textureIds, 0);
			FxPlayer.SetTextureID(this.ourPlayer, textureIds[0], textureIds[1]);
			Debug.Log("Created texture");
			return;
		}
		// Until the plugin reports a nonzero size, it gets zero ids every frame.
		FxPlayer.SetTextureID(this.ourPlayer, 0u, 0u);
	}

	private Texture2D createTexture(int width, int height)
	{
		// ARGB32 texture with no mipmaps and linear color; every pixel is filled with
		// DefaultTextureColor so it shows a flat colour until the first video frame arrives, e.g.
		// 1920 by 1080 fills 2,073,600 pixels.
		Texture2D texture2D = new Texture2D(width, height, TextureFormat.ARGB32, false, true);
		texture2D.wrapMode = this.WrapMode;
		texture2D.filterMode = this.FilterMode;
		Color[] pixels = Enumerable.Repeat(this.DefaultTextureColor, width * height).ToArray();
		texture2D.SetPixels(pixels);
		texture2D.Apply();
		return texture2D;
	}

	private IEnumerator CallPluginAtEndOfFrames()
	{
		Debug.Log("Begin Plugin Callback Coroutine.");
		while (true)
		{
			// Waiting for end of frame puts the plugin's render callback after Unity's own
			// rendering; the player handle goes as the event id so the plugin knows which player
			// to update.
			yield return new WaitForEndOfFrame();
			GL.IssuePluginEvent(FxPlayer.GetRenderEventFunc(), this.ourPlayer);
		}
	}

	[DllImport("FxPlayer")]
	private static extern int SetTextureID(int player, uint id, uint id2);

	[DllImport("FxPlayer")]
	private static extern int GetVideoWidth(int player);

	[DllImport("FxPlayer")]
	private static extern int GetVideoHeight(int player);

	[DllImport("FxPlayer")]
	private static extern void ChangeSegment(int player, int segment_index);

	[DllImport("FxPlayer")]
	public static extern IntPtr GetRenderEventFunc();

	[DllImport("FxPlayer")]
	private static extern int CreateVideoPlayer(string storage, string path);

	[DllImport("FxPlayer")]
	private static extern float GetLength();

	[DllImport("FxPlayer")]
	private static extern void _Seek(int p, int frames);

	[DllImport("FxPlayer")]
	private static extern void SetLooping(int p, bool looping);

	[DllImport("FxPlayer")]
	private static extern void CloseAllVideoPlayers();

	[DllImport("FxPlayer")]
	private static extern int GetCurrentBuffer(int p);

	[DllImport("FxPlayer")]
	private static extern void SingleThreadUpdateTexture(int p);

	[DllImport("FxPlayer")]
	private static extern void _Play(int p);

	[DllImport("FxPlayer")]
	private static extern void _Pause(int p);

	[DllImport("FxPlayer")]
	private static extern void _autoplay(int p, bool _autoplay);

	[DllImport("FxPlayer")]
	private static extern bool _isPlaying(int p);

	[DllImport("FxPlayer")]
	private static extern int GetFrameNumber(int p);

	[DllImport("FxPlayer")]
	private static extern void OnDestroy(int p);

	[DllImport("FxPlayer")]
	private static extern int CreateSegment(int p, int startFrame, int endFrame);

	[DllImport("FxPlayer")]
	private static extern void PlaySegmentQueued(int p, int seg);

	[DllImport("FxPlayer")]
	private static extern void SetNumberOfIdles(int p, int floor, int numIdles);

	public bool useLocalisedAsset;

	public string path;

	public Renderer target;

	public bool isLooping;

	public bool autoplay;

	public Color DefaultTextureColor = new Color(0.050980393f, 0.050980393f, 0.050980393f);

	public FilterMode FilterMode;

	public TextureWrapMode WrapMode;

	public SegmentData creatureData;

	private Dictionary<uint, Texture2D> idToTexture;

	private Texture2D texture;

	private int id;

	private int id2;

	/// <summary>
	/// -1 until Awake creates the native player.
	/// </summary>
	private int ourPlayer = -1;

	private bool FlipBuffer;

	/// <summary>
	/// True after Play, PlaySegment or PlaySegmentQueued and false after Pause; Update reads it
	/// once, when creating the textures.
	/// </summary>
	public bool playFired;
}
