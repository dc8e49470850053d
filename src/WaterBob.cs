/*
 * Each frame sets the position to the start minus a sine of up to height on y. A random phase
 * between −1 and 1 keeps copies out of step.
 */
using System;
using UnityEngine;

/// <summary>
/// Makes object 'float' vertically.
/// </summary>
public class WaterBob : MonoBehaviour
{
    [SerializeField]
    private float height = 0.1f;

    [SerializeField]
    private float period = 1f;

    private Vector3 initialPosition;
    private float offset;

    private void Awake()
    {
        initialPosition = transform.position;
        offset = 1 - UnityEngine.Random.value * 2;
    }

    private void Update()
    {
        // period scales time as angular frequency, so 1 gives one cycle per 2π seconds.
        transform.position = initialPosition -
                             Vector3.up * Mathf.Sin((Time.time + offset) * period) * height;
    }
}
