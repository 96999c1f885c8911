/*
 * Sits on a child object and forwards Unity's mouse press and drag events to the parent's
 * BlockInfo.
 */
using UnityEngine;

public class BlockInput : MonoBehaviour
{
    private BlockInfo blockInfo;

    private void Start()
    {
        blockInfo = transform.parent.GetComponent<BlockInfo>();
    }

    private void OnMouseDown() {
        blockInfo.MouseDown();
    }

    private void OnMouseDrag() {
        blockInfo.MouseDrag();
    }
}
