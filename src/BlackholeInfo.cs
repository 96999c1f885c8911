/*
 * A block that spins through its animator, records itself with its own object, and zooms the
 * camera on click unless paused; dragging and triggers do nothing.
 */
using UnityEngine;

public class BlackholeInfo : BlockInfo {

    [HideInInspector]
    public int index;

    protected override void Start() {
        base.Start();
        anim.SetBool("Rotate", true);
    }

    protected override void SetRecord(bool add, int i) {
        record.SetBlackhole(add, i, gameObject);
    }

    public override void MouseDown() {
        if (sceneControl.pause) {
            return;
        }

        cameraZoom.Zoom(myTransform.position);
    }

    public override void MouseDrag() {

    }

    protected override void OnTriggerEnter2D(Collider2D collision) {

    }
}
