/*
 * Plays this object's AudioSource whenever a Player-tagged object enters its trigger.
 */
using UnityEngine;

public class WaterSplash : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            GetComponent<AudioSource>().Play();
        }
    }
}
