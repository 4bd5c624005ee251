/*
 * Base for spawners that run a subclass's Ticker coroutine. Begin sets isRunning and starts the
 * coroutine once, and End clears the flag and stops it. ResetSpawner defaults to End. A second
 * Begin without an End in between does nothing, because tickerRoutine is still set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class ItemSpawner : MonoBehaviour
{
    protected bool isRunning = false;
    protected Coroutine tickerRoutine = null;
    public abstract string ClassName
    {
        get;
    }

    protected abstract IEnumerator Ticker();

    public virtual void ResetSpawner()
    {
        End();
    }

    public void Begin()
    {
        if (tickerRoutine != null)
            return;

        isRunning = true;
        tickerRoutine = StartCoroutine(Ticker());
    }

    public void End()
    {
        if (tickerRoutine == null)
            return;

        isRunning = false;
        StopCoroutine(tickerRoutine);
        tickerRoutine = null;
    }

}
