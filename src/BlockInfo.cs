/*
 * A colored ball on a Unity 2D board. Dragging it past a distance threshold launches it in one of
 * four directions, and it deals with the balls it touches on the way. When it leaves the play
 * area, the color of the edge it crosses decides whether it scores or is destroyed as wrong. Start
 * caches the shared scene components and registers the ball with DataRecord; BlockInput forwards
 * mouse events to MouseDown and MouseDrag, which start the BlockMove and DetectOutEdge coroutines.
 * The sameColorNum and coinNum totals build up during a move and are paid out in OutEdge, and
 * DetectLiveBlocks moves to the next level once DataRecord reports no balls left.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System.Collections;

public class BlockInfo : MonoBehaviour {
    [HideInInspector]
    public bool destroyLock, canMove = true, beFreezed, moved;
    public Color blockColor;
    /// <summary>
    /// sameColorNum counts the balls this ball consumed during its move, and adding one for the
    /// ball itself gives the combo size; coinNum counts the coin balls it collected.
    /// </summary>
    protected int sameColorNum, coinNum;
    /// <summary>
    /// The launch direction, later replaced by an arrow's direction; OutEdge passes it to
    /// Edge.GetEdgeColor to pick the edge that was crossed.
    /// </summary>
    protected Vector2 direction;
    public GameObject circle;
    /// <summary>
    /// outEdge makes OutEdge run once. changeDirection ends BlockMove's loop when an arrow takes
    /// over the movement. blackholeEnter allows only one teleport per ball.
    /// </summary>
    protected bool outEdge, changeDirection, blackholeEnter;
    /// <summary>
    /// Pointer positions in screen pixels, taken at press and during drag.
    /// </summary>
    protected Vector2 originPosition, currentPosition;
    protected SceneControl sceneControl;
    protected InitializeBoard initializeBoard;
    public GameObject particle;
    protected Animator anim;
    protected CameraShake cameraShake;
    protected CameraZoom cameraZoom;
    protected Edge edge;
    protected BackgroundColor bgColor;
    protected Combo combo;
    protected AudioPlay audioPlay;
    protected Transform myTransform;
    protected DataRecord record;
    /// <summary>
    /// dragLength is in inches, because drag pixels are divided by Screen.dpi. freezeTime is in
    /// seconds.
    /// </summary>
    protected float dragLength = 0.1f, shakeDuration = 0.4f, shakeAmount = 0.7f, freezeTime = 5f;

    virtual protected void Start() {
        anim = GetComponent<Animator>();
        cameraShake = Camera.main.GetComponent<CameraShake>();
        // FindGameObjectWithTag returns null for a tag with no object, so the GameController,
        // Edge, Audio and Background objects must exist before any ball starts.
        GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
        sceneControl = gameController.GetComponent<SceneControl>();
        initializeBoard = gameController.GetComponent<InitializeBoard>();
        cameraZoom = gameController.GetComponent<CameraZoom>();
        combo = gameController.GetComponent<Combo>();
        record = gameController.GetComponent<DataRecord>();
        // Registers this ball in DataRecord's counts, which DetectLiveBlocks reads; subclasses
        // redirect this to their own tallies.
        SetRecord(true, 1);
        edge = GameObject.FindGameObjectWithTag("Edge").GetComponent<Edge>();
        audioPlay = GameObject.FindGameObjectWithTag("Audio").GetComponent<AudioPlay>();
        bgColor = GameObject.FindGameObjectWithTag("Background").GetComponent<BackgroundColor>();
        myTransform = transform;
        sceneControl.CheckSkill();
    }

    virtual protected void SetRecord(bool add, int i) {
        record.SetNormalBalls(add, i, gameObject);
    }

    public virtual void MouseDown() {
        if(sceneControl.pause) {
            return;
        }
        // A paused game ignores the press; otherwise the camera zooms to the ball and the pointer
        // position becomes the drag origin even when the ball is frozen, though only an unfrozen
        // ball plays Connected.
        cameraZoom.Zoom(myTransform.position);
        originPosition = Input.mousePosition;
        if(!beFreezed) {
            anim.Play("Connected");
        }
    }

    // 개별 기획에선 마우스 드래그를 통해 이동한다고 가정하고 코드 작성
    virtual public void MouseDrag() {
        if(!moved && !sceneControl.pause && !beFreezed) {
            currentPosition = Input.mousePosition;
            // Example: with dpi 320 and a drag of (40, -20) pixels, the magnitude is 44.7 / 320 =
            // 0.14 inches, which is at least 0.1, and the horizontal part is larger, so the ball
            // goes right.
            Vector2 length = currentPosition - originPosition;
            float horizontalLength = length.x / Screen.dpi;
            float verticalLength = length.y / Screen.dpi;
            float horizontalValue = Mathf.Abs(horizontalLength);
            float verticalValue = Mathf.Abs(verticalLength);
            if(length.magnitude / Screen.dpi >= dragLength) {
                // When both axes are equal the vertical cases win, since they use >= and the
                // horizontal cases use >.
                if(verticalLength > 0 && verticalValue >= horizontalValue) {
                    // Assigning the field inside the call stores the direction for OutEdge.
                    // BlockMove sets moved before its first yield, so later drag events in the
                    // same gesture do nothing.
                    StartCoroutine(BlockMove(direction = Vector2.up));
                }
                else if(verticalLength < 0 && verticalValue >= horizontalValue) {
                    StartCoroutine(BlockMove(direction = Vector2.down));
                }
                else if(horizontalLength > 0 && horizontalValue > verticalValue) {
                    StartCoroutine(BlockMove(direction = Vector2.right));
                }
                else if(horizontalLength < 0 && horizontalValue > verticalValue) {
                    StartCoroutine(BlockMove(direction = Vector2.left));
                }
            }
        }
    }

    /// <summary>
    /// Moves 2.5 units every frame, with no deltaTime, until changeDirection is set. A pause only
    /// skips the step, so the loop keeps waiting.
    /// </summary>
    virtual protected IEnumerator BlockMove(Vector2 direction) {
        moved = true;
        StartCoroutine(DetectOutEdge());
        while(!changeDirection) {
            if(!sceneControl.pause) {
                myTransform.Translate(direction * 2.5f);
            }
            yield return null;
        }
        changeDirection = false;
    }

    virtual protected IEnumerator DetectOutEdge() {
        // The play area is computed once in world space: the full screen width, with buttonHeight
        // pixels cut from both the top and the bottom.
        Vector2 topRight = Camera.main.ScreenToWorldPoint(
            new Vector2(Screen.width, Screen.height - sceneControl.buttonHeight));
        Vector2 bottomLeft = Camera.main.ScreenToWorldPoint(new Vector2(0, sceneControl.buttonHeight));
        // Checks every frame without end; the loop stops only when the object is destroyed or its
        // coroutines are stopped, and outEdge keeps OutEdge from firing twice.
        while(true) {
            if(myTransform.position.y > topRight.y || myTransform.position.y < bottomLeft.y ||
                myTransform.position.x > topRight.x || myTransform.position.x < bottomLeft.x) {
                if(!outEdge) {
                    OutEdge();
                }
            }
            yield return null;
        }
    }

    virtual protected void OutEdge() {
        // outEdge is set before the pause and moved checks, so an exit while paused is used up and
        // does not score later.
        outEdge = true;
        Color edgeColor = edge.GetEdgeColor(myTransform.position, direction);
        if(!sceneControl.pause && moved) {
            Debug.Log(blockColor + "," + edgeColor);
            if(blockColor == edgeColor) {
                // A matching edge always adds 5% of playTime. A move that consumed balls adds
                // another 5%, and four or more balls in total adds 10% more. Example: sameColorNum
                // 2 gives AddScore(3) and StartCombo(3); sameColorNum 3 gives 4 balls, 20% of
                // playTime and AllClear.
                sceneControl.AddCurrentTime(0.05f * sceneControl.playTime);
                if(sameColorNum != 0) {
                    audioPlay.PlayCombo();
                    bgColor.BackgroundChange(blockColor);
                    sceneControl.AddCurrentTime(0.05f * sceneControl.playTime);
                    CreateBigCircle();
                    if(sameColorNum + 1 >= 4) {
                        sceneControl.AddCurrentTime(0.1f * sceneControl.playTime);
                        // The early return skips the coin payout and DestroyBlock here. AllClear
                        // later pays coinNum and destroys every live ball of this color.
                        StartCoroutine(AllClear());
                        return;
                    }
                    else {
                        sceneControl.AddScore(sameColorNum + 1, false);
                        combo.StartCombo(sameColorNum + 1);
                    }
                }
                else {
                    combo.StartCombo(1);
                }
                if(coinNum != 0) {
                    sceneControl.AddCoin(coinNum);
                }
                CreateMiddleCircle();
                DestroyBlock();
            }
            else {
                // On a mismatch, Strategy levels refresh the move counter, then time is lost and
                // the ball is destroyed as wrong.
                if(sceneControl.levelType == LevelType.Strategy) {
                    sceneControl.SetMoveText(initializeBoard.moves);
                }
                sceneControl.DecreaseTime();
                DestroyBlockWrong();
            }
        }
    }

    public virtual void DestroyBlockWrong() {
        if(destroyLock) {
            return;
        }
        destroyLock = true;
        bgColor.Grey();
        // The shake is 1.7 times the default amount, which is 1.19 with shakeAmount 0.7.
        cameraShake.ShakeCamera(shakeDuration, shakeAmount * 1.7f);
        audioPlay.PlayFreeze();
        if(particle != null) {
            Instantiate(particle, myTransform.position, Quaternion.identity);
        }
        // This path keeps the liveBlocks and DataRecord bookkeeping of DestroyPrepare but does not
        // count record.destroy, takes score back for the balls consumed, and ends the combo.
        initializeBoard.liveBlocks.Remove(gameObject);
        if(sameColorNum != 0) {
            sceneControl.DecreaseScore(sameColorNum);
        }
        sceneControl.CheckSkill();
        combo.EndCombo();
        SetRecord(false, -1);
        // DetectLiveBlocks runs here too, so a wrong exit by the last ball still moves to the next
        // level.
        DetectLiveBlocks();
        Destroy(gameObject);
    }

    public void DestroyBlock() {
        if(destroyLock) {
            return;
        }
        destroyLock = true;
        // Only this path counts in record.destroy. Unity's Destroy takes effect at the end of the
        // frame, so callers can still use the ball after this returns, as AllClear and
        // OnTriggerEnter2D do with CreateCircle.
        record.destroy++;
        DestroyPrepare();
        DetectLiveBlocks();
        Destroy(gameObject);
    }

    /// <summary>
    /// Used when clearing leftovers in DetectLiveBlocks. Skipping detection keeps that loop from
    /// re-entering and calling NextLevel again.
    /// </summary>
    public void DestroyBlockNoDetect() {
        if(destroyLock) {
            return;
        }
        destroyLock = true;
        DestroyPrepare();
        Destroy(gameObject);
    }

    virtual protected void DestroyPrepare() {
        // Sound, score and shake are the shared effects of a normal destroy; DestroySound is the
        // hook that subclasses override.
        DestroySound();
        sceneControl.AddScore();
        cameraShake.ShakeCamera();
        if(particle != null) {
            Instantiate(particle, myTransform.position, Quaternion.identity);
        }
        // The clearing loop in DetectLiveBlocks always takes index 0, and only ends because this
        // removes the ball.
        initializeBoard.liveBlocks.Remove(gameObject);
        SetRecord(false, -1);
        sceneControl.CheckSkill();
    }

    virtual protected void DestroySound() {
        audioPlay.PlayButton();
    }

    virtual protected void DetectLiveBlocks() {
        // The level counts as cleared only when DataRecord reports no bomb or normal balls and an
        // empty normalBallsList. Any balls still in liveBlocks then are cleared without detection,
        // and finish stops NextLevel after the game ends.
        if(record.boomBalls != 0 || record.normalBalls != 0) {
            return;
        }
        if(record.normalBallsList.Count != 0) {
            return;
        }
        if(initializeBoard.liveBlocks.Count > 0) {
            while(initializeBoard.liveBlocks.Count != 0) {
                initializeBoard.liveBlocks[0].GetComponent<BlockInfo>().DestroyBlockNoDetect();
            }
        }
        if(!sceneControl.finish) {
            initializeBoard.NextLevel();
        }
    }

    public void FreezeBlockCoroutine() {
        // Public so that a FreezeBlock area can freeze this ball; each call starts its own timer
        // coroutine.
        StartCoroutine(FreezeBlock());
        sceneControl.CheckSkill();
    }

    protected IEnumerator FreezeBlock() {
        // For freezeTime seconds, beFreezed blocks dragging and the Connected animation.
        beFreezed = true;
        canMove = false;
        anim.SetBool("BeFreezed", true);
        yield return new WaitForSeconds(freezeTime);
        beFreezed = false;
        canMove = true;
        anim.SetBool("BeFreezed", false);
    }

    protected IEnumerator AllClear() {
        audioPlay.PlayAllClear();
        yield return new WaitForSeconds(0.3f);
        // The list is copied because each DestroyBlock removes its ball from liveBlocks during the
        // loop.
        GameObject[] blocks = initializeBoard.liveBlocks.ToArray();
        for(int i = 0; i < blocks.Length; i++) {
            if(blocks[i].GetComponent<BlockInfo>().blockColor == blockColor) {
                BlockInfo blockInfo = blocks[i].GetComponent<BlockInfo>();
                if(blockInfo.GetType() == typeof(CoinBlockInfo)) {
                    coinNum++;
                }
                blockInfo.DestroyBlock();
                blockInfo.CreateCircle();
                sameColorNum++;
            }
        }
        // Example: entering with sameColorNum 3 and matching 5 live balls gives 8, then 7, so
        // StartCombo(8).
        sameColorNum--;
        sceneControl.AddCoin(coinNum);
        cameraShake.ShakeCamera(shakeDuration, shakeAmount);
        combo.StartCombo(sameColorNum + 1);
    }

    virtual protected void OnTriggerEnter2D(Collider2D collision) {
        // Only a launched ball reacts. Types are compared exactly with GetType, so a subclass of a
        // listed type falls to the last branch.
        if(!moved) {
            return;
        }
        if(collision.CompareTag("Block")) {
            BlockInfo blockInfo = collision.GetComponent<BlockInfo>();
            if(blockInfo.GetType() == typeof(ArrowBlockInfo)) {
                TurnDirection(blockInfo);
                // An arrow turns this ball and counts as one consumed ball.
                sameColorNum++;
            }
            else if(blockInfo.GetType() == typeof(BlackholeInfo)) {
                BlackholeInfo blackholeInfo = (BlackholeInfo)blockInfo;
                blackholeInfo.CreateMiddleCircle();
                audioPlay.PlayBlackhole();
                if(!blackholeEnter) {
                    blackholeEnter = true;
                    // The ball jumps to the other of the two entries in blackholeList: index 1
                    // leads to entry 0, and any other index leads to entry 1. Touching the partner
                    // blackhole then plays its effects but gives no second jump.
                    int targetIndex = (blackholeInfo.index == 1) ? 0 : 1;
                    myTransform.position = record.blackholeList[targetIndex].gameObject.transform.position;
                }
            }
            else if(blockInfo.GetType() == typeof(BlankBlockInfo)) {
                sameColorNum++;
                // The blank ball takes this ball's circle and particle prefabs, so its destroy
                // effects match the moving ball.
                blockInfo.circle = circle;
                blockInfo.particle = particle;
                blockInfo.CreateCircle();
                blockInfo.DestroyBlock();
            }
            else {
                if(blockColor != blockInfo.blockColor) {
                    if(blockInfo.GetType() == typeof(BoomBlockInfo)) {
                        BoomBlockInfo boomBlockInfo = (BoomBlockInfo)blockInfo;
                        // A bomb of another color without colorBoom is consumed like a match; any
                        // other mismatch costs time and destroys both balls as wrong.
                        if(!boomBlockInfo.colorBoom) {
                            sameColorNum++;
                            blockInfo.DestroyBlock();
                            return;
                        }
                    }
                    if(sceneControl.levelType == LevelType.Strategy) {
                        sceneControl.SetMoveText(initializeBoard.moves);
                    }
                    sceneControl.DecreaseTime();
                    DestroyBlockWrong();
                    blockInfo.DestroyBlockWrong();
                }
                else {
                    // A same-colored coin ball adds a coin and plays the coin effect; any other
                    // same-colored ball gets the small circle.
                    if(blockInfo.GetType() == typeof(CoinBlockInfo)) {
                        coinNum++;
                        audioPlay.PlayCoin();
                        blockInfo.CreateMiddleCircle();
                    }
                    else {
                        blockInfo.CreateCircle();
                    }
                    blockInfo.DestroyBlock();
                    sameColorNum++;
                }
            }
        }
    }
    protected void TurnDirection(BlockInfo blockInfo) {
        blockInfo.CreateCircle();
        // StopAllCoroutines ends BlockMove and the old DetectOutEdge, along with any freeze or
        // AllClear coroutine on this ball, so edge detection must be restarted before the new
        // movement starts.
        StopAllCoroutines();
        StartCoroutine(DetectOutEdge());
        StartCoroutine(ChangeDirection((ArrowBlockInfo)blockInfo));
        blockInfo.DestroyBlock();
    }

    private IEnumerator ChangeDirection(ArrowBlockInfo blockInfo) {
        changeDirection = true;
        // The ball snaps to the arrow's position and updates direction so that OutEdge reads the
        // arrow's direction. It then moves 2.5 units per frame until it is destroyed or another
        // arrow restarts its coroutines.
        myTransform.position = blockInfo.transform.position;
        Vector2 arrowDirection = blockInfo.arrowDirection;
        direction = arrowDirection;
        while(true) {
            if(!sceneControl.pause) {
                myTransform.Translate(arrowDirection * 2.5f);
            }
            yield return null;
        }
    }

    public void CreateCircle() {
        // Circle objects destroy themselves three seconds after they are spawned.
        Instantiate(circle, myTransform.position, Quaternion.identity).GetComponent<Circle>().SmallCircle();
    }

    public void CreateMiddleCircle() {
        Instantiate(circle, myTransform.position + new Vector3(0, 0, 1), Quaternion.identity).GetComponent<Circle>().CoinCircle();
    }

    protected void CreateBigCircle() {
        Instantiate(circle, myTransform.position, Quaternion.identity).GetComponent<Circle>().BigCircle();
    }

    public void Boom() {
        // BoomBlockInfo calls this to mark a ball it has collected.
        anim.Play("Boom");
    }
}
