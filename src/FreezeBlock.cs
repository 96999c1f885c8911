/*
 * A short-lived trigger area spawned by FreezeBlockInfo.StartFreeze, which freezes balls tagged
 * Block that overlap it and destroys itself after 0.2 seconds.
 */
using UnityEngine;
using System.Collections;

public class FreezeBlock : MonoBehaviour
{
    private void Start() {
        StartCoroutine(DestroyFreeze());
    }

    /// <summary>
    /// OnTriggerStay2D fires every physics step, so an overlapping ball gets FreezeBlockCoroutine
    /// called again and again.
    /// </summary>
    virtual protected void OnTriggerStay2D(Collider2D collision) {
        if(collision.CompareTag("Block")) {
            collision.GetComponent<BlockInfo>().FreezeBlockCoroutine();
        }
    }

    private IEnumerator DestroyFreeze() {
        yield return new WaitForSeconds(0.2f);
        Destroy(gameObject);
    }
}
