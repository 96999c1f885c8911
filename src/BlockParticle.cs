/*
 * Destroys its own game object two seconds after Start, using a coroutine that waits and then
 * calls Destroy.
 */
using System.Collections;
using UnityEngine;

public class BlockParticle : MonoBehaviour
{
    void Start()
    {
        StartCoroutine(DestroyParticle());
    }

    IEnumerator DestroyParticle()
    {
        yield return new WaitForSeconds(2f);
        Destroy(gameObject);
    }
}
