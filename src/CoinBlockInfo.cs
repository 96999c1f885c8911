/*
 * A coin ball that plays a breathing animation and uses the coin sound when destroyed.
 */
using UnityEngine;

public class CoinBlockInfo : BlockInfo
{
    override protected void Start() {
        base.Start();
        anim.SetBool("Breathe", true);
        // Starting at one means a launched coin ball pays its own coin in OutEdge.
        ++coinNum;
    }

    override protected void DestroySound() {
        audioPlay.PlayCoin();
    }
}
