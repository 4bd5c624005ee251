/*
 * Starts and stops all item spawners together for LevelManager. The spawner list is gathered once
 * in Start, so BeginAll and EndAll rely on Start having run. Spawners created later are not
 * included.
 */
using UnityEngine;

public class SpawnerManager : MonoBehaviour
{
    public static SpawnerManager Instance
    {
        get
        {
            if (instance == null) { instance = FindObjectOfType<SpawnerManager>(); }
            return instance;
        }
    }

    private static SpawnerManager instance = null;
    private ItemSpawner[] spawners;

    private void Start()
    {
        spawners = FindObjectsOfType<ItemSpawner>();
    }

    public void BeginAll()
    {
        foreach (ItemSpawner i in spawners)
        {
            // Each spawner is reset before it begins, so a new game does not carry over its
            // earlier state.
            i.ResetSpawner();
            i.Begin();
        }
    }

    public void EndAll()
    {
        foreach (ItemSpawner i in spawners)
        {
            i.End();
        }
    }
}
