/*
 * A bomb ball that collects every ball it touches, other than arrows and blackholes, and destroys
 * them together after it leaves the play area. It counts in DataRecord's bomb tally. A bomb
 * without colorBoom detonates through any edge. A colorBoom bomb detonates only through an edge of
 * its own color, and otherwise destroys the collected balls and then itself as wrong.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Gathers every ball it touches and destroys them when it leaves; only a valid edge scores them.
/// </summary>
public class BoomBlockInfo : BlockInfo {
    /// <summary>
    /// When false, any edge detonates this bomb, and a moving ball of another color consumes it
    /// instead of failing.
    /// </summary>
    public bool colorBoom;
    /// <summary>
    /// Collected balls stay in liveBlocks until detonation; their destroyLock stops them from being
    /// destroyed twice.
    /// </summary>
    private System.Collections.Generic.List<BlockInfo> waitBoomList = new System.Collections.Generic.List<BlockInfo>();

    protected override void SetRecord(bool add, int i) {
        record.SetBoom(add, i);
    }

    protected override void OutEdge() {
        outEdge = true;
        Color edgeColor = edge.GetEdgeColor(myTransform.position, direction);
        if(!sceneControl.pause && moved) {
            if(!colorBoom || (colorBoom && blockColor == edgeColor)) {
                StartCoroutine(WaitBoom());
            }
            else {
                for(int i = 0; i < waitBoomList.Count; i++) {
                    waitBoomList[i].DestroyBlock();
                }
                if(sceneControl.levelType == LevelType.Strategy) {
                    sceneControl.SetMoveText(initializeBoard.moves);
                }
                // Unlike the base exit, this wrong exit calls no DecreaseTime.
                DestroyBlockWrong();
            }
        }
    }

    private IEnumerator WaitBoom() {
        audioPlay.PlayBoom();
        bgColor.Rainbow();
        if(colorBoom) {
            bgColor.BackgroundChange(blockColor);
        }
        // Detonation always adds 10% of playTime. Example: three collected balls give AddScore(4)
        // and StartCombo(4).
        sceneControl.AddCurrentTime(0.1f * sceneControl.playTime);
        if(coinNum != 0) {
            sceneControl.AddCoin(coinNum);
        }
        if(sameColorNum != 0) {
            CreateBigCircle();
            sceneControl.AddScore(sameColorNum + 1, false);
            combo.StartCombo(sameColorNum + 1);
        }
        else {
            combo.StartCombo(1);
        }
        cameraShake.ShakeCamera(shakeDuration, shakeAmount * 0.5f);
        // The collected balls play Boom for 0.3 seconds before the copied list is destroyed, and
        // the bomb is destroyed last.
        yield return new WaitForSeconds(0.3f);
        BlockInfo[] blocks = waitBoomList.ToArray();
        for(int i = 0; i < blocks.Length; i++) {
            blocks[i].DestroyBlock();
        }
        DestroyBlock();
    }

    protected override void OnTriggerEnter2D(Collider2D collision) {
        if(!moved) {
            return;
        }
        if(collision.CompareTag("Block")) {
            BlockInfo blockInfo = collision.GetComponent<BlockInfo>();
            if(blockInfo.GetType() == typeof(ArrowBlockInfo)) {
                TurnDirection(blockInfo);
            }
            else if(blockInfo.GetType() == typeof(BlackholeInfo)) {
                BlackholeInfo blackholeInfo = (BlackholeInfo)blockInfo;
                blackholeInfo.CreateMiddleCircle();
                audioPlay.PlayBlackhole();
                if(!blackholeEnter) {
                    blackholeEnter = true;
                    int targetIndex = (blackholeInfo.index == 1) ? 0 : 1;
                    myTransform.position = record.blackholeList[targetIndex].gameObject.transform.position;
                }
            }
            else {
                // There is no color check, so other colors and other bombs are collected too;
                // arrows, unlike in the base class, add nothing to sameColorNum.
                if(blockInfo.GetType() == typeof(CoinBlockInfo)) {
                    ++coinNum;
                }
                sameColorNum++;
                audioPlay.PlayButton();
                waitBoomList.Add(blockInfo);
                blockInfo.Boom();
            }
        }
    }
}
