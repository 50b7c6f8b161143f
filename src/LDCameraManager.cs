/*
 * Keeps the main orthographic camera scaled so that one tile spans pxPerTile screen pixels. Each
 * frame it follows either a focus actor or a focus object, and adds a random offset while a shake
 * timer runs. SetOrtho runs at Start and again whenever the screen size changes, and it rebuilds
 * the camera bounds from the game's world size each time. When following an actor, the code eases
 * vWorldPos toward the actor and snaps it to the pixel grid. When following an object, it writes
 * vBaseTransformPosition, and the transform is only reset to that position once the shake has run
 * out.
 */
using UnityEngine;

public class LDCameraManager : MonoBehaviour
{
	public int pxPerTile;
	int iOldScreenHeight;
	int iOldScreenWidth;
	public Vector2 StartWorldPos;
	Vector2 vWorldPos;
	public float fCameraFloatSharpness = .05f;
	Vector2 vMeshSize;
	public LDGameActor focusActor;
	public GameObject focusObject;
	public Rect rectCameraBounds;
	public float fScreenshake;
	/// <summary>
	/// The default base position; object following also forces z to -10.
	/// </summary>
	Vector3 vBaseTransformPosition = new Vector3(0f, 0f, -10f);
	Vector2 vShakeOffsetThisFrame;

	// Use this for initialization
	void Start () {
		vWorldPos = StartWorldPos;
		SetOrtho();
	}
	
	// Update is called once per frame
	void Update () {
		// A resize changes the pixel-to-unit ratio, so the orthographic size and the bounds are
		// recomputed.
		if (iOldScreenHeight != Screen.height || iOldScreenWidth != Screen.width) {
			SetOrtho ();
		}

		if (focusActor != null) {
			SetPositionBasedOnFocusActor ();
		} else if (focusObject != null) {
			Vector3 vNewPos = focusObject.transform.position;
			vNewPos.z = -10f;
			vBaseTransformPosition = vNewPos;
		}

		// While shake time remains, the transform is not reset to the base position, and each
		// frame draws a new offset of length up to 0.3.
		if (fScreenshake > 0) {
			fScreenshake -= Time.deltaTime;
			vShakeOffsetThisFrame = Random.insideUnitCircle * Random.Range(0.1f, .3f);
		} else {
			transform.position = vBaseTransformPosition;
			vShakeOffsetThisFrame = Vector2.zero;
		}
	}

	/// <summary>
	/// Taking the larger value means a weak shake never cuts short a stronger one; for example, 0.3
	/// remaining stays 0.3 after a 0.1 request.
	/// </summary>
	public void SetShakeAtLeast(float fShakeVal) {
		fScreenshake = Mathf.Max(fScreenshake, fShakeVal);
	}

	public void SetTransformBase(Vector3 vPos) {
		// Moves Camera.main directly, not necessarily this component's transform.
		Camera.main.transform.position = vPos;
		vBaseTransformPosition = vPos;
	}

	public Vector2 GetWorldPosition() {
		return vWorldPos;
	}

	void SetOrtho() {
		float fScreenHeight = Screen.height;
		fScreenHeight *= .5f;
		// Orthographic size is half the view height in world units; for example, 720 pixels high
		// with 16 pixels per tile gives 360 / 16 = 22.5.
		float fOrtho = fScreenHeight / pxPerTile;
		Camera.main.orthographicSize = fOrtho;

		iOldScreenHeight = Screen.height;
		iOldScreenWidth = Screen.width;
		// The bounds reach 50 units past the world on every side.
		rectCameraBounds = new Rect();
		rectCameraBounds.xMin = -50f;
		rectCameraBounds.yMin = -50f;
		Vector2 vWorldSize = GameManager.GetGame().GetWorldSize();
		rectCameraBounds.xMax = vWorldSize.x + 50f;
		rectCameraBounds.yMax = vWorldSize.y + 50f;
	}

	float GetFollowSharpness() {
		if (GameManager.GetGame().SloppyCameraMode()) {
			// Squaring slows the follow sharply; for example, 0.05 becomes 0.0025, so the camera
			// closes the gap 20 times slower.
			return fCameraFloatSharpness * fCameraFloatSharpness;
		}

		return fCameraFloatSharpness;
	}

	void SetPositionBasedOnFocusActor() {
		Vector2 vCameraDelta = (Vector2)focusActor.GetCameraFocusPosition() - vWorldPos;
		Vector2 vOldWorldPos = vWorldPos;
		// Closes a fixed fraction of the remaining gap each frame; for example, a gap of (10, 0)
		// with sharpness 0.05 moves 0.5.
		vWorldPos += vCameraDelta * GetFollowSharpness();

		// Each axis that would leave the bounds keeps its old value on its own, so the other axis
		// can still move.
		if (vWorldPos.x < rectCameraBounds.xMin || vWorldPos.x > rectCameraBounds.xMax) {
			vWorldPos.x = vOldWorldPos.x;
		}

		if (vWorldPos.y < rectCameraBounds.yMin || vWorldPos.y > rectCameraBounds.yMax) {
			vWorldPos.y = vOldWorldPos.y;
		}

		// The offset comes from the previous Update's shake roll, because it is drawn after this
		// method runs.
		vWorldPos += vShakeOffsetThisFrame;
		vWorldPos = QuantizeVectorForPixelPerfection(vWorldPos);
	}

	public void SetMeshSizeInTiles(int iWide, int iTall) {
		vMeshSize = new Vector2(iWide, iTall);
	}

	/// <summary>
	/// Floors each axis down to a multiple of 1/pxPerTile, leaving z untouched; for example, with
	/// 16, x = 1.37 gives 21.92, then 21, then 1.3125.
	/// </summary>
	public Vector3 QuantizeVectorForPixelPerfection(Vector3 vNewPos) {
		vNewPos.x *= pxPerTile;
		vNewPos.x = Mathf.Floor(vNewPos.x);
		vNewPos.x /= pxPerTile;

		vNewPos.y *= pxPerTile;
		vNewPos.y = Mathf.Floor(vNewPos.y);
		vNewPos.y /= pxPerTile;

		return vNewPos;
	}

}
