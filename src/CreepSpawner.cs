/*
 * Runs a spawner that works only during a repeating time window. Update advances internalTimer and
 * wraps it to zero at resetAfter. The Ticker coroutine, started by the base class's Begin, checks
 * whether the timer lies between showAfter and showAfter + keepAlive. Inside that window it fades
 * the sprite in, queues a faint, frozen circle parented to the spawner, waits a random time, then
 * releases the circle with a push. Outside the window it fades the sprite out and checks again
 * next frame. QueueSpawn must run before Spawn, because Spawn uses the circle and renderer that
 * QueueSpawn sets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CreepSpawner : ItemSpawner
{
    // Shows the spawnToken after this many seconds pass by
    public float showAfter;
    /// <summary>
    /// Length of the active window after showAfter; for example, showAfter 5 and keepAlive 3 make
    /// the spawner work while internalTimer is from 5 to 8.
    /// </summary>
    public float keepAlive;
    /// <summary>
    /// Period of the timer cycle; with resetAfter 10 the window above repeats every 10 seconds.
    /// </summary>
    public float resetAfter;

    private Circle nextSpawnObj;
    private SpriteRenderer nextSpawnRenderer;
    /// <summary>
    /// Alpha the queued circle's sprite had before it was dimmed, restored by Spawn.
    /// </summary>
    private float kNextSpawnAlpha;
    private float internalTimer;

    private SpriteRenderer childSpriteRenderer;

    public Vector2 initialVelocity = new Vector2();

    // The amount of time to wait before spawning the circle queued up
    public float yieldBeforeQueue = 2.0f;

    // The amount of time to wait before queuing and spawning a circle
    public float yieldAtQueueMin = 1.0f;
    public float yieldAtQueueMax = 2.0f;

    public float queueAlpha = 0.2f;

    void Start()
    {
        childSpriteRenderer = gameObject.GetComponentInChildren<SpriteRenderer>();
        // Starts the sprite fully transparent when its appearance is delayed, so it only fades in
        // once the window opens.
        if (showAfter > 0f)
        {
            iTween.FadeTo(childSpriteRenderer.gameObject, 0.0f, 0.0f);
        }
    }

    void OnDrawGizmos()
    {
        // The ray uses the same local-space direction that Spawn applies as the launch force.
        Gizmos.DrawRay(transform.position, transform.InverseTransformDirection(initialVelocity));
    }

    public override string ClassName
    {
        get
        {
            return typeof(CreepSpawner).ToString();
        }
    }

    public override void ResetSpawner()
    {
        // Stops the ticker first, then destroys any circle still waiting in the queue so it is not
        // left frozen under the spawner.
        base.ResetSpawner();

        if(nextSpawnObj != null)
            Destroy(nextSpawnObj.gameObject);
    }

    void Update()
    {
        internalTimer += Time.deltaTime * 1.0f;
        if (internalTimer >= resetAfter)
            internalTimer = 0;
    }

    protected override IEnumerator Ticker()
    {
        while (isRunning)
        {
            // Both bounds are inclusive; with showAfter 5 and keepAlive 3, a timer of 4 fades out
            // and 5 through 8 spawn. The check runs only at the top of each loop, so a cycle that
            // starts near the end of the window still completes.
            if (internalTimer >= showAfter && showAfter + keepAlive >= internalTimer)
            {
                iTween.FadeTo(childSpriteRenderer.gameObject, 1, 1f);

                while(PlayerInfo.IsPaused)
                    yield return 0;

                while(PlayerInfo.IsPaused)
                    yield return 0;

                QueueSpawn();

                while(PlayerInfo.IsPaused)
                    yield return 0;

                // How long to wait after queuing
                float yieldTime = Random.Range(yieldAtQueueMin, yieldAtQueueMax);
                yield return new WaitForSeconds(yieldTime);

                while(PlayerInfo.IsPaused)
                    yield return 0;

                Spawn();
                
                while(PlayerInfo.IsPaused)
                    yield return 0;

                yield return new WaitForSeconds(yieldBeforeQueue);
            }
            else
            {
                // Outside the window, the sprite fades out and the coroutine yields one frame
                // before checking the timer again.
                iTween.FadeTo(childSpriteRenderer.gameObject, 0, 1.0f);
                yield return 0;
            }
        }
    }

    private void QueueSpawn()
    {
        // Spawn the object but disable it
        nextSpawnObj = CircleManager.Instance.SpawnCircle();
        nextSpawnObj.transform.position = transform.position;
        
        // Turning off simulation and the component keeps the queued circle still and inert while
        // it waits at the spawner.
        nextSpawnObj.Body.simulated = false;
        nextSpawnObj.enabled = false;

        nextSpawnObj.transform.SetParent(transform);

        nextSpawnRenderer = nextSpawnObj.GetComponentInChildren<SpriteRenderer>();
        kNextSpawnAlpha = nextSpawnRenderer.color.a;
        nextSpawnRenderer.color = new Color(nextSpawnRenderer.color.r, nextSpawnRenderer.color.g, nextSpawnRenderer.color.b, queueAlpha);
    }

    private void Spawn()
    {
        // Make circle interactablable
        CircleManager.CirclesInScene.Add(nextSpawnObj);

        nextSpawnRenderer.color = new Color(
            nextSpawnRenderer.color.r, 
            nextSpawnRenderer.color.g, 
            nextSpawnRenderer.color.b, 
            kNextSpawnAlpha);

        nextSpawnObj.Body.simulated = true;

        // Apply initial velocity
        nextSpawnObj.Body.AddForce(transform.InverseTransformDirection(initialVelocity));

        nextSpawnObj.enabled = true;

        // Detaching the circle and clearing the reference means ResetSpawner no longer destroys a
        // circle that is already in play.
        nextSpawnObj.transform.SetParent(null);
        nextSpawnObj = null;
    }
}
