/*
 * Brightens a light over thirty steps, 0.05 seconds apart, adding a larger amount each step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.Universal;

public class ChargeLight : MonoBehaviour
{
    private void Awake()
    {
        StartCoroutine(IncreaseLight());
    }

    IEnumerator IncreaseLight()
    {
        float i = .1f;
        for (int j = 0; j < 30; j++)
        {
            myLight.intensity += i;
            // Step sizes run 0.1 up to 3.0, totalling about 46.5.
            i += .1f;
            yield return new WaitForSeconds(.05f);
        }
    }

    public Light2D myLight;
}
