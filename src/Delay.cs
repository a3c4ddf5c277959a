/*
 * Runs a callback after a wait in seconds by starting a coroutine on the most recently awakened
 * Delay instance, so one must exist in the scene before DelayRun is called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Delay : MonoBehaviour
{

    public static Delay inst;
    private void Awake()
    {

        inst = this;
    }
    void Start()
    {
        
    }

    IEnumerator Run(float time, Dele dele)
    {
        yield return new WaitForSeconds(time);
        dele();
    }

    IEnumerator Run(int time, Dele dele)
    {
        yield return new WaitForSeconds(time);
        dele();
    }
    public static void DelayRun(float time, Dele events)
    {
        inst.StartCoroutine(inst.Run(time, events));
    }
    public static void DelayRun(int time, Dele events)
    {
        inst.StartCoroutine(inst.Run(time, events));
    }
    public delegate void Dele();

}
