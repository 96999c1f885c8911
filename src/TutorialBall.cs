/*
 * Sends a colored ball sliding in the main direction of a drag, then judges it by the edge it
 * leaves through. The drag only counts while isFixed and Tutorial.canTouch are true, and only once
 * per ball. A matching edge color destroys the ball with circle effects. An edge of another color,
 * or a block of another color hit on the way, shakes the camera hard and restarts the tutorial
 * level through Tutorial. SetRecord is called with +1 in Start and with -1 on each removal path.
 */
using System.Collections;
using UnityEngine;

public class TutorialBall : BlockInfo
{
    protected float barHeight;
    Tutorial tutorial;
    bool restart;
    public bool isFixed = true;

    protected override void Start()
    {
        blockColor = GetComponent<SpriteRenderer>().color;
        GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
        anim = GetComponent<Animator>();
        cameraShake = Camera.main.GetComponent<CameraShake>();
        cameraZoom = gameController.GetComponent<CameraZoom>();
        record = gameController.GetComponent<DataRecord>();
        tutorial = gameController.GetComponent<Tutorial>();
        edge = GameObject.FindGameObjectWithTag("Edge").GetComponent<Edge>();
        audioPlay = GameObject.FindGameObjectWithTag("Audio").GetComponent<AudioPlay>();
        // Scales 150 pixels by the average of the width and height ratios to 1080x1920; 1080x1920
        // gives 150, 720x1280 gives 100.
        barHeight = 150f * ((Screen.height / 1920f + Screen.width / 1080f) / 2f);
        myTransform = transform;
        SetRecord(true, 1);
    }

    public override void MouseDown()
    {
        cameraZoom.Zoom(myTransform.position);
        // Press point that MouseDrag measures the drag from.
        originPosition = Input.mousePosition;
        if (!beFreezed)
        {
            anim.Play("Connected");
        }
        
    }

    public override void MouseDrag()
    {
        // moved is set in BlockMove, so later drags on the same ball are ignored.
        if (!moved && tutorial.canTouch && isFixed)
        {
            currentPosition = Input.mousePosition;
            Vector2 moveDir = currentPosition - originPosition;
            // Dividing by dpi turns pixels into inches, so dragLength is a physical distance.
            float dirX = moveDir.x / Screen.dpi;
            float dirY = moveDir.y / Screen.dpi;
            float dirXAbs = Mathf.Abs(dirX);
            float dirYAbs = Mathf.Abs(dirY);
            if (moveDir.magnitude / Screen.dpi >= dragLength)
            {
                // An exact tie between the axes goes vertical, since the horizontal branches need
                // a strictly larger x.
                if (dirY > 0 && dirYAbs >= dirXAbs)
                {
                    direction = Vector2.up;
                    StartCoroutine(BlockMove(direction));
                }
                else if (dirY < 0 && dirYAbs >= dirXAbs)
                {
                    direction = Vector2.down;
                    StartCoroutine(BlockMove(direction));
                }
                else if (dirX > 0 && dirXAbs > dirYAbs)
                {
                    direction = Vector2.right;
                    StartCoroutine(BlockMove(direction));
                }
                else if (dirX < 0 && dirXAbs > dirYAbs)
                {
                    direction = Vector2.left;
                    StartCoroutine(BlockMove(direction));
                }
            }
        }
    }

    protected override IEnumerator BlockMove(Vector2 direction)
    {
        moved = true;

        // Turns off the TutorialMoveUp animation as soon as the ball starts moving.
        PlayTutorialMoveUp(false);

        StartCoroutine(DetectOutEdge());
        while (true)
        {
            // The loop has no exit and moves 2.5 units every frame for as long as the coroutine
            // lives.
            myTransform.Translate(direction * 2.5f);
            yield return null;
        }
    }

    protected override IEnumerator DetectOutEdge()
    {
        // The play area is the screen minus a barHeight strip at the top and at the bottom,
        // converted to world space once when detection starts.
        Vector2 topRight = Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height - barHeight));
        Vector2 bottomLeft = Camera.main.ScreenToWorldPoint(new Vector2(0, barHeight));
        while (true)
        {
            if (myTransform.position.y > topRight.y || myTransform.position.y < bottomLeft.y ||
                myTransform.position.x > topRight.x || myTransform.position.x < bottomLeft.x)
            {
                // outEdge stops OutEdge from running again on later frames while the ball stays
                // outside.
                if (!outEdge)
                {
                    OutEdge();
                }
            }
            yield return null;
        }
    }
    protected override void OutEdge()
    {
        outEdge = true;
        Color edgeColor = edge.GetEdgeColor(myTransform.position, direction);
        if (moved)
        {
            if (blockColor == edgeColor)
            {
                // sameColorNum counts same-colored blocks absorbed on the way; any such hit adds
                // the combo sound and a big circle.
                if (sameColorNum == 0)
                {
                    CreateMiddleCircle();
                    DestroyBlock();
                }
                else
                {
                    audioPlay.PlayCombo();
                    CreateBigCircle();
                    CreateMiddleCircle();
                    DestroyBlock();
                }
            }
            else
            {
                DestroyBlockWrong();
            }
        }
    }
    public override void DestroyBlockWrong()
    {

        // Set before DetectLiveBlocks so that a wrong move restarts the level instead of
        // advancing it, even when no normal balls remain.
        restart = true;

        // Shakes 1.7 times harder than a normal destroy, using this block's own shakeDuration and
        // shakeAmount.
        cameraShake.ShakeCamera(shakeDuration, shakeAmount * 1.7f);
        audioPlay.PlayFreeze();
        if (particle != null)
        {
            Instantiate(particle, myTransform.position, Quaternion.identity);
        }
        SetRecord(false, -1);
        DetectLiveBlocks();
        Destroy(gameObject);
        // Unity carries out Destroy at the end of the frame, so this call still runs after it.
        tutorial.RestartLevel();
    }

    protected override void DestroyPrepare()
    {
        DestroySound();
        cameraShake.ShakeCamera();
        if (particle != null)
        {
            Instantiate(particle, myTransform.position, Quaternion.identity);
        }
        SetRecord(false, -1);
    }

    protected override void DetectLiveBlocks()
    {
        // restart is never cleared on this object, so once it is set, this ball can no longer
        // advance the level.
        if (record.normalBalls == 0 && !restart)
        {
            tutorial.NextLevel();
        }
    }

    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        // Contacts made before the ball is sent moving are ignored.
        if (!moved)
            return;
        if (collision.CompareTag("Block"))
        {
            BlockInfo blockInfo = collision.GetComponent<BlockInfo>();
            // A different color destroys both objects as wrong moves; the same color removes only
            // the other block and counts it toward the combo.
            if (blockColor != blockInfo.blockColor)
            {
                DestroyBlockWrong();
                blockInfo.DestroyBlockWrong();
            }
            else
            {
                blockInfo.CreateCircle();
                blockInfo.DestroyBlock();
                sameColorNum++;
            }
        }
    }

    public void PlayDisappear()
    {
        anim.SetTrigger("Disappear");
        StartCoroutine(DestroyBall());
    }

    IEnumerator DestroyBall()
    {
        // Waits one second, letting the Disappear animation play before the record and
        // object are removed.
        yield return new WaitForSeconds(1f);
        SetRecord(false, -1);
        Destroy(gameObject);
    }
    #region Tutorial
    public void PlayTutorialMoveUp(bool play)
    {
        anim.SetBool("TutorialMoveUp", play);
    }
    #endregion
}
