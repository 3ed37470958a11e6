using UnityEngine;

/*
	Sound Class
	This class holds the settings of a sound.
*/
public class Sound
{
    #region Variables

    private float volume = 1f; //How loud the sound is
    private float pitch = 1f; //How high the sound is
    private bool loop; //Should this sound loop
    private AudioClip clip; //The sound
    /// <summary>
    /// Never set by the constructor, so ID stays empty for every sound built here.
    /// </summary>
    private string id = string.Empty;
    private bool isSoundEffect = true;

    #endregion Variables

    #region Constructors

    /*
		@param float _volume : The volume of the sound
		@param float _pitch : The pitch of the sound
		@param bool _loop : Whether or not this sound is going to loop
		@param AudioClip _clip : The sound
		@param bool _isSoundEffect : Whether or not this sound is a sound effect
	*/

    public Sound(float _volume, float _pitch, bool _loop, AudioClip _clip, bool _isSoundEffect)
    {
        volume = _volume;
        pitch = _pitch;
        loop = _loop;
        clip = _clip;
        isSoundEffect = _isSoundEffect;

        // A null clip is logged but still kept, so callers reading Clip can get null.
        if (clip == null)
        {
            Debug.LogError("Could not load sound!");
           
        }
    }

    #endregion Constructors

    #region Properties

    public float Volume { get { return volume; } }

    public float Pitch { get { return pitch; } }

    public bool Loop { get { return loop; } }

    public AudioClip Clip { get { return clip; } }

    public string ID { get { return id; } }

    public bool IsSoundEffect { get { return isSoundEffect; } }

    #endregion Properties

}
