/*
 * Cross-fades an AudioSource between clips and glides its pitch. Fade stores the next clip, volume
 * and loop flag. Update then lowers the volume at FadeSpeed per second until it reaches
 * FadeOutThreshold, swaps in the new clip, and raises the volume to the requested level. Pitch
 * glides from PitchOut and PitchIn only advance on frames with no volume fade in progress.
 * Disabling the component stops playback, and enabling it plays again with a fade-in.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class FadingAudioSource : MonoBehaviour
{
	private AudioSource		audioSource;
	
	public enum FadeState
	{
		None = 0,
		FadingOut,
		FadingIn
	}

	
	public float 			FadeOutThreshold = 0.05f;
	public float            FadeSpeed = 0.05f;
	private float			pitchTo = 1;
	/// <summary>
	/// Never assigned in this class, so it stays 0 and a pitch-out fades the volume toward 0.
	/// </summary>
	private float            volumeMin;
	public float            pitchSpeed = 0.05f;
    
	public enum PitchState 
    {
		None = 0,
		FadingOut,
		FadingIn
    }
	
	private PitchState    pitchState;
	/// <summary>
	/// Set by PitchOut and PitchIn but never read by Update.
	/// </summary>
	private float           pitchStartDst;
	private FadeState       fadeState;
	private AudioClip       nextClip;
	private bool            nextClipLoop;
	private float            nextClipVolume;

	public AudioClip Clip
	{
		get { return this.audioSource.clip; }
	}

	public bool IsPlaying
	{
		get { return this.audioSource.isPlaying;}
	}
	
	public bool Loop
	{
		get { return this.audioSource.loop; }
	}
	

	public float Volume
	{
		get { return this.audioSource.volume; }
	}

	public void Fade(AudioClip clip, float volume, bool loop)
	{
		if (clip == null)
			return;
			
		if(this.audioSource == null)
		{
			this.audioSource = GetComponent(typeof(AudioSource)) as AudioSource;
			// Covers a Fade call that arrives before Awake has assigned the source; the source
			// starts silent.
			audioSource.volume = 0;
		}

		this.nextClip = clip;
		this.nextClipVolume = volume;
		this.nextClipLoop = loop;

		if (this.audioSource.enabled)
		{
			// A playing source fades out first. Otherwise the clip is swapped at once and fades in
			// from the current volume.
			if (IsPlaying)
				this.fadeState = FadeState.FadingOut;
			else
				FadeToNextClip();
		}
		else
			FadeToNextClip();
	}

	public void Play()
	{
		this.fadeState = FadeState.FadingIn;
		this.audioSource.Play();
	}

	public void Stop ()
	{
		this.audioSource.Stop();
		this.fadeState = FadeState.None;
	}

	void Awake()
	{
		audioSource = GetComponent(typeof(AudioSource)) as AudioSource;
		this.audioSource.volume = 0;
	}

	void FadeToNextClip()
	{
		audioSource.clip = nextClip;
		audioSource.loop = nextClipLoop;
		fadeState = FadeState.FadingIn;
		if (audioSource.enabled)
			audioSource.Play();
	}
	
	void OnDisable()
    {
		audioSource.enabled = false;
        Stop();
    }

    void OnEnable()
    {
        audioSource.enabled = true;
        Play();
	}
	
	public void PitchOut(float _pitchTo)
	{
		pitchState = PitchState.FadingOut;
		pitchTo = _pitchTo;
		// The distance is floored at 0.001, so a target above the current pitch still stores
		// 0.001.
		pitchStartDst = this.audioSource.pitch - pitchTo;
		if (pitchStartDst < 0.001f)
			pitchStartDst = 0.001f;
	}

	public void PitchIn(float _pitchTo)
	{
		pitchState = PitchState.FadingIn;
		pitchTo = _pitchTo;
		pitchStartDst = this.audioSource.pitch - pitchTo;
		if (pitchStartDst < 0.001f)
			pitchStartDst = 0.001f;
	}

	void Update()
	{
		if (!this.audioSource.enabled)
			return;

		if (this.fadeState == FadeState.FadingOut)
		{
			// For example, with FadeSpeed 0.05 a volume of 1 takes about 19 seconds to reach 0.05.
			if (this.audioSource.volume > FadeOutThreshold)
			{
				this.audioSource.volume -= (FadeSpeed * Time.deltaTime);
			}
			else
			{
				this.audioSource.volume = 0;
				FadeToNextClip();
			}
		}
		else if (this.fadeState == FadeState.FadingIn)
		{
			// Volume can overshoot nextClipVolume by one step before the else branch clamps it.
			if (this.audioSource.volume < nextClipVolume)
			{
				this.audioSource.volume += (FadeSpeed * Time.deltaTime);
			}
			else
			{
				this.audioSource.volume = nextClipVolume;
				fadeState = FadeState.None;
			}
		}
		else if (pitchState == PitchState.FadingOut)
		{
			// Pitch drops a fixed 0.015 per frame, so the glide depends on frame rate; going from
			// 1 to 0.5 takes about 34 frames.
			this.audioSource.pitch -= 0.015f;

			if (audioSource.pitch < pitchTo)
				audioSource.pitch = pitchTo;

			float dstToEnd = Mathf.Abs(audioSource.pitch - pitchTo);

			if (dstToEnd < 0.001f)
            {
				pitchState = PitchState.None;
				audioSource.volume = volumeMin;
            }

			// Each frame moves the volume 10% of the remaining way toward volumeMin.
			this.audioSource.volume = Mathf.Lerp(audioSource.volume, volumeMin, 0.1f);
		}
		else if (pitchState == PitchState.FadingIn)
		{
			// Pitch approaches its target exponentially: each frame covers pitchSpeed of the
			// remaining gap, so 0.05 of a 0.5 gap moves it 0.025 on the first frame.
			this.audioSource.pitch = Mathf.Lerp(audioSource.pitch, pitchTo, pitchSpeed);

			float dstToEnd = Mathf.Abs(audioSource.pitch - pitchTo);

			if (dstToEnd < 0.001f)
			{
				pitchState = PitchState.None;
				audioSource.volume = nextClipVolume;
			}

			// Volume eases toward nextClipVolume at the same time, closing 10% of the gap each
			// frame.
			this.audioSource.volume = Mathf.Lerp(audioSource.volume, nextClipVolume, 0.1f);
		}

	}
}
