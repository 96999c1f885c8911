/*
 * A time ball that moves like the base ball, but its press plays a clock animation and its destroy
 * adds addTime with the skill sound.
 */
using UnityEngine;

public class TimeBlockInfo : BlockInfo
{
    public int addTime;

    override public void MouseDown() {
        if(sceneControl.pause) {
            return;
        }
        cameraZoom.Zoom(myTransform.position);
        originPosition = Input.mousePosition;
        if(!beFreezed) {
            anim.Play("Connected_Clock");
        }
    }

    /// <summary>
    /// This replaces the whole DestroyPrepare, so it repeats the base bookkeeping (score, shake,
    /// particle, liveBlocks removal and unregistering) that DetectLiveBlocks depends on.
    /// </summary>
    override protected void DestroyPrepare() {
        audioPlay.PlaySkill();
        sceneControl.AddCurrentTimeExtreme(addTime);
        sceneControl.AddScore();
        cameraShake.ShakeCamera();
        if(particle != null) {
            Instantiate(particle, myTransform.position, Quaternion.identity);
        }
        initializeBoard.liveBlocks.Remove(gameObject);
        SetRecord(false, -1);
        sceneControl.CheckSkill();
    }
}
