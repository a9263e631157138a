/*
 * Jitters the material's texture offset to random x and y values in [min, max] about every delay
 * seconds, after each frame's updates.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class s_CYDATEC_Grain : MonoBehaviour
{
    public Material material;
    public float delay;
    float TimeCounter = 0;
    public float min = -1, max = 1;

    void LateUpdate() 
    {
        if(TimeCounter < delay)
        {
            TimeCounter += Time.deltaTime;
        }
        else
        {
            // Overshoot past delay is dropped, so each wait restarts from zero.
            TimeCounter = 0;

            float xOff = Random.Range(min, max);
            float yOff = Random.Range(min, max);

            material.mainTextureOffset = new Vector2(xOff, yOff);
        }
    }
}
