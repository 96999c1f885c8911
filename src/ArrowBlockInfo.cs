using UnityEngine;

public class ArrowBlockInfo : BlockInfo {

    /// <summary>
    /// Set in code from the arrow's facing, so hidden from the inspector.
    /// </summary>
    [HideInInspector]
    public Vector2 arrowDirection;

    protected override void Start() {
        base.Start();
        // The ball is placed unrotated, so the facing is that of its arrow sprite.
        arrowDirection = myTransform.FindChild("Arrow").up;
    }

    protected override void SetRecord(bool add, int i) {
        record.SetArrow(add, i);
    }

    /// <summary>
    /// Arrow tiles cannot be dragged; a click only zooms the camera, and not while paused.
    /// </summary>
    public override void MouseDown() {
        if (sceneControl.pause) {
            return;
        }

        cameraZoom.Zoom(myTransform.position);
    }

    public override void MouseDrag() {

    }

    /// <summary>
    /// Left empty so arrow tiles ignore the trigger handling of BlockInfo.
    /// </summary>
    protected override void OnTriggerEnter2D(Collider2D collision) {

    }
}
