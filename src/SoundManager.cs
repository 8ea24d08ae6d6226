using UnityEngine;

/// <summary>
/// Plays the game's sound effects (ESoundEffectType) on one AudioSource of the scene object. Each
/// clip is the resource "Sound/" + the effect's name.
/// </summary>
public class SoundManager : BaseManager
{
    private AudioSource effectSource;

    public SoundManager(MainManager mgr) : base(mgr)
    {
    }

    public override void OnInit()
    {
        effectSource = gameRoot.gameObject.AddComponent<AudioSource>();
        effectSource.playOnAwake = false;
        effectSource.loop = false;
    }

    /// <summary>
    /// Plays the effect once at the given volume (0 to 1); effects may overlap.
    /// </summary>
    public void PlaySoundSource_2D(ESoundEffectType type, float volume)
    {
        AudioClip clip = Resources.Load("Sound/" + type.ToString(), typeof(AudioClip)) as AudioClip;
        if (clip == null)
        {
            return;
        }
        effectSource.volume = volume;
        effectSource.PlayOneShot(clip);
    }
}
