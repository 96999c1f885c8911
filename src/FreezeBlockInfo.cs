/*
 * A stationary freeze ball. It cannot be dragged and counts in DataRecord's freeze tally, and when
 * a ball touches it, that ball and this one are destroyed as wrong and a freeze area is spawned.
 */
using UnityEngine;

public class FreezeBlockInfo : BlockInfo
{
    public GameObject freeze;

    override protected void SetRecord(bool add, int i) {
        record.SetFreezeBalls(add, i, gameObject);
    }

    public void StartFreeze() {
        cameraShake.ShakeCamera(shakeDuration, shakeAmount);
        Instantiate(freeze, myTransform.position, Quaternion.identity);
        sceneControl.DecreaseTime();
        // This costs time and destroys the freeze ball as wrong, after placing a FreezeBlock area
        // at its position.
        DestroyBlockWrong();
    }

	//Freeze 블록은 움직이면 안됨.
	public override void MouseDown() {
		if(sceneControl.pause) {
			return;
		}
		cameraZoom.Zoom(myTransform.position);
	}

	//Freeze 블록은 움직이면 안됨.
	public override void MouseDrag() {
	}

    /// <summary>
    /// There is no moved check here, so any Block contact sets it off except a bomb, which passes
    /// through. Clearing moved on the other ball keeps its own OutEdge from scoring.
    /// </summary>
    override protected void OnTriggerEnter2D(Collider2D collision) {
        if(collision.CompareTag("Block")) {
            BlockInfo info = collision.GetComponent<BlockInfo>();
            if(info.GetType() == typeof(BoomBlockInfo)) {
                return;
            }
            else {
                StartFreeze();
                info.moved = false;
                info.DestroyBlockWrong();
            }
        }
    }
}
