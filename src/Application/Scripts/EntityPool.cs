/*
 * Keeps inactive copies of a prefab for reuse. Awake makes size copies up front. Spawn takes the
 * most recently freed copy, or makes a new one when none is free. Unspawn deactivates a spawned
 * copy and gives it back. available holds the inactive copies and unavailable the spawned ones.
 * Unspawn ignores any object this pool did not spawn, so unspawning the same object twice does
 * nothing the second time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EntityPool : MonoBehaviour
{
    public GameObject prefab;
    public int size;
    private List<GameObject> available = new List<GameObject>();
    private List<GameObject> unavailable = new List<GameObject>();

    public virtual void Awake()
    {
        for (int i = 0; i < size; i++)
            available.Add(NewEntity());
    }

    public virtual GameObject NewEntity()
    {
        GameObject entity = (GameObject)UnityEngine.Object.Instantiate(prefab);
        entity.SetActiveRecursively(false);
        return entity;
    }

    public virtual GameObject Spawn(Vector3 position, Quaternion rotation)
    {
        GameObject entity;
        if (available.Count > 0)
        {
            entity = available[available.Count - 1];
            available.RemoveAt(available.Count - 1);
        }
        else
            entity = NewEntity();
        entity.transform.position = position;
        entity.transform.rotation = rotation;
        unavailable.Add(entity);
        // Position and rotation are set before activation, so OnEnable handlers already see the
        // new place.
        entity.SetActiveRecursively(true);
        return entity;
    }

    public virtual void Unspawn(GameObject entity)
    {
        if (unavailable.Remove(entity))
        {
            entity.SetActiveRecursively(false);
            available.Add(entity);
        }
    }

    public virtual List<GameObject> Unavailable
    {
        get
        {
            return unavailable;
        }
    }

    public virtual int GetActiveCount()
    {
        return unavailable.Count;
    }
}
