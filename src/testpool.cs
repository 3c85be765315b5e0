/*
 * Spawns a single march line from the SpawnPool on the same object, turned 90 degrees about the X
 * axis. It shows the line for a monster march from (1,2) to (4,8), passing null as the second
 * argument to Show.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.View.World;
using Com.Albetro.Cod.Protocol;
using PathologicalGames;
using UnityEngine;

public class testpool : MonoBehaviour
{
    public GameObject MarchLinePrefab;

    private SpawnPool _pool;
// Use this for initialization
    void Start ()
    {
        // Needs a SpawnPool component on this GameObject before the coroutine runs.
        _pool = GetComponent<SpawnPool>();
        StartCoroutine(spawn());
    }

    IEnumerator spawn()
    {
        Transform marchLine = _pool.Spawn(MarchLinePrefab.transform, Vector3.zero, Quaternion.AngleAxis(90.0f, Vector3.right));
        marchLine.GetComponent<MarchLine>().Show(new MarchInfo()
        {
            From = new TileCoordinate()
            {
                X =1,
                Z=2,
            },
            To=new TileCoordinate()
            {
               X = 4,
                Z = 8,
            },
            MarchAction = MarchAction.Monster,
        }, null);

        yield return null;
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
