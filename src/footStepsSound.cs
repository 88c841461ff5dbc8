/*
 * Plays the run-step clip once at SoundVolume when this trigger touches a "flur" collider while
 * player.speed exceeds 3, or a "stairs" collider while it exceeds 2.
 */
using UnityEngine;

public class footStepsSound : MonoBehaviour {

    public AudioClip footStep;
    public AudioClip runStep;
    public float SoundVolume;


    void OnTriggerEnter(Collider other)
    {
        if (other.tag.Equals("flur")
            && player.speed>3)
        {
            SoundManager.instance.PlayOneShot(runStep, SoundVolume);
        }
        if (other.tag.Equals("stairs")
            && player.speed > 2)
        {
            SoundManager.instance.PlayOneShot(runStep, SoundVolume);
        }
    }
}
