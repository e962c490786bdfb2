/*
 * Destroys its GameObject once SecondsLeftToLive, reduced by frame time in each Update, reaches
 * zero or below.
 */
using UnityEngine;

public class Component_AutoKillTimer : MonoBehaviour
{
    public float SecondsLeftToLive = 10;

    public void Init(float secondsToLive)
    {
        SecondsLeftToLive = secondsToLive;
    }

    void Update()
    {
        SecondsLeftToLive -= Time.deltaTime;
        if (SecondsLeftToLive <= 0)
        {
            Destroy(this.gameObject);
        }
    }
}
