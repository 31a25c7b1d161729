/*
 * Plays a model's voice clip when it starts or is re-enabled. On tap or click it plays the "Sound"
 * animation state and the sound effect through one shared AudioSource, and SupportRotation
 * switches drag rotation on or off.
 */
using UnityEngine;

public class ModelBhvr : MonoBehaviour {
    public AudioClip YinXiao;
    public AudioClip PeiYin;

    public bool PlayPeiYinOnAwake;

    public bool SupportRotation = true;

    /// <summary>
    /// These components are fetched on every access rather than cached.
    /// </summary>
    AudioSource mAudioSource {
        get { return GetComponent<AudioSource>(); }
    }

    Animator mAnimator {
        get { return GetComponent<Animator>(); }
    }

    DragRecognizer mDragRecognizer {
        get { return GetComponent<DragRecognizer>(); }
    }

    void Awake ()
    {
        
    }

    void Start ()
    {
        // On first activation OnEnable runs before Start, so the voice clip is started from both.
        if(PlayPeiYinOnAwake)  PlayPeiYin();

        // Requires a DragRecognizer component on the same object.
        mDragRecognizer.enabled = SupportRotation;
    }

    void OnEnable () {
        if(PlayPeiYinOnAwake)   PlayPeiYin();
    }

    void OnTap()
    {
        OnClick();
    }

    void OnClick()
    {
        PlayAction();
        // Setting the effect clip replaces any voice clip playing on the same source.
        PlayYinXiao();
    }

    public void PlayAction()
    {
        if(mAnimator != null)
        {
            mAnimator.Play("Sound");
        }
    }

	void PlayPeiYin ()
	{
	    if(PeiYin != null)
        {
            mAudioSource.clip = PeiYin;
            mAudioSource.Play();
        }
	}

    void PlayYinXiao ()
    {
        if (YinXiao != null)
        {
            mAudioSource.clip = YinXiao;
            mAudioSource.Play();
        }
    }
}
