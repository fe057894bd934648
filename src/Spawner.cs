/*
 * Object pool keyed by prefab name: each registered prefab has a queue of inactive copies parented
 * under the pool's object. Instantiate takes a copy from its queue, detaches, activates and places
 * it; Destroy deactivates a copy and queues it again instead of destroying it. Prefabs must be
 * registered with InitPrefab first, and the static Instance creates its GameObject on first use
 * and keeps it across scene loads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//pattern singelton
public class Spawner : MonoBehaviour {

    private static Spawner instance;    

    static public Spawner Instance
    {
        get
        {
            // Created lazily on first access, so no scene object is needed.
            if (instance == null)
            {
                GameObject go = new GameObject("Default Spawner");
                instance = go.AddComponent(typeof(Spawner)) as Spawner;
                DontDestroyOnLoad(instance);
            }
            return instance;
        }
    }


    
    int preloadMin = 5;
    /// <summary>
    /// Parallel to listPrefab: index i holds the idle copies of listPrefab[i].
    /// </summary>
    List <Queue<GameObject>> queue = new List<Queue<GameObject>>();
    List<GameObject> listPrefab = new List<GameObject>();




    //public init la method
    static public void InitPrefab(GameObject prefab)
    {
        Instance.initPrefab2(prefab);
    }

    //public init la method
    static public void InitPrefab(GameObject prefab,int nb)
    {
        Instance.initPrefab2(prefab,nb);
    }

    public void initPrefab2(GameObject prefab)
    {
       initPrefab2(prefab,preloadMin);
    }
    public void initPrefab2(GameObject prefab,int nb)
    {
        //add list and que
        int i = 0;
        // Registration is by name, so a prefab whose name is already registered is ignored,
        // whatever nb is.
        for (i = 0; i < listPrefab.Count; i++)
        {
            if (listPrefab[i].name == prefab.name)
            {
                return;
            }
        }

        queue.Add(new Queue<GameObject>());


        for (int j = 0; j < nb; j++)
        {
            GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
            // Copies take the prefab's exact name, which is how Destroy finds their pool later.
            go.name = prefab.name;
            go.SetActiveRecursively(false);
            go.transform.parent = this.transform;
            queue[queue.Count - 1].Enqueue(go);
        }

        listPrefab.Add(prefab);
    }

    //public destroyall and destroyelement
    static public void DestroyPrefab(GameObject prefab)
    {
        Instance.destroyPrefab2(prefab);
    }
    public void destroyPrefab2(GameObject prefab)
    {
        int i = 0;
        for (i = 0; i < listPrefab.Count; i++)
        {
            if (listPrefab[i].name == prefab.name)
            {
                break;
            }
        }
        // Unknown names are logged and nothing changes.
        if (i >= listPrefab.Count)
        {
            Debug.LogError("Prefab inexistant");
            return;
        }

        //destroy
        foreach (var o in queue[i])
        {
            // Only idle copies in the queue are destroyed; copies handed out at that moment are
            // not tracked.
            UnityEngine.Object.Destroy(o);
        }

        listPrefab.RemoveAt(i);
        queue.RemoveAt(i);
    }

    //all prefab
    static public void DestroyAllPrefab()
    {
        Instance.destroyAllPrefab2();
    }
    public void destroyAllPrefab2()
    {
        foreach (var pool in queue)
        {
            foreach (var o in pool)
            {
                UnityEngine.Object.Destroy(o);
            }
        }

        queue.Clear();
        listPrefab.Clear();
    }


    //public spawn
    static public GameObject Instantiate(GameObject prefab, Vector3 pos, Quaternion rot)
    {
        return Instance.instantiate2(prefab, pos, rot);
    }

    static public GameObject Instantiate(GameObject prefab, Vector3 pos)
    {
        return Instance.instantiate2(prefab, pos , Quaternion.identity);
    }

    static public GameObject Instantiate(GameObject prefab)
    {
        return Instance.instantiate2(prefab, Vector3.zero , Quaternion.identity);
    }

    public GameObject instantiate2(GameObject prefab, Vector3 pos, Quaternion rot)
    {
        //1 test if ok
        int i = 0;

        //trouver l'id du thing
        for (i = 0; i < listPrefab.Count; i++)
        {
            if (listPrefab[i].name == prefab.name)
            {
                break;
            }
        }

        if (i >= listPrefab.Count)
        {
            Debug.LogError("Prefab inexistant :" + prefab.name);
            return null;
        }

        //test if vide
        if (queue[i].Count == 0)
        {
            //preload
            for (int j = 0; j < preloadMin; j++)
            {
                // An empty pool is refilled with preloadMin (5) new copies before one is handed
                // out.
                GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
                go.name = prefab.name;
                go.SetActiveRecursively(false);
                go.transform.parent = this.transform;
                queue[i].Enqueue(go);
            }
        }

        //get and send it
        GameObject tmp = queue[i].Dequeue();
        // Detached from the pool object before placement, so pos and rot act as world values.
        tmp.transform.parent = null;
        tmp.SetActiveRecursively(true);
        tmp.transform.position = pos;
        tmp.transform.rotation = rot;

        return tmp;
    }

    //public destroy
    static public void Destroy(GameObject obj)    
    {

        Instance.destroy2(obj);

    }
    public void destroy2(GameObject obj)
    {
        //1 test if ok
        int i = 0;

        //trouver l'id du thing
        for (i = 0; i < listPrefab.Count; i++)
        {
            // Lookup is by the object's name, so an object renamed after spawning is logged as
            // unknown and left active.
            if (listPrefab[i].name == obj.name)
            {
                break;
            }
        }

        //error
        if (i >= listPrefab.Count)
        {
            Debug.LogError("Prefab inexistant :" + obj.name);
            return;
        }
       
        obj.SetActiveRecursively(false);

        // Returned copies go to the back of the queue, so the oldest idle copy is reused first.
        queue[i].Enqueue(obj);
        obj.transform.parent = this.transform;
       
    } 
}
