/*
 * Plays the game's sound effects, each Play method starting its own AudioSource. Combo sounds step
 * through a clip array played on the edge source, moved by AddComboNum and ResetComboNum. Switch
 * mutes or unmutes the sources and stores the choice in the shared Data prefab.
 */
using UnityEngine;

public class AudioPlay : MonoBehaviour {

    public AudioSource button;
    public AudioSource comboUp;
    public AudioSource boom;
    public AudioSource freeze;
    public AudioSource gameOver;
    public AudioSource allClear;
    public AudioSource skill;
    public AudioSource next;
    public AudioSource edge;
    public AudioSource score;
    public AudioSource coin;
    public AudioSource clock;
    public AudioSource newRecord;
    public AudioSource blackhole;

    public AudioClip[] combo;
    int comboNum;

    public SceneControl sceneControl;

    public void PlayButton() {
        // The click is dropped while the combo-up sound plays so the two do not overlap; the null
        // check lets scenes without a combo-up source still click.
        if (comboUp != null && comboUp.isPlaying) {
            return;
        }

        button.Play();
    }

    public void PlayComboUp() {
        comboUp.Play();
    }

    public void PlayBoom() {
        boom.Play();
    }

    public void PlayFreeze() {
        freeze.Play();
    }

    public void PlayGameOver() {
        gameOver.Play();
    }

    public void PlayAllClear() {
        allClear.Play();
    }

    public void PlaySkill() {
        if (!sceneControl.pause) {
            skill.Play();
        }
    }

    public void PlayNext() {
        next.Play();
    }

    public void PlayCombo() {
        // Swaps the current combo clip into the edge source, which keeps that clip until the next
        // call.
        edge.clip = combo[comboNum];
        edge.Play();
    }

    public void PlayScore() {
        score.Play();
    }

    public void PlayCoin() {
        coin.Play();
    }

    public void PlayClock() {
        clock.Play();
    }

    public void PlayNewRecord() {
        newRecord.Play();
    }

    public void PlayBlackhole() {
        blackhole.Play();
    }

    public void AddComboNum() {
        // Stops at the last clip: with five clips the index rises to 4 and stays there, so long
        // combos repeat the highest sound.
        if (comboNum < combo.Length -1) {
            comboNum++;
        }
    }

    public void ResetComboNum() {
        comboNum = 0;
    }

    public void Switch() { //on and off
        AudioSource[] audio = transform.GetComponentsInChildren<AudioSource>();
        // The Menu has no SceneControl; the shared Data prefab holds the same setting.
        LoadData data = (Resources.Load("Data", typeof(GameObject)) as GameObject).GetComponent<LoadData>();

        // The direction comes from the stored flag, not from the sources' current mute state.
        if (data.sound) {
            for(int i = 0; i < audio.Length; i++) {
                audio[i].mute = true;
            }
            data.sound = false;
        } else {
            for (int i = 0; i < audio.Length; i++) {
                audio[i].mute = false;
            }
            data.sound = true;
        }
    }
}
