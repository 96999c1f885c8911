/*
 * Keeps one background music player alive across scene loads and destroys any later copy tagged
 * BGM. Music starts only when the Data prefab's music flag is on. In the Level scene the level
 * type chooses the clip, and Switch pauses or resumes playback while writing the flag back.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BGM : MonoBehaviour {

    public AudioSource audioSource;
    public AudioClip arcade;
    public AudioClip strategy;
    public AudioClip time;
    public LoadData data;

    void Start() {
        // The count includes this object, so more than one means a player survives from an earlier
        // scene and this copy removes itself.
        if (GameObject.FindGameObjectsWithTag("BGM").Length > 1) {
            Destroy(gameObject);
        } else {
            DontDestroyOnLoad(gameObject);
            PlayMusic();
            SelectBGM();
        }
    }

    void PlayMusic() {
        GameObject dataObject = Resources.Load("Data", typeof(GameObject)) as GameObject;
        data = dataObject.GetComponent<LoadData>();

        if (data.music) {
            audioSource.Play();
        }
    }

    public void SelectBGM() {
        if(SceneManager.GetActiveScene() == SceneManager.GetSceneByName("Level")) {
            SceneControl sceneControl = GameObject.FindGameObjectWithTag("GameController").GetComponent<SceneControl>();

            switch (sceneControl.levelType) {
                case LevelType.Arcade:
                    // An unchanged clip is left alone, so another level of the same type does not
                    // restart the track.
                    if(audioSource.clip != arcade) {
                        audioSource.clip = arcade;
                        PlayMusic();
                    }

                    break;

                case LevelType.Strategy:
                    if (audioSource.clip != strategy) {
                        audioSource.clip = strategy;
                        PlayMusic();
                    }

                    break;

                case LevelType.Time:
                    if (audioSource.clip != time) {
                        audioSource.clip = time;
                        PlayMusic();
                    }

                    break;
            }
        }
    }

    public void Switch() { //on and off
        GameObject dataObject = Resources.Load("Data", typeof(GameObject)) as GameObject;
        data = dataObject.GetComponent<LoadData>();

        // The toggle follows playback state: with music stopped, even if the flag was already off,
        // it starts playing and sets the flag on.
        if (audioSource.isPlaying) {
            audioSource.Pause();
            data.music = false;
        } else {
            audioSource.Play();
            data.music = true;
        }
    }
}
