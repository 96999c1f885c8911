using UnityEngine;

/// <summary>
/// The coloured border of the play area (the screen less the bars at the top and bottom). Four
/// segments, red, green, blue and yellow, each a side long, start on the top, right, bottom and
/// left sides and move round clockwise at edgeMoveSpeed sides a second while the round runs.
/// </summary>
public class Edge : MonoBehaviour {
	public float edgeMoveSpeed;
	float offset;//邊線位移（以邊為單位）
	bool move = true;
	Vector2 bottomLeft, topRight;
	ColorControl colorControl;
	SceneControl sceneControl;

	void Start() {
		GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
		colorControl = gameController.GetComponent<ColorControl>();
		sceneControl = gameController.GetComponent<SceneControl>();
		// The Tutorial scene has no SceneControl; its bar is the one TutorialBall leaves out.
		float bar = sceneControl != null ? sceneControl.buttonHeight :
			150f * ((Screen.height / 1920f + Screen.width / 1080f) / 2f);
		bottomLeft = Camera.main.ScreenToWorldPoint(new Vector2(0, bar));
		topRight = Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height - bar));
		DrawLines();
	}

	void Update() {
		if (sceneControl != null && sceneControl.finish) {
			move = false;
		}
		if (move && (sceneControl == null || !sceneControl.pause)) {
			offset = (offset + edgeMoveSpeed * Time.deltaTime) % 4f;
			DrawLines();
		}
	}

	//繼續遊戲後邊線重新移動
	public void ResumeLine() {
		move = true;
	}

	/// <summary>
	/// The colour of the segment where a ball moving in direction leaves the area at position.
	/// </summary>
	public Color GetEdgeColor(Vector2 position, Vector2 direction) {
		float place;
		if (direction.y > 0) {
			place = Fraction(position.x, bottomLeft.x, topRight.x);
		} else if (direction.x > 0) {
			place = 1 + Fraction(position.y, topRight.y, bottomLeft.y);
		} else if (direction.y < 0) {
			place = 2 + Fraction(position.x, topRight.x, bottomLeft.x);
		} else {
			place = 3 + Fraction(position.y, bottomLeft.y, topRight.y);
		}
		Color[] colors = { colorControl.red, colorControl.green, colorControl.blue, colorControl.yellow };
		return colors[(int)Wrap(place - offset)];
	}

	float Fraction(float value, float from, float to) {
		return Mathf.Clamp01((value - from) / (to - from));
	}

	float Wrap(float place) {
		return (place % 4f + 4f) % 4f;
	}

	// Place 0 is the top-left corner, 1 top-right, 2 bottom-right, 3 bottom-left.
	Vector2 PointAt(float place) {
		place = Wrap(place);
		int side = (int)place;
		float t = place - side;
		switch (side) {
		case 0: return new Vector2(Mathf.Lerp(bottomLeft.x, topRight.x, t), topRight.y);
		case 1: return new Vector2(topRight.x, Mathf.Lerp(topRight.y, bottomLeft.y, t));
		case 2: return new Vector2(Mathf.Lerp(topRight.x, bottomLeft.x, t), bottomLeft.y);
		default: return new Vector2(bottomLeft.x, Mathf.Lerp(bottomLeft.y, topRight.y, t));
		}
	}

	void DrawLines() {
		LineRenderer[] lines = { colorControl.lineRed, colorControl.lineGreen, colorControl.lineBlue, colorControl.lineYellow };
		for (int i = 0; i < lines.Length; i++) {
			float start = i + offset;
			lines[i].positionCount = 3;
			lines[i].SetPosition(0, PointAt(start));
			lines[i].SetPosition(1, PointAt(Mathf.Ceil(start)));
			lines[i].SetPosition(2, PointAt(start + 1));
		}
	}
}
