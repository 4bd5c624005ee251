/*
 * While running, spawns a circle at the spawner's position every spawnDelay seconds and registers
 * each in CircleManager.CirclesInScene. The first spawn comes after one full delay, because the
 * wait comes before Spawn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SimpleSpawner : ItemSpawner
{
    public float spawnDelay = 2.0f;

    public override string ClassName
    {
        get
        {
            return typeof(SimpleSpawner).ToString();
        }
    }

    public void Spawn()
    {
        var circle = CircleManager.Instance.SpawnCircle();

        CircleManager.CirclesInScene.Add(circle);
        circle.transform.position = transform.position;
    }

    protected override IEnumerator Ticker()
    {
        while (isRunning)
        {
            yield return new WaitForSeconds(spawnDelay);
            Spawn();
        }
    }
}
