/*
 * Keeps the scene's one instance in a static field, so any code can play a clip once through that
 * object's AudioSource, after Awake has run.
 */
using UnityEngine;

public class SoundController : MonoBehaviour
{
    public static SoundController Instance;

    public AudioClip ClickCard;
    public AudioClip Win;
    public AudioClip Lose;
    public AudioClip DealCard;
    public AudioClip SortCard;

    void Awake()
    {
        Instance = this;
    }

    public static void play(AudioClip clip)
    {
        Instance.GetComponent<AudioSource>().PlayOneShot(clip);
    }
}
