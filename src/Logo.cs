/*
 * Shows the logo scene for delayTime seconds, 2.5 by default, then loads the scene named Menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Logo : MonoBehaviour {
	public float delayTime = 2.5f;

	void Start () {
		StartCoroutine(EnterMenu());
	}

	IEnumerator EnterMenu(){
	    yield return new WaitForSeconds(delayTime);
		SceneManager.LoadScene ("Menu");
	}
}
