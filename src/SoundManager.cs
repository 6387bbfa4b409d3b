/*
 * BGM and SE each pair a clip with an inspector volume limited to 0..1. SoundManager keeps one
 * instance alive across scene loads, with one looping BGM source and a pool of se_source_num SE
 * sources. Update reapplies each source's listed volume, or zero when muted, every frame, and all
 * clips are looked up by name.
 */
using UnityEngine;

[System.Serializable]
public class BGM
{
	[SerializeField]
	private AudioClip clip;
	
	[MyRange ( 0.0f, 1.0f )]
	public float volume = 1f;
	
	public AudioClip Clip{
		get{
			return ( clip != null ) ? clip : null;
		}
	}
}

[System.Serializable]
public class SE
{
	[SerializeField]
	private AudioClip clip;
	
	[MyRange ( 0.0f, 1.0f )]
	public float volume = 1f;
	
	public AudioClip Clip{
		get{
			return ( clip != null ) ? clip : null;
		}
	}
}

public class SoundManager : Singleton<SoundManager> {


	public bool bgm_mute = false;
	public bool se_mute = false;

    [SerializeField]
    BGM[] bgm_list;
	[SerializeField]
	SE[] se_list;
	
	AudioSource bgm_source;
	AudioSource[] se_source;
	public int se_source_num = 5;//音の数
	
	
	
	// Use this for initialization
	void Awake () {
		// When a later scene brings another copy, Instance still returns the cached first one, so
		// the newcomer destroys itself before adding any sources.
		if ( this != SoundManager.Instance ) {
			Destroy ( this.gameObject );
			return;
		}
		DontDestroyOnLoad ( this.gameObject );
		
		//AudioSource 設定
		//BGM
		bgm_source = this.gameObject.AddComponent< AudioSource >();
		bgm_source.loop = true;
		//SE
		se_source = new AudioSource[se_source_num];
		for ( int i = 0; i < se_source.Length; i++ ) {
			se_source[i] = this.gameObject.AddComponent< AudioSource >();
		}
	}
	
	void Update () {
		//BGM mute
		if ( bgm_mute ) {
			bgm_source.volume = 0;
		} else {
			// The volume comes from the first list entry whose clip is the current one; if no
			// entry matches, the volume is left unchanged.
			foreach ( BGM bgm in bgm_list ) {
				if ( bgm_source.clip == bgm.Clip ) {
					bgm_source.volume = bgm.volume;
					break;
				}
			}
		}
		
		//SE mute
		if ( se_mute ) {
			foreach ( AudioSource se in se_source ) {
				se.volume = 0;
			}
		} else {
			foreach ( SE se in se_list ) {
				foreach ( AudioSource s in se_source ) {
					if ( s.clip == se.Clip ) {
						s.volume = se.volume;
					}
				}
			}
		}
	}

	public void PlayBGM (string arg_name, bool arg_loop = true) {
		// Asking for the track that is already playing does nothing, so the music continues
		// without restarting.
		if ( bgm_source.clip != null && bgm_source.clip.name == arg_name && bgm_source.isPlaying ) return;
		
		foreach ( BGM bgm in bgm_list )
		{
			if ( bgm.Clip.name == arg_name ) {
				bgm_source.Stop();
				bgm_source.loop = arg_loop;
				bgm_source.clip = bgm.Clip;
				bgm_source.Play();
				return;
			}
		}
		//見つからなかった時
		Debug.LogWarning ( "BGMName \"" + arg_name + "\" Not Found" );
	}
	public void PauseBGM () {
		bgm_source.Pause();
	}
	public void StopBGM () {
		bgm_source.Stop();
	}

	public void PlaySE (string arg_name) {
		
		//被りSE無視
		foreach ( AudioSource s in se_source ) {
			// A source already holding this clip is restarted even mid-play, so repeats of the
			// same effect cut each other off instead of overlapping.
			if ( s.clip != null && s.clip.name == arg_name ) {
				s.Play();
				return;
			}
		}
		
		foreach ( AudioSource s in se_source ) {
			// Otherwise the first idle source takes the clip; if every source is busy, the
			// not-found warning is logged as well.
			if ( !s.isPlaying ) {
				foreach ( SE se in se_list ) {
					if ( se.Clip.name == arg_name ) {
						s.clip = se.Clip;
						s.Play();
						return;
					}
				}
			}
		}
		//見つからない時
		Debug.LogWarning ( "SEName \"" + arg_name + "\" Not Found" );
	}
	
	//SEが鳴っているか
	public bool IsPlaySE ( string arg_name ) {
		foreach ( AudioSource s in se_source ) {
			// Only the first source holding the clip is reported.
			if ( s.clip != null && s.clip.name == arg_name ) {
				return s.isPlaying;
			}
		}
		return false;
	}
	
	//鳴っているSEを停止
	public void StopSE ( string arg_name ) {
		foreach ( AudioSource se in se_source ) {
			if ( se.clip != null && se.clip.name == arg_name ) {
				se.Stop();
			}
		}
	}
	//鳴っているSEを全停止
	public void StopAllSE () {
		foreach ( AudioSource se in se_source ) {
			se.Stop();
		}
	}
}
