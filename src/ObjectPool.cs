/*
 * Reuses GameObjects made from one prefab. Return deactivates an object and pushes it onto a
 * stack, and Get reactivates the most recently returned object or instantiates a new one when the
 * stack is empty.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ObjectPool
{
    public GameObject prefab;

    private Stack<GameObject> pool = new Stack<GameObject>();

    public GameObject Get()
    {
        if (pool.Count == 0)
        {
            return GameObject.Instantiate(prefab);
        }

        var go = pool.Pop();
        go.SetActive(true);
        return go;
    }

    public void Return(GameObject obj)
    {
        obj.SetActive(false);
        pool.Push(obj);
    }
}
