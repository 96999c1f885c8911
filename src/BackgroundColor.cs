/*
 * Fades the background sprite's color with coroutines, starting from a random one of four
 * background shades. BackgroundChange turns game colors into their background shades and remembers
 * the result as origin, which Grey flashes back to. Each public entry stops running fades first so
 * two never write the color at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BackgroundColor : MonoBehaviour {

    ColorControl colorControl;
    public SpriteRenderer spriteRenderer;
    public SpriteRenderer background;
    Color bgGrey;
    Color origin;

    void Start() {
        colorControl = GameObject.FindGameObjectWithTag("GameController").GetComponent<ColorControl>();
        bgGrey = colorControl.grey;
        Color[] bgColor = { colorControl.bgBlue, colorControl.bgGreen, colorControl.bgRed, colorControl.bgYellow };
        BackgroundChange(bgColor[Random.Range(0, bgColor.Length)]);
    }

    IEnumerator TurnColor(Color end, float time) {
        // Progress is elapsed time over duration: with time 1 and 0.5 s gone the color is halfway.
        // Color.Lerp clamps at the end color, so the loop ends once the full time has passed.
        float t = Time.time;
        Color start = spriteRenderer.color;

        while (spriteRenderer.color != end) {
            spriteRenderer.color = Color.Lerp(start, end, (Time.time - t) / time);

            yield return null;
        }
    }

    public IEnumerator BackgroundFlash(Color target, Color end) {
        // Reaches the flash color in a third of a second, then fades back over two thirds; the
        // return fade is not awaited.
        yield return StartCoroutine(TurnColor(target, 1f / 3));
        StartCoroutine(TurnColor(end, 1f / 1.5f));
    }

    public void BackgroundChange(Color end) { //change to one color
        StopAllCoroutines();

        if (end == colorControl.red) {
            end = colorControl.bgRed;
        } else if (end == colorControl.blue) {
            end = colorControl.bgBlue;
        } else if (end == colorControl.green) {
            end = colorControl.bgGreen;
        } else if (end == colorControl.yellow) {
            end = colorControl.bgYellow;
        }

        origin = end;
        StartCoroutine(TurnColor(end, 1f));
    }

    public void Grey() {
        StopAllCoroutines();
        StartCoroutine(BackgroundFlash(bgGrey, origin));
    }

    public void Rainbow() {
        StopAllCoroutines();
        StartCoroutine(RainbowCoroutine());
    }

    IEnumerator RainbowCoroutine() {
        // Captures the current color, mid-fade if one was running, and overwrites origin so a
        // later Grey also returns here.
        origin = spriteRenderer.color;

        yield return StartCoroutine(TurnColor(colorControl.bgBlue, 1f / 6));
        yield return StartCoroutine(TurnColor(colorControl.bgGreen, 1f / 6));
        yield return StartCoroutine(TurnColor(colorControl.bgRed, 1f / 6));
        yield return StartCoroutine(TurnColor(colorControl.bgYellow, 1f / 6));
        StartCoroutine(TurnColor(origin, 1f / 6));
    }
}
