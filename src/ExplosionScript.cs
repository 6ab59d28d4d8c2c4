/*
 * Holds a configurable death-explosion prefab reference and has no behaviour of its own.
 */
using UnityEngine;

public class ExplosionScript : MonoBehaviour
{
    public GameObject deathExplosionPrefab;
}
