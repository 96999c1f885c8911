/*
 * A block recorded as blank that zooms the camera on click, even while paused; dragging and
 * triggers do nothing.
 */
using UnityEngine;

public class BlankBlockInfo : BlockInfo {

    protected override void SetRecord(bool add, int i) {
        record.SetBlank(add, i);
    }

    public override void MouseDown() {
        cameraZoom.Zoom(myTransform.position);
    }

    public override void MouseDrag() {

    }

    protected override void OnTriggerEnter2D(Collider2D collision) {

    }
}
