/*
 * Zooms the main orthographic camera in and drifts it toward a target point after Zoom is called,
 * then eases size and position back to where they started. Start must run before Update, because
 * it caches the camera, the starting size and position, and the smaller size to zoom to.
 */
using UnityEngine;

public class CameraZoom : MonoBehaviour {

	public float zoomSize;
	public float zoomSpeed;

	[HideInInspector]
	public bool zoomSmall = false;
	
	float originSize;
	float targetSize;
	
	[HideInInspector]
	public Vector2 blockPosition;
	Vector2 blockDirection;
	Vector2 originCameraPosition;
	public float moveSize;

	Camera cameraMain;
	Animator anim;
	
	// Use this for initialization
	void Start () {
		cameraMain=Camera.main;
		anim=cameraMain.GetComponent<Animator>();
		originSize=cameraMain.orthographicSize;
		// The zoom-in size is the starting size minus zoomSize; for example, 5 - 1 gives 4.
		targetSize=originSize-zoomSize;
		originCameraPosition=cameraMain.transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		blockDirection=Vector3.Normalize(blockPosition-(Vector2)cameraMain.transform.position);
	
		// Lerp only approaches its target, so zoom-in ends once the size comes within 0.1 of it;
		// for example, 5 shrinks until 4.1 and then eases back.
		if(cameraMain.orthographicSize<=targetSize+0.1f)
		{
			zoomSmall=false;
		}
		if(zoomSmall)
		{
			cameraMain.orthographicSize=Mathf.Lerp(cameraMain.orthographicSize,targetSize,zoomSpeed*Time.deltaTime);
			anim.applyRootMotion=true;
			// The goal is always one moveSize step past the current position, so the camera keeps
			// drifting toward the block for as long as zoomSmall holds.
			cameraMain.transform.position=Vector3.Lerp(cameraMain.transform.position,cameraMain.transform.position+(Vector3)blockDirection*moveSize,zoomSpeed*Time.deltaTime);
		}
		else
		{
			cameraMain.orthographicSize=Mathf.Lerp(cameraMain.orthographicSize,originSize,zoomSpeed*Time.deltaTime);
			cameraMain.transform.position=Vector3.Lerp(cameraMain.transform.position,originCameraPosition,zoomSpeed*Time.deltaTime);
		}
	}

	public void Zoom(Vector3 position)
	{
		zoomSmall=true;
		blockPosition=position;
	}
}
