/*
 * A MonoBehaviour whose Start and Update are empty, so attaching it changes nothing.
 */
using UFramework;
using UnityEngine;
using Com.Albetro.Cod.Protocol;


public class WeaponBoard : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
